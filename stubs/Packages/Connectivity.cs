// Stand-in for the Plugin.Connectivity package: asks this machine whether a network is up.
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public class Connectivity
    {
        public bool IsConnected => NetworkInterface.GetIsNetworkAvailable();
    }

    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }
}
