/*
 * Builds the management interface records for the subnet-based variant, where addresses are handed
 * out from the management subnet instead of being entered per node. Exactly one non-deleted
 * configured subnet must carry the Management flag, and it supplies the address family, netmask
 * and gateway for every record. For each node the code picks which existing node-management LIF to
 * reuse and may add a record marking a superseded LIF for deletion. Once all records exist, each
 * one not marked for deletion gets an address from GetNextIpAddress. context.NetInterfaces is read
 * as already filled; this code doesn't fetch it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof (FullSteamClusterPageView), typeof (ClusterManagementNetworkingSimplicityTask))]
    internal class ClusterManagementNetworkingSimplicityTask : ClusterManagementNetworkingTask
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Suffix counter for GetName; it only grows, so names produced by the same instance don't
        /// repeat.
        /// </summary>
        private int _toBeDeleted = 0;

        internal override List<InterfaceState> GetAllInterfaces(ClusterContext context)
        {
            // Single throws when no subnet, or more than one, matches, so the management subnet
            // must be unique among non-deleted entries.
            var managementSubnet =
                context.Config.Subnets.Single(
                    (subnet) => (subnet.Type & SubnetType.Management) != 0 && !subnet.IsDeleted);
            _log.InfoFormat("The management subnet name is {0}", managementSubnet.Name);

            var records = new List<InterfaceState>();

            // cluster_mgmt
            var clusterMgmgtLif = context.NetInterfaces.FirstOrDefault(iface => iface.InterfaceName == "cluster_mgmt");
            // cluster_mgmt uses the configured management port and the subnet's settings; its
            // ExistingGateway is the subnet gateway rather than a value read from the cluster.
            records.Add(
                new InterfaceState
                    {
                        //System wide information
                        Vserver = context.Config.ClusterName, HomeNode = context.FirstNode.Name, Name = "cluster_mgmt",

                        ManagementPort = context.Config.ManagementPort,

                        ConfiguringAddress = null,
                        AddressFamily = managementSubnet.AddressFamily,
                        ConfiguringNetMask = managementSubnet.NetmaskOrPrefix,
                        ConfiguringGateway = managementSubnet.GatewayAddress,

                        ExistingAddress = clusterMgmgtLif != null ? IPAddress.Parse(clusterMgmgtLif.Address) : null,
                        ExistingNetMask = clusterMgmgtLif != null ? IPAddress.Parse(clusterMgmgtLif.Netmask) : null,
                        ExistingGateway = managementSubnet.GatewayAddress,
                        ExistingHomePort = clusterMgmgtLif != null ? clusterMgmgtLif.HomePort : null,
                    }
                );

            records.AddRange(context.Nodes.Select
                                 (node =>
                                      {
                                          // First choice: a LIF in the management subnet's address
                                          // family whose address falls inside one of the subnet's
                                          // ranges and which IsSetupWizardNodeManagementLif
                                          // accepts for this node.
                                          DataONTAP.Api.Cluster.Net.NetInterfaceInfo nodeMgmtLifWithinManagementSubnet =
                                              context.NetInterfaces.Where(
                                                  iface => AreSameAddressFamilies(managementSubnet, iface) && AddressWithinSubnet(managementSubnet, iface))
                                                  .FirstOrDefault(
                                                      iface => IsSetupWizardNodeManagementLif(node, iface));
                                          // Second choice, matched by IsAutoNodeManagementLif
                                          // alone; unlike the first, no address-family or range
                                          // check is applied.
                                          DataONTAP.Api.Cluster.Net.NetInterfaceInfo autoNodeMgmtLifWithinManagementSubnet =
                                              context.NetInterfaces.FirstOrDefault(iface => IsAutoNodeManagementLif(node, iface));

                                          // If they exist, there may be two node management lifs already present for this node. One in the management subnet,
                                          // that we can reuse, and one that is from ouside the management subnet (and so is not suitable for use from system setup). This
                                          // exterior management lif hasn't been seen before, since the node setup wizard checked the node already had a lif and didn't
                                          // create one of its own. If it is not the same as the one found inside the subnet, we need to delete it and its address.
                                          DataONTAP.Api.Cluster.Net.NetInterfaceInfo 
                                              systemSetupLif = (from iface in context.NetInterfaces where iface.InterfaceName == node.Info.NodeManagementLifName select iface).SingleOrDefault();

                                          string name, homePort;
                                          string fromName;
                                          IPAddress foundAddress, foundNetMask; 
                                          // Preference order is the wizard LIF inside the subnet,
                                          // then the auto LIF, then the LIF already bearing the
                                          // node's management LIF name, else a new LIF with the
                                          // default name. The name lookup above uses
                                          // SingleOrDefault, which throws if two interfaces share
                                          // that name.
                                          if (nodeMgmtLifWithinManagementSubnet != null)
                                          {
                                              name = nodeMgmtLifWithinManagementSubnet.InterfaceName;
                                              fromName = null;
                                              foundAddress = IPAddress.Parse(nodeMgmtLifWithinManagementSubnet.Address);
                                              foundNetMask = IPAddress.Parse(nodeMgmtLifWithinManagementSubnet.Netmask);
                                              homePort = nodeMgmtLifWithinManagementSubnet.HomePort;
                                              _log.DebugFormat("Found lif created by node setup wizard within mgmt subnet: {0}", name);
                                              // When both the wizard LIF and a LIF with the node's
                                              // management name exist, the latter gets a deletion
                                              // record and its home port is kept for the reused
                                              // LIF's record. Its address, compared as strings, is
                                              // removed from InUseAddresses, so it no longer
                                              // counts as in use when addresses are assigned
                                              // below.
                                              if(systemSetupLif != null)
                                              {
                                                  _log.DebugFormat("Also found lif previously created by system setup, will delete: {0}", systemSetupLif.InterfaceName);
                                                  homePort = systemSetupLif.HomePort;
                                                  records.Add(new InterfaceState
                                                  {
                                                      ShouldDelete = true,
                                                      NodeContext = node,
                                                      Vserver = systemSetupLif.Vserver, HomeNode = systemSetupLif.HomeNode, Name = systemSetupLif.InterfaceName,
                                                      ManagementPort = systemSetupLif.HomePort,
                                                      ExistingAddress = IPAddress.Parse(systemSetupLif.Address)
                                                  });
                                                  context.Config.InUseAddresses.RemoveAll(addr => addr.ToString() == systemSetupLif.Address.ToString());
                                              }
                                          }
                                          else if (autoNodeMgmtLifWithinManagementSubnet != null)
                                          {
                                              name = autoNodeMgmtLifWithinManagementSubnet.InterfaceName;
                                              fromName = DefaultNodeManagementLifName(node.Info.Name);
                                              foundAddress = IPAddress.Parse(autoNodeMgmtLifWithinManagementSubnet.Address);
                                              foundNetMask = IPAddress.Parse(autoNodeMgmtLifWithinManagementSubnet.Netmask);
                                              homePort = autoNodeMgmtLifWithinManagementSubnet.HomePort;
                                              // The node's management LIF name becomes the default
                                              // name, which is also fromName, so the record below
                                              // carries the auto LIF's current name in Name and
                                              // the default name in ReName.
                                              node.Info.NodeManagementLifName = fromName;
                                              _log.DebugFormat("Found auto lif {0}", name);
                                          }
                                          else if (systemSetupLif != null)
                                          {
                                              // Here name is the node's management LIF name;
                                              // ReName is set to the default name unless the two
                                              // already match.
                                              name = systemSetupLif.InterfaceName;
                                              fromName = DefaultNodeManagementLifName(node.Info.Name);
                                              foundAddress = IPAddress.Parse(systemSetupLif.Address);
                                              foundNetMask = IPAddress.Parse(systemSetupLif.Netmask);
                                              homePort = systemSetupLif.HomePort;
                                              _log.DebugFormat("Found previously created lif {0}", name);
                                          }
                                          else
                                          {
                                              // No usable LIF: the default name is used with null
                                              // Existing fields, and ReName ends up null because
                                              // fromName is null.
                                              name = DefaultNodeManagementLifName(node.Info.Name);
                                              fromName = null;
                                              foundAddress = null;
                                              foundNetMask = null;
                                              homePort = null;
                                              _log.DebugFormat("Will create node mgmt lif");
                                          }

                                          // ReName is fromName only when it differs from name; for
                                          // example, name "a" with fromName "b" gives ReName "b",
                                          // while equal names or a null fromName give null.
                                          // ExistingGateway is the subnet's gateway, not a value
                                          // read from the cluster.
                                          return
                                              new InterfaceState
                                              {
                                                  NodeContext = node,
                                                  //System wide information
                                                  Vserver = node.Info.NodeManagementLifVserver, HomeNode = node.Info.Name, 
                                                  Name = name, ReName = fromName != name ? fromName : null,
                                                  ManagementPort = context.Config.ManagementPort, 
                                                  //Proposed Address
                                                  ConfiguringAddress = null, 
                                                  ConfiguringNetMask = managementSubnet.NetmaskOrPrefix, 
                                                  ConfiguringGateway = null,
                                                  //Existing Address
                                                  ExistingAddress = foundAddress,
                                                  ExistingNetMask = foundNetMask,
                                                  ExistingGateway = managementSubnet.GatewayAddress,
                                                  ExistingHomePort = homePort,
                                              };
                                      }));

            // Addresses are assigned only after every record exists, so addresses freed in the
            // node pass are already out of InUseAddresses. Each call is given the in-use list and
            // the record's existing address, and deletion records get no address.
            foreach (var record in records)
            {
                if (!record.ShouldDelete)
                {
                    record.ConfiguringAddress = managementSubnet.GetNextIpAddress(context.Config.InUseAddresses, record.ExistingAddress);
                }
            }

            LogRecords("Management networking overview", records);
            return records;
        }

        private string GetName(ClusterContext context, string prefix)
        {
            string name;
            do
            {
                // On a new instance the first candidate is prefix_1; if an interface already has
                // that name, prefix_2 is tried, and so on.
                name = prefix + "_" + ++_toBeDeleted;
            } while (context.NetInterfaces.Any(iface => iface.InterfaceName == name));
            return name;
        }

        internal override bool BelongsToNode(ClusterNodeContext node, DataONTAP.Api.Cluster.Net.NetInterfaceInfo iface)
        {
            // Ownership here is by home node name, unlike the address comparison the routing-group
            // variant uses.
            return iface.HomeNode == node.Name;
        }

        public static bool AddressWithinSubnet(Subnet subnet, DataONTAP.Api.Cluster.Net.NetInterfaceInfo iface)
        {
            // True when any of the subnet's ranges contains the interface address; IPAddress.Parse
            // throws FormatException if the address string isn't a valid IP address.
            return subnet.IpRanges.Any(range => range.Contains(IPAddress.Parse(iface.Address)));
        }

        public static bool AreSameAddressFamilies(Subnet subnet, DataONTAP.Api.Cluster.Net.NetInterfaceInfo iface)
        {
            // The interface's family value is converted to a System.Net.Sockets.AddressFamily
            // before it is compared with the subnet's.
            System.Net.Sockets.AddressFamily interfaceFamily = IPAddressUtils.ToAddressFamilyEnum(iface.AddressFamily);
            if (interfaceFamily == subnet.AddressFamily)
                return true;
            else
                return false;
        }
    }
}
