/*
 * Holds one invoice header persisted by SQLite-net. OrderId is assigned on insert, and the totals
 * are stored exactly as set rather than summed from the items.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// Model for Invoice
    /// </summary>
    public class InvoiceModel
    {
        [PrimaryKey, AutoIncrement]
        public int OrderId { get; set; }
        /// <summary>
        /// Defaults to the local time at construction. Loading a row from the database replaces it
        /// with the saved date.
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
        /// Plain SQLite-net ignores this list. SQLiteNetExtensions' WithChildren calls insert, read
        /// and delete the ItemData children along with the invoice.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ItemData> SelectedItems { get; set; }

        public int CompanyId { get; set; }
        public DateTime UpdatedDate { get; set; }
        public bool SyncDone { get; set; }
    }
}
