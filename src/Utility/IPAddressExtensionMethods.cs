using System.Net;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.Utility
{
    /// <summary>
    /// Address arithmetic on IPAddress values, as the protocols page uses it.
    /// </summary>
    public static class IPAddressExtensionMethods
    {
        /// <summary>
        /// True for null and for an all-zero address.
        /// </summary>
        public static bool IsNullOrEmpty(this IPAddress address)
        {
            return IPAddressUtils.IsNullOrEmpty(address);
        }

        /// <summary>
        /// The address count places after this one, e.g. 10.0.0.1 plus 1 gives 10.0.0.2.
        /// </summary>
        public static IPAddress Add(this IPAddress address, int count)
        {
            return IPAddressUtils.Add(address, (ulong)count);
        }

        /// <summary>
        /// The network address of this address under the mask.
        /// </summary>
        public static IPAddress GetNetworkAddress(this IPAddress address, IPAddress mask)
        {
            return IPAddressUtils.GetNetworkAddress(address, mask);
        }

        /// <summary>
        /// True when this address lies in the same subnet as the other under the mask (an IPv6
        /// mask stands for the prefix length).
        /// </summary>
        public static bool WithinSubnet(this IPAddress address, IPAddress other, IPAddress mask)
        {
            return IPAddressUtils.GetSubnet(address, mask).Equals(IPAddressUtils.GetSubnet(other, mask));
        }
    }
}
