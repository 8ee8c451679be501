/*
 * Wraps a clustered controller's network management calls: logical interfaces, default routes,
 * DNS, port settings, pings, discovered devices and the two-node switchless option. Most methods
 * build a request object and send it through the injected controller, by Invoke, InvokeOnVServer,
 * the Iterator or a CLI call, then return the first record or a filtered list. The nested classes
 * give the XML shapes of the net-options get and modify requests used by IsSwitchless and
 * SetTwoNodeSwitchless. Some methods build on others: UpdateDefaultGateway reads the current route
 * through GetDefaultGateway before replacing it, and SetDns reads the DNS entry to choose create
 * or modify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using DataONTAP.C.Types.Net;
using log4net;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Net810;
using GaldaLor.Ontapi.Filer.C.System820;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class NetApi : INetApi
    {
        /// <summary>
        /// Request with no fields, serialized under the net-options-get root; its reply is read as
        /// NetOptionsGetResult.
        /// </summary>
        [XmlRoot("net-options-get")]
        public class NetOptionsGet : NaApi<NetOptionsGetResult> { }

        /// <summary>
        /// Reply of net-options-get; the net-options element inside it holds the switchless
        /// settings that IsSwitchless reads.
        /// </summary>
        [XmlRoot("results", Namespace = "GaldaLor.Ontapi.Filer.C.Net.NetOptionsGetResult")]
        public class NetOptionsGetResult : ApiResult
        {
            [XmlElement("net-options")]
            public NetOptions NetOptions { get; set; }
        }

        /// <summary>
        /// Modify request carrying the same net-options shape as the get reply, so one NetOptions
        /// object serves both directions.
        /// </summary>
        [XmlRoot("net-options-modify")]
        public class NetOptionsModify : NaApi<NetOptionsModifyResult>
        {
            [XmlElement("net-options")]
            public NetOptions NetOptions { get; set; }
        }

        [XmlRoot("net-options")]
        public class NetOptions : NaSerializable
        {
            /// <summary>
            /// TwoNodeSwitchless settings.
            /// </summary>
            [XmlElement("switchless-cluster-info")]
            public SwitchlessClusterInfo SwitchlessClusterInfo { get; set; }
        }

        /// <summary>
        /// Enabled is nullable so an absent element stays null; IsSwitchless reads null as false,
        /// and SetTwoNodeSwitchless sets it on every call.
        /// </summary>
        [XmlRoot("switchless-cluster-info")]
        public class SwitchlessClusterInfo : NaSerializable
        {
            /// <summary>
            /// Indicates whether TwoNodeSwitchless is enabled.
            /// </summary>
            [XmlElement("enabled")]
            public bool? Enabled { get; set; }
        }

        /// <summary>
        /// Modify reply has no fields; SetTwoNodeSwitchless discards it.
        /// </summary>
        [XmlRoot("results", Namespace = "GaldaLor.Ontapi.Filer.C.Net.NetOptionsModifyResult")]
        public class NetOptionsModifyResult : ApiResult
        {
        }

        /// <summary>
        /// Role and name strings sent to the controller; GetDefaultManagementPort and GetDataPorts
        /// compare port roles against them.
        /// </summary>
        public const string NodeManagementRole = "node_mgmt";
        public const string DefaultClusterManagementLifName = "cluster_mgmt";
        public const string DefaultAutoManagementLifName = "mgmt_auto";
        public const string DataRole = "data";
        public const string ClusterRole = "cluster";
        /// <summary>
        /// Destination of the default route; GetDefaultGateway matches on it, UpdateDefaultGateway
        /// destroys by it and SetDefaultGateway creates with it.
        /// </summary>
        public const string AllAddresses = "0.0.0.0/0";
        public const string FailoverPolicyDisabled = "disabled";
        
        /// <summary>
        /// Every request in this class goes through this controller.
        /// </summary>
        private readonly IClusteredController _controller;
        /// <summary>
        /// Logger named after the declaring type, found by reflection on the current method.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public NetApi(IClusteredController controller)
        {
            _controller = controller;
        }

        /// <summary>
        /// The network an address lies in, written as the controller writes a subnet: "network/prefixlength".
        /// </summary>
        public static string MakeIpAndMask(IPAddress address, IPAddress netmask)
        {
            var prefixLength = netmask.GetAddressBytes().Sum(b => Convert.ToString(b, 2).Count(c => c == '1'));
            return string.Format("{0}/{1}", WinDHCP.Library.IPAddressUtils.GetNetworkAddress(address, netmask), prefixLength);
        }

        public virtual SystemGetVersionResult GetVersion()
        {
            SystemGetVersion call = new SystemGetVersion();
            SystemGetVersionResult response = _controller.Invoke(call);
            return response;
        }

        public NetInterfaceInfo CreateClusterManagementLif(string vserver, string homeNode,
            string interfaceName, string homePort, IPAddress address, IPAddress netmask)
        {
            // ReturnRecord asks the controller to send back the created interface so it can be
            // returned.
            var call = new NetInterfaceCreate
            {
                Vserver = vserver,
                InterfaceName = interfaceName,
                HomeNode = homeNode,
                HomePort = homePort,
                Role = DefaultClusterManagementLifName, // Needs to be "cluster_mgmt" instead of "data"
                Address = address.ToString(),
                Netmask = netmask.ToString(),
                AdministrativeStatus = "up",
                ReturnRecord = true
            };

            // Waits up to 30 seconds; FirstOrDefault yields null if no record came back.
            NetInterfaceCreateResult result = _controller.Invoke(call, TimeSpan.FromSeconds(30));

            return result.Result.FirstOrDefault();
        }

        public void UpdateDefaultGateway(string vServer, string routingGroupName, IPAddress gatewayAddress)
        {
            // Three cases follow: the gateway already matches and nothing is sent; a different
            // gateway exists and its route is destroyed first; or no default route exists and one
            // is only created.
            IPAddress destinationAddress = GetDefaultGateway(vServer, routingGroupName);

            if (destinationAddress != null && destinationAddress.Equals(gatewayAddress))
            {
                _log.InfoFormat("Gateway {0} is already set for storage virtual machine {1}", gatewayAddress, vServer);
                return;
            }

            if (destinationAddress != null && !(destinationAddress.Equals(gatewayAddress)))
            {
                _log.InfoFormat("Removing existing gateway {0} for storage virtual machine {1}", destinationAddress,
                                vServer);
                // The route is identified by routing group, vserver and the all-addresses
                // destination, not by its gateway.
                var call = new NetRoutingGroupRouteDestroy
                {
                    RoutingGroup = routingGroupName,
                    Vserver = vServer,
                    DestinationAddress = AllAddresses,
                };
                _controller.Invoke(call);
            }
            // Reached both when no default route existed and after the old one was destroyed.
            SetDefaultGateway(vServer, routingGroupName, gatewayAddress);
        }

        public NetInterfaceInfo CreateNodeManagementLif(string vserver, string homeNode,
            string interfaceName, string homePort, IPAddress address, IPAddress netmask, bool forceSubnetAssociation = false)
        {
            // Same shape as the cluster management request, but with the node_mgmt role and the
            // caller's ForceSubnetAssociation flag.
            var call = new NetInterfaceCreate
                       	{
                       		Vserver = vserver,
                       		InterfaceName = interfaceName,
                       		HomeNode = homeNode,
                       		HomePort = homePort,
                       		Role = NetApi.NodeManagementRole,
                       		Address = address.ToString(),
                       		Netmask = netmask.ToString(),
                       		AdministrativeStatus = "up",
                       		ForceSubnetAssociation = forceSubnetAssociation,
                       		ReturnRecord = true
                       	};
            NetInterfaceCreateResult result = _controller.Invoke(call, TimeSpan.FromSeconds(30));

            return result.Result.FirstOrDefault();
        }

        public NetInterfaceInfo ModifyLif(string vserver, string homeNode,
            string interfaceName, string homePort, IPAddress address, IPAddress netmask)
        {
            // The modify request has no ReturnRecord, so the updated interface is found afterwards
            // by listing interfaces.
            var call = new NetInterfaceModify
            {
                Vserver = vserver,
                InterfaceName = interfaceName,
                HomeNode = homeNode,
                HomePort = homePort,
                Address = address.ToString(),
                Netmask = netmask.ToString(),
                AdministrativeStatus = "up",
            };
            _controller.Invoke(call, TimeSpan.FromSeconds(30));

            // Reads every interface on the cluster, not only the one just modified.
            var result = _controller.Iterator.GetItems<NetInterfaceGetIter, NetInterfaceInfo, NetInterfaceGetIterResult>();

            // Matches on vserver, home node and the new address; the interface name is not
            // compared, and null is returned when nothing matches.
            return result.FirstOrDefault(iface => (string)iface.Vserver == vserver
                && (string) iface.HomeNode == homeNode && (string) iface.Address == address.ToString());
        }

        public void ModifyFailoverGroup(string vserver, string interfaceName, string failoverGroup)
        {
			// Only the failover group is set, so the request changes no other interface field.
			var call = new NetInterfaceModify
			{
				Vserver = vserver,
				InterfaceName = interfaceName,
				FailoverGroup = failoverGroup
			};
			_controller.Invoke(call, TimeSpan.FromSeconds(30));
        }

        public NetInterfaceInfo CreateClusterLif(string vserver, string homeNode, string interfaceName, string homePort)
        {
            // No address or netmask is given; IsIpv4LinkLocal has the controller assign a
            // link-local address for the cluster role.
            var call = new NetInterfaceCreate
            {
            	Vserver = vserver,
				InterfaceName = interfaceName,
				HomeNode = homeNode,
				HomePort = homePort,
				Role = NetApi.ClusterRole,
                IsIpv4LinkLocal = true,
				AdministrativeStatus = "up",
            	ReturnRecord = true
            };

            return _controller.Invoke(call, TimeSpan.FromSeconds(30)).Result.FirstOrDefault();
        }

        public NetClusterPingResult NetClusterPing(string node, string interfaceOwner,
            string _interface, IPAddress destinationAddress, int retryCount, long wait)
        {
            // WaitSpecified must be true for Wait to be sent with the request.
            var call = new NetClusterPing
                       {
                           Node = node,
                           InterfaceOwner = interfaceOwner,
                           Interface = _interface,
                           DestinationAddress = destinationAddress.ToString(),
                           RetryCount = retryCount,
                           WaitSpecified = true,
                           Wait = wait
                       };
			
			return _controller.Invoke(call);
        }

        /// <summary>
        /// Gets a list of network ports on the cluster.
        /// </summary>
        public virtual IList<NetPortInfo> GetNetPorts()
        {
            // The Iterator gathers port records through the get-iter request and returns them as a
            // list.
            var result = _controller.Iterator.GetItems<NetPortGetIter, NetPortInfo, NetPortGetIterResult>();

            return result;
        }

        /// <summary>
        /// Gets a summary list of network ports on the cluster.
        /// </summary>
        public virtual IList<SimpleInterface> GetSimplePortInfo()
        {
            var result = GetNetPorts();

            // Each port record is mapped to one SimpleInterface, so counts and order follow
            // GetNetPorts.
            return result.Select(p => new SimpleInterface(p)).ToList();
        }

        /// <summary>
        /// Gets the available interfaces on the cluster.
        /// </summary>
        public virtual NetInterfaceInfo[] GetInterfaces()
        {
            return _controller.Iterator.GetItems<NetInterfaceGetIter, NetInterfaceInfo, NetInterfaceGetIterResult>().ToArray();
        }

        /// <summary>
        /// Modifies the MTU and role of a port on the specified node.
        /// </summary>
        public virtual void NetPortModify(string node, string port, int mtu, string role, string ipspace = null)
        {
            // ipspace defaults to null when the caller leaves it out.
            var call = new NetPortModify
                       {
                           Mtu = mtu,
                           Port = port,
                           Role = role,
                           Node = node,
                           Ipspace = ipspace,
                       };
            _controller.Invoke(call);
        }

        public virtual bool PingHost(string address)
        {
            // Pings from the node named localhost with three retries; the node's interface is not
            // chosen.
            var call = new NetClusterPing
            {
                Node = "localhost",
                DestinationAddress = address,
                RetryCount = 3
            };

            try
            {
                // Success means only that Invoke returned without throwing; any exception becomes
                // false.
                _controller.Invoke(call);
                return true;
            }
            catch // Do not throw, just return false (ping failed).
            {
                return false;
            }
        }

        public virtual bool PingHost(string interfaceOwner, string interfaceName, string address, int @try)
        {
            // Attempt i waits i seconds, so @try = 3 tries with waits of 1, 2 and 3 and returns
            // true on the first success. With @try of zero or less the loop never runs and false
            // is returned.
            for (int i = 1; i <= @try; i++)
            {
                var call = new NetClusterPing
                {
                    InterfaceOwner = interfaceOwner,
                    Interface = interfaceName,
                    DestinationAddress = address,
                    RetryCount = 1,
                    Wait = i
                };

                try
                {
                    _controller.Invoke(call);
                    return true;
                }
                catch (Exception e)
                {
                    // if try==1, then don't log the timeout from the ping command.
                    if (@try != 1)
                    {
                        // Per-attempt failures are logged only when more than one try was asked
                        // for.
                        _log.InfoFormat("Error pinging the host for {0} seconds:", i);
                        // Logs the message of the exception and of each inner exception in its
                        // chain.
                        for (var ex = e; ex != null; ex = ex.InnerException)
                            _log.InfoFormat(ex.Message);
                    }
                }
            }

            // A failed multi-try run logs at error level, a failed single try only at info.
            if (@try != 1)
            {
                _log.ErrorFormat("Could not ping {0} from {1} with {2} tries for 1-{2} seconds", address,
                                 interfaceOwner, @try);
            }
            else
            {
                _log.InfoFormat("Could not ping {0} from {1} with 1 try", address, interfaceOwner);    
            }

            return false;

        }

		public virtual bool IsSwitchless()
		{
			// Reads the switchless setting; a present Enabled value is returned as is, a missing
			// one as false.
			var call = new NetOptionsGet();
			var result = _controller.Invoke(call);

			if (result.NetOptions.SwitchlessClusterInfo.Enabled.HasValue)
			{
				return result.NetOptions.SwitchlessClusterInfo.Enabled.Value;
			}
			return false;
		}

        /// <summary>
        /// Set TwoNodeSwitchless to <paramref name="enabled"/> value.
        /// </summary>
        /// <param name="enabled">If <c>true</c>, TwoNodeSwitchless will be enabled; otherwise, TwoNodeSwitchless will be disabled.</param>
        public virtual void SetTwoNodeSwitchless(bool enabled)
        {
            // Builds the nested net-options, switchless-cluster-info and enabled elements of the
            // modify request.
            var call = new NetOptionsModify()
                        {
                            NetOptions = new NetOptions()
                            {
                                SwitchlessClusterInfo = new SwitchlessClusterInfo()
                                {
                                    Enabled = enabled
                                }
                            }
                        };

            _controller.Invoke(call);
        }

        /// <summary>
        /// Gets the default management port for this system: the first node management port,
        /// or the first data port if no node management port exists.
        /// </summary>
        public virtual NetPortInfo GetDefaultManagementPort()
        {
            // Node management ports come first; the data port fallback is used only when none
            // exist.
            var ports = GetNetPorts();
            var netPortInfo = ports.FirstOrDefault(p => NetApi.NodeManagementRole == p.Role);
            if (netPortInfo == null)
            {
                // First throws InvalidOperationException when no data port exists either.
                netPortInfo = ports.First(p => NetApi.DataRole == p.Role);
                _log.WarnFormat("No node_mgmt port was found, using data port {0}", netPortInfo.Port);
            }
            return netPortInfo;
        }

        public virtual void SetDefaultGateway(string vServer, string routingGroupName, IPAddress gatewayAddress)
        {
            var call = new NetRoutingGroupRouteCreate
            {
                GatewayAddress = gatewayAddress.ToString(),
                DestinationAddress = AllAddresses,
                Vserver = vServer,
                RoutingGroup = routingGroupName
            };

            _controller.Invoke(call);
        }

        public virtual void RenameInterface(string vserver, string oldName, string newName)
        {
            // The rename runs as a CLI command built from these arguments rather than as an API
            // request object.
            string[] args = { "net", "int", "rename", "-vserver", vserver, "-lif", oldName, "-newname", newName};
            _controller.System.InvokeCli(args);
        }

        public virtual void DeleteLif(string vserver, string lifname)
        {
            var call = new NetInterfaceDelete
            {
                InterfaceName = lifname,
                Vserver = vserver
            };

            _controller.Invoke(call);
        }

        public virtual IPAddress GetDefaultGateway(string vServer, string routingGroupName)
        {
            // Returns null when the controller reports no routes, whether the list is null or
            // empty.
            var routes = GetRoutes();
            if (routes == null || routes.Length == 0)
            {
                return null;
            }

            var route = routes.FirstOrDefault(
                g =>
                (string) g.DestinationAddress == AllAddresses &&
                (string) g.RoutingGroup == routingGroupName &&
                (string) g.Vserver == vServer
                );

            // The gateway text is parsed into an IPAddress; null when no route matched.
            var gatewayAddress = route != null ? IPAddress.Parse(route.GatewayAddress) : null;
            return gatewayAddress;
        }

        public virtual void SetDns(string vserver, string domainname, IList<IPAddress> serverAddresses)
        {
            // A DNS entry already present for the vserver selects modify, since create is used
            // only when none is found.
            var dns = GetDns(vserver);
            if(dns == null)
            {
                CreateDns(vserver, domainname, serverAddresses);
            }
            else
            {
                _log.DebugFormat("Dns configuration already exists for {0}, using modify api instead of create", vserver);
                ModifyDns(vserver, domainname, serverAddresses);
            }
        }

        /// <summary>
        /// Gets all data ports on the controller.  If node is specified, 
        /// only ports on the specified node are returned.  
        /// If onlyConnected is true only ports with status "Up" are returned.
        /// </summary>
        /// <param name="node">Node to which the ports belong.  If null, all ports are returned.</param>
        /// <param name="onlyConnected">If true only returned ports with <see cref="NetPortInfo.LinkStatus"/>
        /// equal to link up.</param>
        /// <returns>List of ports.</returns>
        /// <exception cref="ZapiException">Error querying controller.</exception>
        public virtual IList<NetPortInfo> GetDataPorts(string node = null, bool onlyConnected = false)
        {
            // A blank node matches ports on every node; onlyConnected keeps ports whose
            // IsConnected is true. Only ports with the data role pass.
            return GetNetPorts().Where(p => DataRole == p.Role &&
                (node.IsNullorWhitespace() || node == p.Node) &&
                (!onlyConnected || p.IsConnected())).ToList();
        }

        public virtual NetInterfaceInfo CreateDataLif(string vserver, string homeNode, 
            string homePort, string interfaceName, IPAddress ipAddress, IPAddress netmask, bool forceSubnetAssociation = false)
        {
            // Same as the node management request but with the data role and the mgmt firewall
            // policy.
            var call = new NetInterfaceCreate
                       {
                           Vserver = vserver,
                           InterfaceName = interfaceName,
                           HomeNode = homeNode,
                           HomePort = homePort,
                           Role = NetApi.DataRole,
                           Address = ipAddress.ToString(),
                           Netmask = netmask.ToString(),
                           AdministrativeStatus = "up",
                           FirewallPolicy = "mgmt",
                           ForceSubnetAssociation = forceSubnetAssociation,
                           ReturnRecord = true
                       };

            var result = _controller.Invoke(call, TimeSpan.FromSeconds(30));
            return result.Result.FirstOrDefault();
        }

        public virtual NetInterfaceInfo CreateIscsiLif(string vserver, string homeNode, string homePort, 
            string interfaceName, IPAddress ipAddress, IPAddress netmask, bool forceSubnetAssociation = false)
        {
            // Data role with iSCSI as its only protocol and failover disabled through the
            // FailoverPolicyDisabled constant.
            var call = new NetInterfaceCreate
            {
                Vserver = vserver,
                InterfaceName = interfaceName,
                HomeNode = homeNode,
                HomePort = homePort,
                Role = "data",
                Address = ipAddress.ToString(),
                Netmask = netmask.ToString(),
                AdministrativeStatus = "up",
                DataProtocols = new string[1] {"iscsi"},
				FailoverPolicy = FailoverPolicyDisabled,
                ForceSubnetAssociation = forceSubnetAssociation,
                ReturnRecord = true
            };

            var result = _controller.Invoke(call, TimeSpan.FromSeconds(30));
            return result.Result.FirstOrDefault();
        }

        public virtual NetDnsInfo GetDns(string vserverName)
        {
            // Reads DNS entries with one get-iter call rather than the Iterator used for ports and
            // interfaces.
            var call = new NetDnsGetIter();
            var result = _controller.Invoke(call);

            // A null attribute list means no DNS entry, so SetDns will create one.
            if (result.AttributesList == null) return null;
            return result.AttributesList.FirstOrDefault(dns => vserverName == (string)dns.VserverName);
        }

        public virtual NetDnsInfo CreateDns(string vserver, string domain, IList<IPAddress> serverAddresses)
        {
            // Server addresses become strings in the caller's order; an empty list sends no name
            // servers.
            string[] serverAddressesString = serverAddresses.Select(addr => addr.ToString()).ToArray();

            var call = new NetDnsCreate
                       {
                           DnsState = "enabled",
                           Domains = new []{domain},
                           NameServers = serverAddressesString,
                           ReturnRecord = true
                       };

            // The request has no vserver field, so InvokeOnVServer scopes it to the vserver.
            var result = _controller.InvokeOnVServer(vserver, call);
            return result.Result.FirstOrDefault();
        }

        public virtual void ModifyDns(string vserver, string domain, IList<IPAddress> serverAddresses)
        {
            string[] serverAddressesString = serverAddresses.Select(addr => addr.ToString()).ToArray();

            var call = new NetDnsModify()
                       {
                           DnsState = "enabled",
                           Domains = new[] {domain},
                           NameServers = serverAddressesString,
                       };

            // Like CreateDns, scoped to the vserver and without a returned record.
            _controller.InvokeOnVServer(vserver, call);        
        }

        public virtual RoutingGroupRouteInfo[] GetRoutes()
        {
            var api = new NetRoutingGroupRouteGetIter();
            // One get-iter call; AttributesList may be null, which GetDefaultGateway checks for.
            var response = _controller.Invoke(api);

            var routes = response.AttributesList;
            return routes;
        }

        public virtual IList<NetDeviceDiscoveryInfo> GetDiscoveredDevices()
        {
            var result = _controller.Iterator.GetItems<NetDeviceDiscoveryGetIter, NetDeviceDiscoveryInfo, NetDeviceDiscoveryGetIterResult>();

            return result;
        }

        public virtual IList<NetDeviceDiscoveryInfo> GetClusterSwitches(string node)
        {

            var discoveredDevices = GetDiscoveredDevices();

            // Candidate ports are the node's ports with the cluster role.
            var switchCandidates = GetNetPorts().
                Where(p => node.Equals(p.Node) && ClusterRole.Equals(p.Role));

            var portNames = switchCandidates.Select(p => p.Port.ToString());

            // Keeps discovered devices seen on this node through one of those cluster ports.
            var switches = discoveredDevices
                .Where(
                    @switch => node.Equals(@switch.Node) && portNames.Contains(@switch.Port))
                    .ToList();

            // Groups devices by node and port, e.g. node1 with port e0a gives the key node1_e0a.
            var switchesByPort = switches.ToLookup(sw => sw.Node + "_" + sw.Port);
            // When every device on a port has HoldTimeRemaining, only the one with the largest
            // value is kept, e.g. 120 over 45. If any is missing, all of that port's devices stay.
            switches = switchesByPort.SelectMany(ports =>
                // Show the most recent one if hold time information is available for all
                ports.All(p => p.HoldTimeRemaining.HasValue) ? ports.OrderByDescending(p => p.HoldTimeRemaining).Take(1) : ports).ToList();

            return switches;
        }
    }
}
