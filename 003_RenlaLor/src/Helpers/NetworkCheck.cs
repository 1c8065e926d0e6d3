/*
 * Reports whether the device has a network connection and whether a given host and port can be
 * reached.
 */
using System;
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace RenlaLor.Helpers
{
    public class NetworkCheck
    {
        public static bool IsInternetAvailable()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                return true;
            }

            return false;
        }

        public static async Task<bool> IsServerAvailable (string host, int port)
        {
            // Gives up after a 5000 millisecond timeout.
            var result = await CrossConnectivity.Current.IsRemoteReachable(host, port, 5000);

            return result;
        }

    }
}
