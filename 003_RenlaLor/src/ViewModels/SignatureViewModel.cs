using System.Collections.Generic;
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The delivery a signature is taken for: its serials, document, vehicle and driver.
    /// </summary>
    public class SignatureViewModel
    {
        public SignatureViewModel(List<ItemSerial> serialList, string docNo, string vehNo, string driverId)
        {
            SerialList = serialList;
            DocNo = docNo;
            VehNo = vehNo;
            DriverId = driverId;
        }

        public List<ItemSerial> SerialList { get; }
        public string DocNo { get; }
        public string VehNo { get; }
        public string DriverId { get; }

        /// <summary>The pad takes strokes while this is true.</summary>
        public bool IsSignatureSaved { get; set; } = true;
    }
}
