/*
 * Links an order detail, item master and serial by id, with a base quantity and a scan flag.
 */
namespace RenlaLor.Models
{
	public class OrderSerial
	{
		public long OrderDetailId { get; set; }

		public long ItemMasterId { get; set; }

		public long OrderSerialId { get; set; }

		public int BaseQty { get; set; }

		public bool IsScan { get; set; }
	}
}
