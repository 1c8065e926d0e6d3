/*
 * Filters Android discovery broadcasts down to devices whose class marks them as imaging printers
 * and appends each one not already listed, matched by address, to the static device list that
 * BluetoothService owns and returns. The lazily created shared instance is the receiver
 * BluetoothService registers for the found-device action.
 */
using Android.Bluetooth;
using Android.Content;
using RenlaLor.Droid.Services;
using RenlaLor.Models;
using System;
using System.Linq;

namespace RenlaLor.Droid.Receiver
{
    public class BluetoothDeviceReceiver : BroadcastReceiver
    {
        private static BluetoothDeviceReceiver _instance;
        public static BluetoothDeviceReceiver Receiver => _instance ?? (_instance = new BluetoothDeviceReceiver());

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action != BluetoothDevice.ActionFound) return;

            var device = (BluetoothDevice)intent.GetParcelableExtra(BluetoothDevice.ExtraDevice);
            var model = new BluetoothModel()
            {
                DeviceName = device.Name,
                DeviceAddress = device.Address,
                HashCode = device.BluetoothClass.DeviceClass.GetHashCode()
            };

            // The address check means a device reported several times during one discovery is
            // added once.
            if (!BluetoothService.deviceList.Any(x => x.DeviceAddress == model.DeviceAddress) && isAPrinter(device))
            {
                BluetoothService.deviceList.Add(model);
            }
        }

        private static bool isAPrinter(BluetoothDevice device)
        {
            int imagingPrinter = (int)DeviceClass.ImagingPrinter;
            // Masks the device class hash code with the ImagingPrinter value, so the test holds
            // only when every bit of that value is present in the class.
            var isAPrinter = (device.BluetoothClass.DeviceClass.GetHashCode() & imagingPrinter) == imagingPrinter;
            return isAPrinter;
        }
    }
}
