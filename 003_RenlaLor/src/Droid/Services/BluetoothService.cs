/*
 * Android implementation of IBluetoothService, registered with the Xamarin.Forms
 * DependencyService. Paired devices and discovered devices both go into one static collection,
 * which BluetoothDeviceReceiver also fills. Discovery returns that collection at once and fills it
 * later from broadcasts, so callers should observe it rather than read it once. Connect opens an
 * RFCOMM socket to a MAC address and replaces any earlier socket.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Java.Util;
using RenlaLor.Droid.Receiver;
using RenlaLor.Models;
using RenlaLor.Services;
using System;
using System.Collections.ObjectModel;

[assembly: Xamarin.Forms.Dependency(typeof(RenlaLor.Droid.Services.BluetoothService))]

namespace RenlaLor.Droid.Services
{
    public class BluetoothService : IBluetoothService
    {
        BluetoothAdapter adapter = BluetoothAdapter.DefaultAdapter;
        BluetoothSocket socket = null;
        Context _context;
        BluetoothDeviceReceiver _broadcastReceiver;
        public BluetoothService()
        {
            _context = Application.Context;
            _broadcastReceiver = new BluetoothDeviceReceiver();
        }
        /// <summary>
        /// Nothing here clears this collection, so entries accumulate across calls. Paired devices
        /// are added without the address check the receiver applies.
        /// </summary>
        public static ObservableCollection<BluetoothModel> deviceList = new ObservableCollection<BluetoothModel>();
        public ObservableCollection<BluetoothModel> GetPairedDevices()
        {
            foreach (BluetoothDevice device in adapter.BondedDevices)
            {
                BluetoothModel model = new BluetoothModel()
                {
                    DeviceName = device.Name,
                    DeviceAddress = device.Address
                };
                deviceList.Add(model);
            }
            return deviceList;
        }

        public ObservableCollection<BluetoothModel> GetDiscoveredDevices()
        {
            IntentFilter filter = new IntentFilter(BluetoothDevice.ActionFound);
            // The receiver is registered before StartDiscovery so that no found-device broadcast
            // is missed.
            _context.RegisterReceiver(BluetoothDeviceReceiver.Receiver, filter);
            adapter.StartDiscovery();
            // Discovery runs asynchronously, so the collection returned here holds only what was
            // already present. New printers appear as the receiver adds them.
            return deviceList;
        }

        public void Connect(string macaddr)
        {
            BluetoothDevice device = adapter.GetRemoteDevice(macaddr);
            try
            {
                // A failed close is ignored so that a fresh socket can still be opened.
                socket?.Close();
            }
            catch (Exception ex)
            {
                // Couldn't close the socket
            }
            UUID uuid = UUID.FromString("00001101-0000-1000-8000-00805f9b34fb");
            socket = device.CreateRfcommSocketToServiceRecord(uuid);
            // This blocks until connected and throws on failure, leaving the unconnected socket in
            // the field.
            socket.Connect();
        }
    }
}
