using System.Net;

namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    /// <summary>
    /// One configured port as the /etc/rc and /etc/hosts builders write it.
    /// </summary>
    public class InterfaceEntry
    {
        public InterfaceEntry()
        {
            MediaType = MediaType.media_auto;
            FlowControl = FlowControl.full;
        }

        public string Name { get; set; }
        public IPAddress Address { get; set; }
        public IPAddress Netmask { get; set; }
        public MediaType MediaType { get; set; }
        public FlowControl FlowControl { get; set; }

        /// <summary>
        /// The partner's address on the same port, taken over on failover; null for none.
        /// </summary>
        public IPAddress PartnerAddress { get; set; }

        public AddressFamily Family
        {
            get
            {
                return Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6 ? AddressFamily.inet6 : AddressFamily.inet;
            }
        }
    }
}
