/*
 * Contract, implemented by the Android BluetoothService, for listing paired or discovered devices
 * and connecting by MAC address.
 */
using System.Collections.ObjectModel;
using RenlaLor.Models;

namespace RenlaLor.Services
{
    public interface IBluetoothService
    {
        ObservableCollection<BluetoothModel> GetPairedDevices();
        ObservableCollection<BluetoothModel> GetDiscoveredDevices();
        void Connect(string mac);
    }
}
