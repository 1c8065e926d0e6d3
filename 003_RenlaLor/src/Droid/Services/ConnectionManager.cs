/*
 * Registered with DependencyService, this returns a new, unopened Zebra BluetoothConnection for
 * the given printer address; the caller opens and closes it.
 */
using RenlaLor.Droid.Services;
using RenlaLor.Services;
using Xamarin.Forms;
using Zebra.Sdk.Comm;

[assembly: Dependency(typeof(ConnectionManager))]
namespace RenlaLor.Droid.Services
{
    /// <summary>
    /// Opens Bluetooth connections to Zebra printers.
    /// </summary>
    public class ConnectionManager : IConnectionManager
    {
        public Connection GetBluetoothConnection(string macAddress)
        {
            return new BluetoothConnection(macAddress);
        }
    }
}
