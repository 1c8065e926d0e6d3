using Zebra.Sdk.Comm;

namespace RenlaLor.Services
{
    /// <summary>
    /// Opens printer connections on the platform, resolved through DependencyService.
    /// </summary>
    public interface IConnectionManager
    {
        Connection GetBluetoothConnection(string macAddress);
    }
}
