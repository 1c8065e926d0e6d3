using System;
using SQLite;

namespace RenlaLor.Models
{
    /// <summary>
    /// DeliveryDate defaults to local time when the object is constructed.
    /// </summary>
    public class DeliveryOrderModel2
    {
        [PrimaryKey, AutoIncrement]
        public int DeliveryOrderNumber { get; set; }
        /// <summary>
        /// SalesOrder has no relation attribute, so SQLite-net cannot store it as a plain column.
        /// </summary>
        public SalesOrderModel SalesOrder {get;set;}
        public DateTime DeliveryDate { get; set; } = DateTime.Now;

    }
    
}
