/*
 * Delivery order row numbered by SQLite on insert; its sales order stays in memory only and isn't
 * stored.
 */
using System;
using SQLite;

namespace RenlaLor.Models
{
    public class DeliveryOrderModel2
    {
        [PrimaryKey, AutoIncrement]
        public int DeliveryOrderNumber { get; set; }
        [Ignore]
        public SalesOrderModel SalesOrder {get;set;}
        public DateTime DeliveryDate { get; set; } = DateTime.Now;

    }
    
}
