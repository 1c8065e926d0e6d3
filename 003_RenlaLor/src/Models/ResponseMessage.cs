/*
 * Plain result holder: success flag, message, shipment serial text, count.
 */
namespace RenlaLor.Models
{
    public class ResponseMessage
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string ShipmentSerial { get; set; }
        public int Count { get; set; }
    }
}
