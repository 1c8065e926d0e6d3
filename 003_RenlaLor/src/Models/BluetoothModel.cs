namespace RenlaLor.Models
{
    /// <summary>
    /// BluetoothModel class
    /// DateCreated: 2020-07-18 21:06:10
    /// Summary: creates class with 2 properties DeviceName and DeviceAddress
    /// </summary>
    public class BluetoothModel
    {
        /// <summary>
        /// Gets or sets the devicename
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the deviceaddress
        /// </summary>
        public string DeviceAddress { get; set; }

        /// <summary>The device's Bluetooth class, which tells printers from other devices.</summary>
        public int HashCode { get; set; }
    }
}
