/*
 * Defines the JSON shapes shared by the handheld and the server, most of them wrapped in
 * JsonBaseResponse replies. Sign-in sends JsonAuth and gets it back filled inside
 * JsonAuthResponse. Serial and order-line replies carry JsonItemSerial and JsonItemOrderDetails,
 * which inherit a notifying RowCheck from JsonCheckableRow so that a list can show tick boxes over
 * them. JsonItemSerialList and JsonFactoryReceivingPosting are post bodies that send many rows
 * together with their warehouse and order. Several reply types add nothing to the envelope and
 * report only success, message and status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;

namespace JsonDataClass
{
    /// <summary>
    /// Envelope shared by every server reply: whether the call worked, the server's text and the
    /// HTTP status the client saw.
    /// </summary>
    public class JsonBaseResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// This is the System.Net enum, so a reader compares it against named codes such as
        /// HttpStatusCode.OK rather than bare numbers.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
    }

    /// <summary>
    /// Sign-in request from the handheld, and the session the server hands back in AuthHeader.
    /// </summary>
    public class JsonAuth
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
        public string DeviceManufacturer { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceName { get; set; }
        public string DeviceVer { get; set; }
        public string DeviceType { get; set; }
        public string ClientVer { get; set; }
        public string Token { get; set; }
        public DateTime ValidTill { get; set; }
        public JsonLocation Location { get; set; }
        /// <summary>
        /// Location holds one place and Locations a list of places; both use JsonLocation, so a
        /// list entry can be copied into Location as it is.
        /// </summary>
        public List<JsonLocation> Locations { get; set; }
        public int CompanyId { get; set; }
        public bool EnablePairing { get; set; }
        public bool IsRFID { get; set; }
        public string ApkVersion { get; set; }
        public bool ApkUpdate { get; set; }
        public string ApkLink { get; set; }
    }

    public class JsonAuthResponse : JsonBaseResponse
    {
        public JsonAuth AuthHeader { get; set; }
    }

    public class JsonLocation
    {
        public int WarehouseId { get; set; }
        public int BinId { get; set; }
        public string Code { get; set; }
        public string Entity { get; set; }
        public int LocationTypeId { get; set; }
        public string Description { get; set; }
    }

    public class JsonItemLocationResponse : JsonBaseResponse
    {
        public JsonLocation Location { get; set; }
    }

    /// <summary>
    /// A list row with a tick box; RowCheck notifies, so the row boxes follow Select All.
    /// </summary>
    public class JsonCheckableRow : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for RowCheck; writing it directly skips the change notice, so bound tick
        /// boxes would not redraw.
        /// </summary>
        private bool _rowCheck;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool RowCheck
        {
            get { return _rowCheck; }
            // Raises PropertyChanged on every set, even when the value does not change, so setting
            // all rows to true for Select All redraws each one. The name passed is a literal and
            // must match the property name, or listeners ignore the notice; with no listener, the
            // ?. skips the call.
            set { _rowCheck = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RowCheck")); }
        }
    }

    /// <summary>
    /// Gets RowCheck from JsonCheckableRow, so serial rows in a list can be ticked one by one or
    /// all at once.
    /// </summary>
    public class JsonItemSerial : JsonCheckableRow
    {
        public long ItemSerialId { get; set; }
        public string SerialNo { get; set; }
        public string EpcNo { get; set; }
        public long DetailId { get; set; }
        public int ItemMasterId { get; set; }
        public int ItemUomId { get; set; }
        public long OrderId { get; set; }
        public decimal Qty { get; set; }
        public decimal CountedQty { get; set; }
        public string ItemMasterCode { get; set; }
        public string RegradedSerialNo { get; set; }
        public string RegradedItemMasterCode { get; set; }
        /// <summary>
        /// Has no initialiser, so this stays null unless it is set or filled from the reply.
        /// </summary>
        public List<string> Images { get; set; }
        public string SuggestedLocations { get; set; }
    }

    public class JsonItemSerialResponse : JsonBaseResponse
    {
        public JsonItemSerial SerialNo { get; set; }
        /// <summary>
        /// SerialNo carries a single row and SerialNos carries a list, so one reply type serves
        /// both single-row and multi-row calls; InvalidSerialNos keeps a second list apart from
        /// SerialNos.
        /// </summary>
        public List<JsonItemSerial> SerialNos { get; set; }
        public List<JsonItemSerial> InvalidSerialNos { get; set; }
    }

    /// <summary>
    /// A whole serial row as the sync call sends it, field for field with the cached RealmItemSerial.
    /// </summary>
    public class JsonItemSerialModel
    {
        public long ItemSerialId { get; set; }
        /// <summary>
        /// The nullable ids and dates may be null in the JSON; a reader needs HasValue or ?? before
        /// using them as plain numbers or dates.
        /// </summary>
        public int? ItemMasterId { get; set; }
        public string ItemMasterCode { get; set; }
        public int BinId { get; set; }
        public string BinCode { get; set; }
        public string WarehouseCode { get; set; }
        public int WarehouseId { get; set; }
        public string Batch { get; set; }
        public string Serial { get; set; }
        public string EncodedEpc { get; set; }
        public string RegradedSerial { get; set; }
        public int? RegradedItemMasterId { get; set; }
        public int? ItemUomId { get; set; }
        public int? Packages { get; set; }
        public decimal Qty { get; set; }
        public decimal Weight { get; set; }
        public string Remark { get; set; }
        public bool IsPallet { get; set; }
        public bool HasChild { get; set; }
        /// <summary>
        /// Nullable, so a row with no such link carries null rather than zero.
        /// </summary>
        public long? OriginalSerialId { get; set; }
        public long? ParentSerialId { get; set; }
        public int PrintedCount { get; set; }
        public int SplitCount { get; set; }
        public bool IsActive { get; set; }
        public int CreatedBy { get; set; }
        public DateTimeOffset? CreatedDate { get; set; }
        public int? ReceivedBy { get; set; }
        public DateTimeOffset? ReceivedDate { get; set; }
        public DateTimeOffset? RegradedDate { get; set; }
        public int? RegradedBy { get; set; }
        public bool IsReceived { get; set; }
        public bool IsQC { get; set; }
        public bool IsReserved { get; set; }
        public bool IsPicked { get; set; }
        public bool IsIssued { get; set; }
        public bool IsTransferTransit { get; set; }
        public bool IsMissing { get; set; }
        public bool IsDisposalTransit { get; set; }
        public bool IsDisposed { get; set; }
        public bool IsWriteOffTransit { get; set; }
        public bool IsWriteOff { get; set; }
        public bool IsLoanTransit { get; set; }
    }

    /// <summary>
    /// One post body for many serials: the warehouse, the order and the pairing flag are sent once
    /// for the whole list.
    /// </summary>
    public class JsonItemSerialList
    {
        public JsonLocation Warehouse { get; set; }
        public List<JsonItemSerial> ItemSerialList { get; set; }
        public long OrderId { get; set; }
        public bool IsPairing { get; set; }
    }

    public class JsonItemOrder
    {
        public long OrderId { get; set; }
        public string OrderNo { get; set; }
    }

    /// <summary>
    /// Adds no fields; a caller reads only Success, Message and StatusCode from it.
    /// JsonTypeResponse, JsonReasonListResp, JsonSyncResponse, JsonDefaultResponse and
    /// JsonBatchResponse below are built the same way.
    /// </summary>
    public class JsonItemOrdersResponse : JsonBaseResponse
    {
    }

    /// <summary>
    /// Inherits RowCheck, so order lines can be ticked in a list the same way as serial rows.
    /// </summary>
    public class JsonItemOrderDetails : JsonCheckableRow
    {
        public long OrderId { get; set; }
        public long DetailId { get; set; }
        public int ItemMasterId { get; set; }
        public string ItemMasterCode { get; set; }
        public string Description { get; set; }
        public decimal OrderQty { get; set; }
    }

    public class JsonItemOrderDetailsResponse : JsonBaseResponse
    {
        public List<JsonItemOrderDetails> Details { get; set; }
    }

    public class JsonItemPrint
    {
        public string PrintCode { get; set; }
    }

    public class JsonItemPrintListResp : JsonBaseResponse
    {
        public IEnumerable<JsonItemPrint> ItemPrintList { get; set; }
    }

    public class JsonMobileIssuanceDetails
    {
        public bool IsExport { get; set; }
    }

    public class JsonType
    {
        public int TypeId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsAdjustIn { get; set; }
    }

    public class JsonTypeResponse : JsonBaseResponse
    {
    }

    public class JsonReasonListResp : JsonBaseResponse
    {
    }

    public class JsonSyncItemMaster
    {
        public int SkuBarocdeMapId { get; set; }
        public string ItemMasterCode { get; set; }
        public int ItemMasterId { get; set; }
        public string Barcode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable bools have three states; null is neither true nor false, so a test such as ==
        /// true treats it as false.
        /// </summary>
        public bool? IsRfid { get; set; }
        public bool? IsFA { get; set; }
    }

    public class JsonSyncResponse : JsonBaseResponse
    {
    }

    public class JsonDefaultResponse : JsonBaseResponse
    {
    }

    public class JsonItemMaster
    {
        public int ItemMasterId { get; set; }
        public string Image { get; set; }
    }

    public class JsonOrderQuery
    {
        /// <summary>
        /// One string for all the orders asked for, not a list; the field itself sets no separator.
        /// </summary>
        public string Orders { get; set; }
        public bool IsUnpair { get; set; }
    }

    public class JsonUomModel
    {
    }

    public class JsonScannedSerial
    {
    }

    public class JsonBatchResponse : JsonBaseResponse
    {
    }

    /// <summary>
    /// Body of the RFID pairing and unpairing posts: one order line with the tags read for it.
    /// </summary>
    public class JsonFactoryReceivingPosting
    {
        public int WarehouseId { get; set; }
        public ulong OrderId { get; set; }
        /// <summary>
        /// Qualified as HHT.JsonSKU because that type lives in the nested namespace; the list
        /// starts empty, so lines can be added at once.
        /// </summary>
        public List<HHT.JsonSKU> Details { get; set; } = new List<HHT.JsonSKU>();
    }
}
