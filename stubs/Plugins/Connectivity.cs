// Stands in for Xam.Plugin.Connectivity: IsConnected is read from the machine's network interfaces.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    using Plugin.Connectivity.Abstractions;

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    class ConnectivityImplementation : IConnectivity
    {
        public bool IsConnected
        {
            get
            {
                try
                {
                    // Any interface that is up and is neither loopback nor tunnel counts as
                    // connected, even one with no route onward.
                    return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                        n.OperationalStatus == OperationalStatus.Up
                        && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                        && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel);
                }
                catch (NetworkInformationException)
                {
                    return false;
                }
            }
        }
    }
}
