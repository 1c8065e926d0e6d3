/*
 * Describes one delivery order header as a sqlite-net row. It holds customer, agent, document and
 * contact text, quantity and money totals, dates, a company id, a sync flag, and a list of
 * ItemData lines. The totals are plain stored values, and nothing here computes them from the
 * lines.
 */
using System;
using System.Collections.Generic;

namespace RenlaLor.Models
{
    public class DeliveryOrderModel
    {
        /// <summary>
        /// Zero on a new instance; sqlite-net writes the generated key back on insert because of
        /// AutoIncrement.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int OrderId { get; set; } 
        /// <summary>
        /// Takes the local time at construction, while CreatedDate and UpdatedDate stay
        /// DateTime.MinValue until set.
        /// </summary>
        public DateTime OrderDate { get; set; } = DateTime.Now;
        public DateTime CreatedDate { get; set; }

        public string SelectedCustomer { get; set; }
        public int TotalQty { get; set; }
        public decimal NettTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal GrandTotal { get; set; }
        public string Agent { get; set; }

        public string DocNo { get; set; }
        public string Description { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Addr3 { get; set; }
        public string Addr4 { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax1 { get; set; }
        public string Fax2 { get; set; }
        public string Note { get; set; }
        public string Remarks { get; set; }


        /// <summary>
        /// The cascade flags let SQLite-Net Extensions carry this list through its recursive read,
        /// insert and delete calls; the list is not a column.
        /// </summary>
        [SQLiteNetExtensions.Attributes.OneToMany(CascadeOperations = SQLiteNetExtensions.Attributes.CascadeOperation.CascadeRead | SQLiteNetExtensions.Attributes.CascadeOperation.CascadeInsert | SQLiteNetExtensions.Attributes.CascadeOperation.CascadeDelete)]
        public List<ItemData> SelectedItems { get; set; }
     

        public int CompanyId { get; set; }

        public DateTime UpdatedDate { get; set; }

        public bool SyncDone { get; set; }

    }
}
