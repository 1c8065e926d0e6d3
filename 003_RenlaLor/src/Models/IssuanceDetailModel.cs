/*
 * Plain holder for an issuance's vehicle, container, state and seal strings.
 */
namespace RenlaLor.Models
{
	public class IssuanceDetailModel
	{
		public string VehicleNo { get; set; }

		public string ContainerNo { get; set; }

		public string State { get; set; }

		public string SealNo { get; set; }
	}
}
