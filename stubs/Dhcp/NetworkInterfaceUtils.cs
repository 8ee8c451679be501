// Stands in for the network card helpers of WinDHCP.Library (a third-party DHCP server library that can't
// be had): looks the cards of this computer up through System.Net.NetworkInformation.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace WinDHCP.Library
{
    public static class NetworkInterfaceUtils
    {
        /// <summary>The wired (Ethernet) and wireless (802.11) cards of this computer.</summary>
        public static ICollection<NetworkInterface> GetAllEthernetAnd80211NetworkInterfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                           || nic.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet
                           || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT
                           || nic.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx
                           || nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet3Megabit
                           || nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                .ToList();
        }

        /// <summary>The card's first IPv4 unicast address, or null when it has none.</summary>
        public static UnicastIPAddressInformation GetIPv4Address(this NetworkInterface nic)
        {
            return nic.GetIPProperties().UnicastAddresses
                .FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
        }

        /// <summary>
        /// The card read anew (status and addresses as they are now), found by its id; the card as given
        /// when it is no longer there.
        /// </summary>
        public static NetworkInterface Refresh(this NetworkInterface nic)
        {
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.Id == nic.Id) ?? nic;
        }
    }
}
