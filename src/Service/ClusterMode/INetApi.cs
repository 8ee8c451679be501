/*
 * Declares cluster network calls: ping from a node's interface, list ports and interfaces, change
 * port settings, set two-node switchless mode, create, modify, rename and delete interfaces of
 * several roles, manage default gateways and DNS, and list discovered devices and cluster
 * switches.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.Net;
using GaldaLor.Ontapi.Filer.C.Net810;
using System.Net;
using DataONTAP.C.Types;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface INetApi
    {
        /// <summary>
        /// Names the node, the interface and its owner, the destination address, a retry count and
        /// a wait given as a long.
        /// </summary>
        NetClusterPingResult NetClusterPing(string node, string interfaceOwner, string _interface, IPAddress destinationAddress, int retryCount, long wait);
        IList<NetPortInfo> GetNetPorts();
        IList<SimpleInterface> GetSimplePortInfo();
        NetInterfaceInfo[] GetInterfaces();
        bool PingHost(string address);
        /// <summary>
        /// The @ prefix lets this parameter be named try, which is a C# keyword.
        /// </summary>
        bool PingHost(string interfaceOwner, string interfaceName, string address, int @try);
        GaldaLor.Ontapi.Filer.C.System820.SystemGetVersionResult GetVersion();
        /// <summary>
        /// ipspace is optional and defaults to null.
        /// </summary>
        void NetPortModify(string node, string port, int mtu, string role, string ipspace = null);

        bool IsSwitchless();
        void SetTwoNodeSwitchless(bool enabled);

        NetInterfaceInfo CreateClusterManagementLif(string vserver, string homeNode, string interfaceName, string homePort, IPAddress address,
            IPAddress netmask);
        NetInterfaceInfo CreateClusterLif(string vserver, string homeNode, string interfaceName, string homePort);
        NetPortInfo GetDefaultManagementPort();
        void SetDefaultGateway(string vServer, string routingGroupName, IPAddress gatewayAddress);

        /// <summary>
        /// Takes the same arguments as SetDefaultGateway, including the routing group name.
        /// </summary>
        void UpdateDefaultGateway(string vServer, string routingGroupName, IPAddress gatewayAddress);

        /// <summary>
        /// forceSubnetAssociation is optional and false by default, here and on the data and iSCSI
        /// create calls.
        /// </summary>
        NetInterfaceInfo CreateNodeManagementLif(string vserver, string homeNode, string interfaceName, string homePort, IPAddress address,
            IPAddress netmask, bool forceSubnetAssociation = false);
        NetInterfaceInfo ModifyLif(string vserver, string homeNode, string interfaceName, string homePort, IPAddress address,
        IPAddress netmask);
        void ModifyFailoverGroup(string vserver, string interfaceName, string failoverGroup);
        void DeleteLif(string vserver, string lifname);

        void RenameInterface(string vserver, string oldName, string newName);

        IPAddress GetDefaultGateway(string vServer, string routingGroupName);
        void SetDns(string vserver, string domainname, IList<IPAddress> serverAddresses);
        /// <summary>
        /// Both filters are optional: node defaults to null and onlyConnected defaults to false.
        /// </summary>
        IList<NetPortInfo> GetDataPorts(string node = null, bool onlyConnected = false);

        /// <summary>
        /// Unlike CreateNodeManagementLif, homePort comes before interfaceName here and in
        /// CreateIscsiLif, so arguments can't be copied between these calls in the same order.
        /// </summary>
        NetInterfaceInfo CreateDataLif(string vserver, string homeNode, string homePort, string interfaceName, IPAddress ipAddress,
            IPAddress netmask, bool forceSubnetAssociation = false);

        NetInterfaceInfo CreateIscsiLif(string vserver, string homeNode, string homePort, string interfaceName,
            IPAddress ipAddress, IPAddress netmask, bool forceSubnetAssociation = false);

        IList<NetDeviceDiscoveryInfo> GetDiscoveredDevices();

        IList<NetDeviceDiscoveryInfo> GetClusterSwitches(string node);
    }
}
