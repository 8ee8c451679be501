// Stands in for the address helpers of WinDHCP.Library (a third-party DHCP server library that can't be
// had): address arithmetic, comparison and subnet helpers on System.Net.IPAddress, for IPv4 and IPv6.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace WinDHCP.Library
{
    public static class IPAddressUtils
    {
        public static readonly IPAddress CLASS_C_SUBNET_MASK = IPAddress.Parse("255.255.255.0");
        /// <summary>All ones: an address OR-ed with its mask gives this for the broadcast address.</summary>
        public static readonly IPAddress CLASS_D_SUBNET_MASK = IPAddress.Parse("255.255.255.255");
        public const string IPV4_DEFAULT_NETMASK = "255.255.255.0";
        public const ulong IPV6_PREFIX_LENGTH = 64;
        /// <summary>The mask of the default IPv6 prefix length (/64).</summary>
        public const string IPV6_DEFAULT_NETMASK = "ffff:ffff:ffff:ffff::";
        public const AddressFamily DEFAULT_ADDRESS_FAMILY = AddressFamily.InterNetwork;

        /// <summary>Null, or the unspecified address (0.0.0.0 or ::).</summary>
        public static bool IsNullOrEmpty(IPAddress address)
        {
            return address == null || address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any);
        }

        public static string ToString(IPAddress address)
        {
            return IsNullOrEmpty(address) ? string.Empty : address.ToString();
        }

        public static bool AreSameAddressFamilies(this IPAddress a, IPAddress b)
        {
            return a != null && b != null && a.AddressFamily == b.AddressFamily;
        }

        /// <summary>Numeric order; an IPv4 address sorts before an IPv6 one.</summary>
        public static int Compare(IPAddress a, IPAddress b)
        {
            byte[] x = a.GetAddressBytes();
            byte[] y = b.GetAddressBytes();
            if (x.Length != y.Length)
            {
                return x.Length.CompareTo(y.Length);
            }
            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                {
                    return x[i].CompareTo(y[i]);
                }
            }
            return 0;
        }

        public static bool IsInRange(this IPAddress address, IPAddress start, IPAddress end)
        {
            return AreSameAddressFamilies(address, start) && Compare(start, address) <= 0 && Compare(address, end) <= 0;
        }

        /// <summary>The address as a number (the lowest 64 bits of an IPv6 address).</summary>
        public static long ToInt64(IPAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            long value = 0;
            for (int i = Math.Max(0, bytes.Length - 8); i < bytes.Length; i++)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }

        /// <summary>The address plus count; wraps around at the end of the address space.</summary>
        public static IPAddress Add(this IPAddress address, ulong count)
        {
            byte[] bytes = address.GetAddressBytes();
            ulong carry = count;
            for (int i = bytes.Length - 1; i >= 0 && carry != 0; i--)
            {
                ulong sum = bytes[i] + (carry & 0xff);
                bytes[i] = (byte)sum;
                carry = (carry >> 8) + (sum >> 8);
            }
            return new IPAddress(bytes);
        }

        /// <summary>The number of addresses from b up to a (a - b).</summary>
        public static ulong Subtract(IPAddress a, IPAddress b)
        {
            byte[] x = a.GetAddressBytes();
            byte[] y = b.GetAddressBytes();
            ulong result = 0;
            int borrow = 0;
            int shift = 0;
            for (int i = x.Length - 1; i >= 0; i--)
            {
                int diff = x[i] - y[i] - borrow;
                borrow = diff < 0 ? 1 : 0;
                if (shift < 64)
                {
                    result |= (ulong)(byte)(diff + (borrow << 8)) << shift;
                }
                shift += 8;
            }
            return result;
        }

        public static IPAddress GetNextIPAddress(this IPAddress address)
        {
            return Add(address, 1);
        }

        /// <summary>The address itself, then every following address.</summary>
        public static IEnumerable<IPAddress> ToEnumerable(IPAddress start)
        {
            var address = start;
            while (true)
            {
                yield return address;
                address = GetNextIPAddress(address);
            }
        }

        public static IPAddress BitwiseOr(this IPAddress a, IPAddress b)
        {
            return Combine(a, b, (x, y) => (byte)(x | y));
        }

        private static IPAddress BitwiseAnd(IPAddress a, IPAddress b)
        {
            return Combine(a, b, (x, y) => (byte)(x & y));
        }

        private static IPAddress Combine(IPAddress a, IPAddress b, Func<byte, byte, byte> op)
        {
            byte[] x = a.GetAddressBytes();
            byte[] y = b.GetAddressBytes();
            if (x.Length != y.Length)
            {
                throw new ArgumentException("Addresses of different families");
            }
            return new IPAddress(x.Select((value, i) => op(value, y[i])).ToArray());
        }

        private static IPAddress Not(IPAddress mask)
        {
            return new IPAddress(mask.GetAddressBytes().Select(b => (byte)~b).ToArray());
        }

        /// <summary>The network (subnet) address: the address with its host bits cleared.</summary>
        public static IPAddress GetNetworkAddress(IPAddress address, IPAddress mask)
        {
            return BitwiseAnd(address, mask);
        }

        /// <summary>The subnet the address is in, named by its network address.</summary>
        public static IPAddress GetSubnet(this IPAddress address, IPAddress mask)
        {
            return GetNetworkAddress(address, mask);
        }

        /// <summary>The address with all its host bits set.</summary>
        public static IPAddress GetBroadcastAddress(IPAddress address, IPAddress mask)
        {
            return BitwiseOr(address, Not(mask));
        }

        /// <summary>The first host address of the address's subnet (after the network address).</summary>
        public static IPAddress GetFirstAddressInSubnet(this IPAddress address, IPAddress mask)
        {
            return GetNextIPAddress(GetNetworkAddress(address, mask));
        }

        /// <summary>The last host address of the address's subnet (before the broadcast address).</summary>
        public static IPAddress GetLastAddressInSubnet(this IPAddress address, IPAddress mask)
        {
            byte[] bytes = GetBroadcastAddress(address, mask).GetAddressBytes();
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                if (bytes[i]-- != 0)
                {
                    break;
                }
            }
            return new IPAddress(bytes);
        }

        /// <summary>
        /// The addresses from start on that can be given to a host in its subnet: network and broadcast
        /// addresses are left out. Ends at the end of the address space.
        /// </summary>
        public static IEnumerable<IPAddress> GetValidIPAddresses(IPAddress start, IPAddress mask)
        {
            var address = start;
            while (true)
            {
                if (!address.Equals(GetNetworkAddress(address, mask)) && !address.Equals(GetBroadcastAddress(address, mask)))
                {
                    yield return address;
                }
                var next = GetNextIPAddress(address);
                if (Compare(next, address) <= 0)
                {
                    yield break;
                }
                address = next;
            }
        }

        /// <summary>The bits of the address, most significant first ("11111111...").</summary>
        public static string ToBinString(IPAddress address)
        {
            var text = new StringBuilder();
            foreach (byte b in address.GetAddressBytes())
            {
                text.Append(Convert.ToString(b, 2).PadLeft(8, '0'));
            }
            return text.ToString();
        }
    }
}
