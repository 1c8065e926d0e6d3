/*
 * Defines the JSON shapes the handheld exchanges for order work: a list of orders, the lines of
 * one order with the tags read against each line, and a single tag lookup with its detail and
 * transaction history. Every reply type derives from JsonBaseResponse, so each one carries
 * Success, Message and StatusCode besides its own payload. JsonSKU is also the line type inside
 * the root namespace's JsonFactoryReceivingPosting, so a change to its fields changes the pairing
 * post body too.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    /// <summary>
    /// Adds nothing to the envelope; a reply of this type carries only the base fields.
    /// </summary>
    public class JsonResponse : JsonBaseResponse
    {
    }

    public class JsonOrder
    {
        public ulong OrderId { get; set; }
        public string OrderNo { get; set; }
    }

    public class JsonOrdersResponse : JsonBaseResponse
    {
        public List<JsonOrder> Orders { get; set; }
    }

    /// <summary>
    /// One order line (or one counted SKU) with the tags read or paired against it.
    /// </summary>
    public class JsonSKU
    {
        public ulong DetailId { get; set; }
        public ulong ItemMasterId { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDesc { get; set; }
        public string Batch { get; set; }
        public ulong ItemUomId { get; set; }
        public string ItemUomCode { get; set; }
        public decimal OrderQty { get; set; }
        public decimal PendingQty { get; set; }
        public int ScannedQty { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new JsonSKU can take tags with Add without a null check.
        /// </summary>
        public List<JsonOrderSerial> OrderSerialList { get; set; } = new List<JsonOrderSerial>();
    }

    public class JsonOrderSerial
    {
        public string EPC { get; set; }
        public string Serial { get; set; }
        public string Remark { get; set; }
        public bool IsScan { get; set; }
        public bool IsActive { get; set; }
        public bool IsAcceptInvalid { get; set; }
    }

    public class JsonSkuResponse : JsonBaseResponse
    {
        public List<JsonSKU> Details { get; set; }
    }

    public class JsonSerialResponse : JsonBaseResponse
    {
    }

    public class JsonSerialDetail
    {
        public string Serial { get; set; }
        public string WarehouseCode { get; set; }
        public string WarehouseDesc { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        public string ItemMasterDesc { get; set; }
        public bool IsActive { get; set; }
        public bool IsReceived { get; set; }
        public bool IsPicked { get; set; }
        public bool IsIssued { get; set; }
        public bool IsTransferTransit { get; set; }
        public bool IsMissing { get; set; }
        public bool IsSold { get; set; }
        public bool IsWriteOff { get; set; }
    }

    public class JsonSerialTran
    {
        public string TranType { get; set; }
        public DateTime TranDate { get; set; }
        public string TranLocation { get; set; }
        public string TranDesc { get; set; }
    }

    public class JsonSerialQueryResponse : JsonBaseResponse
    {
        public JsonSerialDetail Detail { get; set; }
        /// <summary>
        /// An enumerable rather than a list, so a reader can walk it but cannot index it or add to
        /// it through this type.
        /// </summary>
        public IEnumerable<JsonSerialTran> TranDetail { get; set; }
    }
}
