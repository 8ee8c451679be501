// Stands in for the controller client library's cluster-mode network calls and records (GaldaLor.Ontapi,
// not available here): ports, interfaces (LIFs), routes, DNS, cluster ping, version.
using GaldaLor.Ontapi;
using DataONTAP.C.Types.Net;

namespace DataONTAP.C.Types.Net
{
    public class NetPortInfo : NaSerializable
    {
        public string Node { get; set; }
        public string Port { get; set; }
        /// <summary>The port's name, as Port.</summary>
        public string Name { get { return Port; } set { Port = value; } }
        public string Role { get; set; }
        public string Ipspace { get; set; }
        public string LinkStatus { get; set; }
        public int? Mtu { get; set; }
        public string MacAddress { get; set; }
        public string PortType { get; set; }
        public string OperationalSpeed { get; set; }
        public string AdministrativeStatus { get; set; }
    }

    public class NetInterfaceInfo : NaSerializable
    {
        public string Vserver { get; set; }
        public string InterfaceName { get; set; }
        public string Role { get; set; }
        public string Address { get; set; }
        public string Netmask { get; set; }
        public string HomeNode { get; set; }
        public string HomePort { get; set; }
        public string CurrentNode { get; set; }
        public string CurrentPort { get; set; }
        public string AdministrativeStatus { get; set; }
        public string OperationalStatus { get; set; }
        public string FailoverGroup { get; set; }
        public string FailoverPolicy { get; set; }
        public string FirewallPolicy { get; set; }
        public string RoutingGroupName { get; set; }
        public string[] DataProtocols { get; set; }
        public bool? IsIpv4LinkLocal { get; set; }
        public string SubnetName { get; set; }
    }

    public class RoutingGroupRouteInfo : NaSerializable
    {
        public string Vserver { get; set; }
        public string RoutingGroup { get; set; }
        public string DestinationAddress { get; set; }
        public string GatewayAddress { get; set; }
        public int? Metric { get; set; }
    }

    public class NetDnsInfo : NaSerializable
    {
        public string VserverName { get; set; }
        public string DnsState { get; set; }
        public string[] Domains { get; set; }
        public string[] NameServers { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Net810
{
    public class NetPortGetIter : NcGetIter<NetPortInfo, NetPortGetIterResult> { }
    public class NetPortGetIterResult : NcGetIterResult<NetPortInfo> { }

    public class NetPortModify : NaApi<NetPortModifyResult>
    {
        public string Node { get; set; }
        public string Port { get; set; }
        public string Role { get; set; }
        public int? Mtu { get; set; }
        public string Ipspace { get; set; }
    }
    public class NetPortModifyResult : ApiResult { }

    public class NetInterfaceGetIter : NcGetIter<NetInterfaceInfo, NetInterfaceGetIterResult> { }
    public class NetInterfaceGetIterResult : NcGetIterResult<NetInterfaceInfo> { }

    public class NetInterfaceCreate : NaApi<NetInterfaceCreateResult>
    {
        public string Vserver { get; set; }
        public string InterfaceName { get; set; }
        public string Role { get; set; }
        public string Address { get; set; }
        public string Netmask { get; set; }
        public string HomeNode { get; set; }
        public string HomePort { get; set; }
        public string AdministrativeStatus { get; set; }
        public string FirewallPolicy { get; set; }
        public string FailoverPolicy { get; set; }
        public string FailoverGroup { get; set; }
        public string RoutingGroupName { get; set; }
        public string[] DataProtocols { get; set; }
        public bool? IsIpv4LinkLocal { get; set; }
        public bool? ForceSubnetAssociation { get; set; }
        public bool? ReturnRecord { get; set; }
    }
    public class NetInterfaceCreateResult : ApiResult
    {
        public NetInterfaceInfo[] Result { get; set; }
    }

    public class NetInterfaceModify : NaApi<NetInterfaceModifyResult>
    {
        public string Vserver { get; set; }
        public string InterfaceName { get; set; }
        public string Address { get; set; }
        public string Netmask { get; set; }
        public string HomeNode { get; set; }
        public string HomePort { get; set; }
        public string AdministrativeStatus { get; set; }
        public string FailoverGroup { get; set; }
    }
    public class NetInterfaceModifyResult : ApiResult { }

    public class NetInterfaceDelete : NaApi<NetInterfaceDeleteResult>
    {
        public string Vserver { get; set; }
        public string InterfaceName { get; set; }
    }
    public class NetInterfaceDeleteResult : ApiResult { }

    public class NetRoutingGroupRouteGetIter : NcGetIter<RoutingGroupRouteInfo, NetRoutingGroupRouteGetIterResult> { }
    public class NetRoutingGroupRouteGetIterResult : NcGetIterResult<RoutingGroupRouteInfo> { }

    public class NetRoutingGroupRouteCreate : NaApi<NetRoutingGroupRouteCreateResult>
    {
        public string Vserver { get; set; }
        public string RoutingGroup { get; set; }
        public string DestinationAddress { get; set; }
        public string GatewayAddress { get; set; }
    }
    public class NetRoutingGroupRouteCreateResult : ApiResult { }

    public class NetRoutingGroupRouteDestroy : NaApi<NetRoutingGroupRouteDestroyResult>
    {
        public string Vserver { get; set; }
        public string RoutingGroup { get; set; }
        public string DestinationAddress { get; set; }
    }
    public class NetRoutingGroupRouteDestroyResult : ApiResult { }

    public class NetDnsGetIter : NcGetIter<NetDnsInfo, NetDnsGetIterResult> { }
    public class NetDnsGetIterResult : NcGetIterResult<NetDnsInfo> { }

    public class NetDnsCreate : NaApi<NetDnsCreateResult>
    {
        public string DnsState { get; set; }
        public string[] Domains { get; set; }
        public string[] NameServers { get; set; }
        public bool? ReturnRecord { get; set; }
    }
    public class NetDnsCreateResult : ApiResult
    {
        public NetDnsInfo[] Result { get; set; }
    }

    public class NetDnsModify : NaApi<NetDnsModifyResult>
    {
        public string DnsState { get; set; }
        public string[] Domains { get; set; }
        public string[] NameServers { get; set; }
    }
    public class NetDnsModifyResult : ApiResult { }

    public class NetClusterPing : NaApi<NetClusterPingResult>
    {
        public string Node { get; set; }
        public string InterfaceOwner { get; set; }
        public string Interface { get; set; }
        public string DestinationAddress { get; set; }
        public int? RetryCount { get; set; }
        public long Wait { get; set; }
        public bool WaitSpecified { get; set; }
    }
    public class NetClusterPingResult : ApiResult
    {
        public bool? IsAlive { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.System820
{
    public class SystemGetVersion : NaApi<SystemGetVersionResult> { }
    public class SystemGetVersionResult : ApiResult
    {
        public string Version { get; set; }
        public bool? IsClustered { get; set; }
    }
}

namespace DataONTAP.C.Clusters
{
    /// <summary>The roles a cluster port can take.</summary>
    public static class NetPortRoleType
    {
        public const string cluster = "cluster";
        public const string data = "data";
        public const string node_mgmt = "node_mgmt";
        public const string intercluster = "intercluster";
        public const string cluster_mgmt = "cluster_mgmt";
    }
}

namespace DataONTAP.C.Types.Clusters
{
    /// <summary>The security styles a volume can take.</summary>
    public static class VolSecurityStyle
    {
        public const string unix = "unix";
        public const string ntfs = "ntfs";
        public const string mixed = "mixed";
    }
}
