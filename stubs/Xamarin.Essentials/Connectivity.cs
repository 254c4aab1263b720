// Stands in for Xamarin.Essentials.Connectivity: the network access is read from the machine's
// network interfaces.
using System.Linq;
using System.Net.NetworkInformation;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                try
                {
                    var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up).ToList();
                    // Any interface that is up, bar loopback and tunnel, gives Internet;
                    // Xamarin.Essentials asks Android's connectivity service.
                    if (up.Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel))
                        return NetworkAccess.Internet;
                    return up.Count > 0 ? NetworkAccess.Local : NetworkAccess.None;
                }
                catch (NetworkInformationException)
                {
                    return NetworkAccess.Unknown;
                }
            }
        }
    }
}
