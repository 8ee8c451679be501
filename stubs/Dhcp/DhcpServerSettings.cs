// Stands in for the settings of WinDHCP.Library's DHCP server (a third-party library that can't be had).
using System.Net;
using System.Net.NetworkInformation;

namespace WinDHCP.Library
{
    public class DhcpServerSettings
    {
        /// <summary>The card the server listens on; the server answers from its IPv4 address.</summary>
        public NetworkInterface DhcpInterface { get; set; }

        /// <summary>
        /// When true, a mask or pool bound left unset is taken from the card's own address and mask.
        /// </summary>
        public bool AutoConfigureAddresses { get; set; }

        /// <summary>The subnet mask handed to the clients.</summary>
        public IPAddress Subnet { get; set; }

        /// <summary>First address of the pool.</summary>
        public IPAddress StartAddress { get; set; }

        /// <summary>Last address of the pool.</summary>
        public IPAddress EndAddress { get; set; }
    }
}
