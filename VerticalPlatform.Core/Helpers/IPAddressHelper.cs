using System.Net;
using System.Net.Sockets;

namespace VerticalPlatform.Core.Helpers
{
    /// <summary>
    /// Checks of IP addresses that the admin saves.
    /// </summary>
    public static class IPAddressHelper
    {
        /// <summary>
        /// True for an IPv6 address or a full dotted IPv4 address (four numbers).
        /// </summary>
        public static bool IsValidIPAddress(string ipAddress)
        {
            IPAddress address;
            return IPAddress.TryParse(ipAddress, out address)
                && (address.AddressFamily != AddressFamily.InterNetwork || ipAddress.Split('.').Length == 4);
        }
    }
}
