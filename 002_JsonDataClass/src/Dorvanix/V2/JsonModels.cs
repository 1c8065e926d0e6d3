namespace JsonDataClass.Dorvanix.V2
{
    public class JsonResponse : JsonBaseResponse
    {
    }

    /// <summary>
    /// A printed tag as the receiving check sees it: the order line it belongs to and that line's counts.
    /// </summary>
    public class JsonReceivingSerial
    {
        public long DetailId { get; set; }
        public int? ItemMasterId { get; set; }
        public int? ItemUomId { get; set; }
        public string ItemMasterCode { get; set; }
        public string Description { get; set; }
        public decimal DetailQty { get; set; }
        public decimal GeneratedQty { get; set; }
    }

    public class JsonSingleSerialResponse : JsonBaseResponse
    {
        public JsonReceivingSerial SerialNo { get; set; }
    }
}
