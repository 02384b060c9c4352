// Stand-in for Xam.Plugin.Connectivity's CrossConnectivity: whether this machine has a network interface up.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static Connectivity Current { get; } = new Connectivity();
    }

    public class Connectivity
    {
        // Loopback counts: the server stand-in runs on this machine. Linux reports lo's status as Unknown, not Up.
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
            || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);
    }
}
