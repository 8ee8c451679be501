// Stands in for the MAC filter of WinDHCP.Library (a third-party DHCP server library that can't be had):
// the DHCP server answers only clients whose hardware address starts with the given prefix.
using System.Linq;
using System.Net.NetworkInformation;

namespace WinDHCP.Library
{
    public class MacBasedAccessControlFilter
    {
        private readonly byte[] _prefix;

        /// <param name="macPrefix">
        /// A hardware address whose leading bytes are matched; its trailing zero bytes match anything
        /// (00-a0-98-00-00-00 matches every address starting 00-a0-98).
        /// </param>
        public MacBasedAccessControlFilter(byte[] macPrefix)
        {
            int length = macPrefix.Length;
            while (length > 0 && macPrefix[length - 1] == 0)
            {
                length--;
            }
            _prefix = macPrefix.Take(length).ToArray();
        }

        public bool IsAddressAllowed(PhysicalAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            return bytes.Length >= _prefix.Length && _prefix.Select((b, i) => bytes[i] == b).All(match => match);
        }
    }
}
