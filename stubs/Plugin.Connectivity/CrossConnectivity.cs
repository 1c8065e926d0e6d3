// Stand-in for Plugin.Connectivity: reads this machine's network state and tries a real TCP connection.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Plugin.Connectivity
{
    public class Connectivity
    {
        /// <summary>True while any network interface of this machine, the loopback included, is not down.</summary>
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus != OperationalStatus.Down);

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            host = host.Replace("http://", "").Replace("https://", "").TrimEnd('/');
            using (var client = new TcpClient())
            {
                try
                {
                    var connect = client.ConnectAsync(host, port);
                    return await Task.WhenAny(connect, Task.Delay(msTimeout)) == connect && client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }

    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }
}
