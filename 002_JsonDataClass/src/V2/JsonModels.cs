/*
 * Defines the V2 reply shapes: order lines with both the ordered and the already generated
 * quantities, a single serial lookup with its item, place and status, and pending counts for
 * pairing, receiving and putaway. Each reply derives from JsonBaseResponse, so it also carries
 * Success, Message and StatusCode.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass.V2
{
    public class JsonDetail
    {
        public long DetailId { get; set; }
        public int ItemMasterId { get; set; }
        public int ItemUomId { get; set; }
        public string ItemMasterCode { get; set; }
        public string Description { get; set; }
        public decimal OrderQty { get; set; }
        public decimal GeneratedQty { get; set; }
    }

    public class JsonDetailResponse : JsonBaseResponse
    {
        public List<JsonDetail> Details { get; set; }
    }

    public class JsonSerial
    {
        public int ItemMasterId { get; set; }
        public string Image { get; set; }
        public string SerialNo { get; set; }
        public decimal Qty { get; set; }
        public string ItemMasterCode { get; set; }
        public string Description { get; set; }
        public string ItemCategory { get; set; }
        public string Size { get; set; }
        public string Color { get; set; }
        public string Location { get; set; }
        public string OrderNo { get; set; }
        public DateTime? ReceivedDate { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Shares its name with the Dorvanix.V2 reply but carries a JsonSerial, so the namespace in
    /// scope decides which SerialNo shape a caller gets.
    /// </summary>
    public class JsonSingleSerialResponse : JsonBaseResponse
    {
        public JsonSerial SerialNo { get; set; }
    }

    public class JsonOrderPendingCountResponse : JsonBaseResponse
    {
        public int PendingPairingCount { get; set; }
        public int PendingReceivingCount { get; set; }
        public int PendingPutawayCount { get; set; }
    }
}
