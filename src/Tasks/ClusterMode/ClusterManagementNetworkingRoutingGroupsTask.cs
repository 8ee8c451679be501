/*
 * Builds the management interface records for the routing-group variant: one for cluster_mgmt, one
 * per node for its node-management LIF, and one for each leftover auto-created node-management
 * LIF. Each record pairs the address, netmask and gateway to configure with the values the cluster
 * currently holds for that interface. Those values come from the interface list fetched at the
 * start. Every record uses the same management port and the configured management netmask.
 * Leftover records have no address to configure and a null NodeContext when no node's address
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.ApiFacade;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof (ClusterNetworkConfigurationPageView), typeof (ClusterManagementNetworkingRoutingGroupsTask))]
    internal class ClusterManagementNetworkingRoutingGroupsTask : ClusterManagementNetworkingTask
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        internal override List<InterfaceState> GetAllInterfaces(ClusterContext context)
        {
            // The fetched list replaces context.NetInterfaces, so code reading it afterwards sees
            // this snapshot.
            context.NetInterfaces = context.Service.Net.GetInterfaces().ToList();

            _log.InfoFormat("List of existing interfaces:");
            _log.InfoFormat(ClusterGetNetworkAddressesTask.ListToString(context.NetInterfaces));

            var netMask = context.Config.MgmtSubnetMask;
            var gateway = context.Config.MgmtDefaultGateway;

            // The port is resolved once from the first node's preferred management port and is
            // shared by all records.
            var mgmtPort = context.Service.Net.GetDefaultManagementPort(context.FirstNode.Info.PreferredManagementPort).Port;
            _log.InfoFormat("The default management port name is {0}", mgmtPort);

            var records = new List<InterfaceState>();
            // cluster_mgmt
            var clusterMgmgtLif = context.NetInterfaces.FirstOrDefault(iface => iface.InterfaceName == "cluster_mgmt");
            // When no cluster_mgmt LIF exists, the Existing fields are null and only the
            // configured values are filled in.
            records.Add(
                new InterfaceState
                    {
                        Vserver = context.Config.ClusterName, HomeNode = context.FirstNode.Name, Name = "cluster_mgmt",
                        ManagementPort = mgmtPort, ConfiguringAddress = context.Config.ClusterMgmtAddress,
                        ConfiguringNetMask = netMask, ConfiguringGateway = gateway,
                        ExistingAddress = clusterMgmgtLif != null ? IPAddress.Parse(clusterMgmgtLif.Address) : null,
                        ExistingNetMask = clusterMgmgtLif != null ? IPAddress.Parse(clusterMgmgtLif.Netmask) : null,
                        ExistingGateway = clusterMgmgtLif != null ? GetDefaultGateway(context, clusterMgmgtLif) : null 
                    }
                );

            // configured by the user
            records.AddRange(
                context.Nodes.Select(
                    node =>
                        {
                            // A node's LIF must carry the node's expected management LIF name and
                            // pass BelongsToNode's address check; with no match the record takes
                            // the default name and its Existing fields are null.
                            var nodeMgmtLif =
                                context.NetInterfaces.FirstOrDefault(
                                    iface =>
                                    iface.InterfaceName == node.Info.NodeManagementLifName && BelongsToNode(node, iface));

                            // The first node's NeedNodeMgmtRoutes flag decides, for every node,
                            // whether the management gateway is configured on its LIF.
                            return new InterfaceState
                                {
                                    NodeContext = node,
                                    Vserver = node.Info.NodeManagementLifVserver, HomeNode = node.Info.Name,
                                    Name = nodeMgmtLif != null ? nodeMgmtLif.InterfaceName : DefaultNodeManagementLifName(node.Info.Name),
                                    ManagementPort = mgmtPort, // all nodes of this controller must have the same management port
                                    ConfiguringAddress = node.Config.NodeMgmtAddress, ConfiguringNetMask = netMask,
                                    ConfiguringGateway = context.FirstNode.Info.NeedNodeMgmtRoutes ? gateway : null,
                                    ExistingAddress = (nodeMgmtLif != null ? IPAddress.Parse(nodeMgmtLif.Address) : null),
                                    ExistingNetMask = (nodeMgmtLif != null ? IPAddress.Parse(nodeMgmtLif.Netmask) : null),
                                    ExistingGateway = (nodeMgmtLif != null ? GetDefaultGateway(context, nodeMgmtLif) : null)
                                };
                        }
                )
                );

            // left over from misconfigurations
            records.AddRange(
                context.NetInterfaces
                    .Where(iface => IsAutoNodeManagementLif(iface.InterfaceName))
                    .Select(iface =>
                             new InterfaceState
                                 {
                                     NodeContext = context.Nodes.FirstOrDefault(n=> BelongsToNode(n, iface)), 
                                     Vserver = iface.Vserver, HomeNode = iface.HomeNode, Name = iface.InterfaceName,
                                     ManagementPort = mgmtPort,
                                     ConfiguringAddress = null, ConfiguringNetMask = netMask, ConfiguringGateway = gateway,
                                     ExistingAddress = IPAddress.Parse(iface.Address),
                                     ExistingNetMask = IPAddress.Parse(iface.Netmask), 
                                     ExistingGateway = GetDefaultGateway(context, iface)
                                 })
                    );
            LogRecords("Management networking overview", records);
            return records;
        }

        internal override bool BelongsToNode(ClusterNodeContext node, DataONTAP.Api.Cluster.Net.NetInterfaceInfo iface)
        {
            // A LIF belongs to a node when its address string equals the node's address string; a
            // node with no address owns no LIF.
            return node.Info.Address != null && iface.Address.ToString() == node.Info.Address.ToString();
        }
    }
}
