/*
 * Wraps a network interface for a selection list and renders its name with its IPv4 address or a
 * status word.
 */
using System.Net.NetworkInformation;
using WinDHCP.Library;

// ReSharper disable CheckNamespace
namespace DataONTAP.SystemSetup.UI
// ReSharper restore CheckNamespace
{
    public class NetworkInterfaceItem
    {
        public NetworkInterface Interface;

        public NetworkInterfaceItem(NetworkInterface nic)
        {
            Interface = nic;
        }
        
        public bool IsConnected
        {
            get { return Interface.OperationalStatus == OperationalStatus.Up; }
        }

        /// <summary>
        /// True only for an IPv4 address whose suffix is neither link-layer nor randomly generated.
        /// </summary>
        public bool HasValidAddress
        {
            get
            {
                var ipInfo = NetworkInterfaceUtils.GetIPv4Address(Interface);
                return (ipInfo != null && ipInfo.SuffixOrigin != SuffixOrigin.LinkLayerAddress && ipInfo.SuffixOrigin != SuffixOrigin.Random);
            }
        }

        public override string ToString()
        {
            string ipAddress;
            if (IsConnected)
            {
                ipAddress = HasValidAddress ? NetworkInterfaceUtils.GetIPv4Address(Interface).Address.ToString() : "No address";
            }
            else
            {
                ipAddress = "Not connected";
            }
            return string.Format("{0} ({1})", Interface.Name, ipAddress);
        }
    }
}
