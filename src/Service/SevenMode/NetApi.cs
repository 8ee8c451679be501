/*
 * Wraps network calls to the controller: each method builds one request, sends it through the
 * shared controller and returns the relevant part of the result. The helpers build on each other:
 * GetSimpleInterfaces converts GetIfConfigs output, GetDataInterfaces filters that list, and
 * SaveActiveConfig reads the active configuration and writes it back as the persistent one.
 * GetPortConnectionStatuses merges the known port names with the ports the controller reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using DataONTAP.Types.Net;
using DataONTAP.SystemSetup.Model;
using GaldaLor.Ontapi.Filer.Net802;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class NetApi : INetApi
    {
        /// <summary>
        /// GetDataInterfaces keeps only interfaces whose names exactly match an entry here; the
        /// match is case-sensitive.
        /// </summary>
        public static readonly string[] DataInterfaceNames = {"e0a", "e0b", "e0c", "e0d", "e1a", "e1b", "e1c", "e1d", "e2a", "e2b", "e2c", "e2d"};

        private IStorageController _controller;

        public NetApi(IStorageController controller)
        {
            _controller = controller;
        }

        public void ClearIPAddress(string interfaceName)
        {
            var emptyV4PrimaryAddress = new V4PrimaryAddress();
            emptyV4PrimaryAddress.AddressInfo = new IpAddressInfo();
            emptyV4PrimaryAddress.AddressInfo.Address = new IpAddressOrHostname();
            emptyV4PrimaryAddress.AddressInfo.Address.Address = System.Net.IPAddress.Any.ToString();

            var netIfconfigSet = new NetIfconfigSet();
            netIfconfigSet.InterfaceConfigInfo = new InterfaceConfigInfo();
            netIfconfigSet.InterfaceConfigInfo.InterfaceName = interfaceName;
            netIfconfigSet.InterfaceConfigInfo.IpspaceName = "";
            netIfconfigSet.InterfaceConfigInfo.V4PrimaryAddress = emptyV4PrimaryAddress;

            _controller.Invoke(netIfconfigSet);
        }

        public IList<InterfaceConfigInfo> GetIfConfigs()
        {
            var netIfconfigGet = new NetIfconfigGet();
            var result = _controller.Invoke(netIfconfigGet);
            return result.InterfaceConfigInfo;
        }

        public NetConfigInfo GetActiveConfig()
        {
            var netConfigGetActive = new NetConfigGetActive();
            var result = _controller.Invoke(netConfigGetActive);
            return result.NetConfigInfo;
        }

        public void SetPersistentConfig(NetConfigInfo config)
        {
            var ncsp = new NetConfigSetPersistent()
            {
                NetConfigInfo = config
            };
            _controller.Invoke(ncsp);
        }

        public void SaveActiveConfig()
        {
            // These are two separate requests; the active settings as read here are what get
            // written.
            var currentConfig = GetActiveConfig();
            SetPersistentConfig(currentConfig);
        }

        /// <summary>
        /// By default three pings are sent.
        /// </summary>
        public NetPingInfoResult PingHost(string hostname, int pingCount = 3)
        {
            var npi = new NetPingInfo() { HostNameOrIpAddress = hostname, PingCount = pingCount };
            var result = _controller.Invoke(npi);
            return result;
        }

        public bool TryPing(string hostname)
        {
            NetPingInfoResult result;
            try
            {
                result = PingHost(hostname);
                // Any received reply counts as reachable, and a null count counts as 0. Only
                // NaErrnoException is turned into false; any other exception propagates.
                return (result.PacketsReceived ?? 0) > 0;
            }
            catch (GaldaLor.Ontapi.NaErrnoException)
            {
                return false;
            }
        }

        public IList<SimpleInterface> GetSimpleInterfaces()
        {
            IList<InterfaceConfigInfo> ifconfigs = GetIfConfigs();
            var simpleInterfaces = ifconfigs.Select(ifc => new SimpleInterface(ifc)).ToList();

            return simpleInterfaces;
        }

        public IList<SimpleInterface> GetDataInterfaces()
        {
            IList<SimpleInterface> ifconfigs = GetSimpleInterfaces();
            // LINQ Contains on the string array uses exact, case-sensitive equality.
            var dataInterfaces = ifconfigs.Where(ifc => DataInterfaceNames.Contains(ifc.Name)).ToList();

            return dataInterfaces;
        }

        /// <summary>
        /// Returns a dictionary of port names and bool flags indicating that a port is connected via network. Values will 
        /// be present for all supported port names of the platform.
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, Boolean> GetPortConnectionStatuses()
        {
            IDictionary<string, Boolean> portStatuses = new Dictionary<string, Boolean>();

            // populate with defaults
            foreach (string name in NetInterface.NETWORK_INTERFACE_NAMES)
            {
                // The defaults come from NetInterface, which includes the empty name, so the
                // result always has a "" key set to false.
                portStatuses[name] = false;
            }

            // set detected state
            IList<InterfaceConfigInfo> ifconfigs = GetIfConfigs();
            foreach (InterfaceConfigInfo ifc in ifconfigs)
            {
                string name = ifc.InterfaceName;
                // Unlike SimpleInterface, this checks only a case-sensitive "up" ending and
                // ignores the enabled flag.
                Boolean status = (ifc.Mediatype != null && ifc.Mediatype.EndsWith("up"));

                // Reported ports outside the defaults are added as well, so the dictionary holds
                // every known name plus every reported interface.
                if (portStatuses.ContainsKey(name))
                {   // replace default state
                    portStatuses[name] = status;
                }
                else
                {   // new port
                    portStatuses.Add(name, status);
                }
            }

            return portStatuses;
        }
    }
}
