/*
 * Reconfigures a cluster's management network interfaces so that they match the addresses, subnet
 * mask and gateway in the context config, while keeping a working management connection
 * throughout. Run first builds one InterfaceState record per management interface: the cluster
 * interface, each node's interface, and any existing mgmt_auto interfaces. It then moves the
 * cluster connection onto the cluster interface, creates or modifies each node interface, and
 * finally deletes the mgmt_auto interfaces. The record list is shared state between these steps.
 * Once an address is applied, it moves from ConfiguringAddress to ExistingAddress and
 * ConfiguringAddress is cleared. Before any connection is moved to a new address, that interface
 * is tested.
 */
using System.Collections.Generic;
using System.Net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.C.Types.Net;
using System.Linq;
using System;
using log4net;
using System.Reflection;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Registered against the cluster network configuration page. Apart from the logger and the
    /// event, the class keeps no state between runs; each Run builds its own record list.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterManagementNetworkingTask))]
    internal class ClusterManagementNetworkingTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get
            {
                return ResourceStrings.ClusterManagementNetworkingTask_Description();
            }
        }

        /// <summary>
        /// Make a role ClusterMgmt service
        /// </summary>
        public static void SwitchClusterService(ClusterContext system, ClusterNodeContext node)
        {
            // Reads the interfaces through the node's current service, then rebuilds the cluster
            // service from that node's host name, credentials and protocol. The cluster address
            // then follows the node's address.
            node.Service.Net.GetInterfaces();
            system.Service = new ClusteredController(node.Service.HostName, node.Service.Credentials, node.Service.PreferredProtocol);
            system.Address = node.Info.Address;
        }
        /// <summary>
        /// The order matters. The mgmt_auto interfaces are removed last because
        /// EnsureWeOperateOnClusterInterface may use them as a fallback connection while the
        /// cluster interface is changed.
        /// </summary>
        public TaskResult Run(ClusterContext context)
        {
            var records = GetAllIntefaces(context);

            EnsureWeOperateOnClusterInterface(context, records);

            CreateOrModifyNodeInterdaces(context, records);

            RemoveAllTemporaryInterfaces(context, records);

            return TaskResult.Success();
        }

        private void EnsureWeOperateOnClusterInterface(ClusterContext context, List<InterfaceState> records)
        {
            // The cluster_mgmt record is always present, because GetAllIntefaces adds it first.
            var cluster = records.FirstOrDefault(rec => rec.Name == "cluster_mgmt");
            // Address, mask and gateway already match the config, so the only work left is moving
            // the connection onto this interface.
            if (cluster.IsSame)
            {
                _log.InfoFormat("Cluster interface, gateway and network mask are the same so we already operate on it");
                _log.InfoFormat("Cluster interface is configured. Let's switch to it...");
                SwitchClusterService(context, cluster);
                return;
            }
            // No cluster LIF exists yet, so it is created, and the connection moves onto it inside
            // CreateClusterManagementInterface.
            if (cluster.ExistingAddress == null)
            {
                CreateClusterManagementInterface(context, cluster);
                return;
            }

            // The cluster LIF exists with different settings and the connection may run over it.
            // Modifying it in place could cut the connection, so the connection first moves to
            // another interface, preferably a mgmt_auto one.
            if (records.Any(rec => rec.IsTemp))
            {
                var existingRecord = records.FirstOrDefault(rec => rec.IsTemp);
                _log.InfoFormat("Make sure we operate on temp interface {0} so we can create a cluster interface first", existingRecord);
                SwitchClusterService(context, existingRecord);
            }
            else
            {
                //there is no temp interface
                var existingRecord = records.FirstOrDefault(rec => rec.ExistingAddress != null && !rec.ExistingAddress.Equals(cluster.ExistingAddress));
                // Every other record either has no address or shares the cluster LIF's address, so
                // no separate interface is available to hold the connection.
                if (existingRecord == null)
                {
                    //strange but a cluster is on the same interface. Let's switch to it to create the first node interface
                    _log.InfoFormat("The only existing interface is a cluster interface: {0}. Let's switch to it...", cluster);
                    SwitchClusterService(context, cluster);
                    // The first node's interface is created or modified while the connection is
                    // still on the cluster interface. The switch below then moves onto that node
                    // interface.
                    existingRecord = records.FirstOrDefault(rec => rec.Name == "node_mgmt" && rec.Vserver == context.FirstNode.Config.NodeName);
                    _log.InfoFormat("... and create a first node interface {0} first and switch to that to free the cluster interface", existingRecord);
                    CreateOrModifyNodeInterface(context, existingRecord);
                }
                _log.InfoFormat("Switched on non-cluster existing interface {0}", existingRecord);
                SwitchClusterService(context, existingRecord);
            }
            // The connection is now off the cluster LIF. Its address is changed and
            // ConfiguringAddress is cleared so later steps treat the record as done.
            ModifyInterface(context, cluster, cluster.ConfiguringAddress);
            cluster.ConfiguringAddress = null;
            _log.InfoFormat("Cluster interface is configured. Let's switch to it...");
            SwitchClusterService(context, cluster);
        }

        private void CreateOrModifyNodeInterdaces(ClusterContext context, List<InterfaceState> records)
        {
            _log.InfoFormat("Create or modify all node interfaces");
            foreach (var node in context.Nodes)
            {
                // Matches the node_mgmt record whose Vserver equals the node's configured name,
                // the same key GetAllIntefaces used to build it.
                var record = records.FirstOrDefault(rec => rec.Name == "node_mgmt" && rec.Vserver == node.Config.NodeName);
                CreateOrModifyNodeInterface(context, record);
            }
        }

        private void RemoveAllTemporaryInterfaces(ClusterContext system, List<InterfaceState> records)
        {
            _log.InfoFormat("Remove all temporary management interfaces");
            var toDelete = new List<InterfaceState>();
            // Where is evaluated lazily over records, so removing items inside this loop would
            // throw. Removal is therefore collected and done after the loop.
            foreach (var record in records.Where(record => record.IsTemp))
            {
                _log.InfoFormat("Remove temporary management interface {0}.{1}/{2}", record.Vserver, record.Name, record.ExistingAddress);
                system.Service.Net.DeleteLif(record.Vserver, "mgmt_auto");
                toDelete.Add(record);
            }
            toDelete.ForEach(record => records.Remove(record));
        }

        private List<InterfaceState> GetAllIntefaces(ClusterContext context)
        {
            // The subnet mask, gateway and default management port come from a single source and
            // are copied into every record, so all interfaces are configured alike.
            var netMask = context.Config.MgmtSubnetMask;
            var gateway = context.Config.MgmtDefaultGateway;
            var mgmtPort = context.Service.Net.GetDefaultManagementPort().Port;

            _log.InfoFormat("The default management port name is {0}", mgmtPort);
            var existingInterfaces = context.Service.Net.GetInterfaces();

            _log.InfoFormat("List of existing interfaces:");
            _log.InfoFormat(ListToString(existingInterfaces));

            var records = new List<InterfaceState>();
            // The cluster record sets ClusterContext and leaves NodeContext null. That null is
            // what makes ModifyInterface switch the cluster service rather than a node service.
            // ExistingNetMask and ExistingAddress stay null when no cluster_mgmt LIF exists.
            records.Add(new InterfaceState
            {
                ClusterContext = context,
                Vserver = context.Config.ClusterName,
                NodeName = context.FirstNode.Name,
                Name = "cluster_mgmt",
                ConfiguringAddress = context.Config.ClusterMgmtAddress,
                ExistingAddress = GetAddress(existingInterfaces, context.Config.ClusterName, "cluster_mgmt"),
                ManagementPort = (string)mgmtPort,
                ConfiguringNetMask = netMask,
                ConfiguringGateway = gateway,

                ExistingNetMask = GetNetMask(existingInterfaces, context.Config.ClusterName, "cluster_mgmt"),
                ExistingGateway = context.Service.Net.GetDefaultGateway(context.Config.ClusterName, GetRoutingGroup(existingInterfaces, context.Config.ClusterName, "cluster_mgmt"))
            });
            // Each node record carries its NodeContext, which SwitchNodeService and
            // CreateNodeManagementInterface rely on.
            records.AddRange(context.Nodes.Select(node => new InterfaceState
            {
                NodeContext = node,
                Vserver = node.Config.NodeName,
                NodeName = node.Config.NodeName,
                Name = "node_mgmt",
                ConfiguringAddress = node.Config.NodeMgmtAddress,
                ExistingAddress = GetAddress(existingInterfaces, node.Config.NodeName, "node_mgmt"),
                ManagementPort = (string)mgmtPort,
                ConfiguringNetMask = netMask,
                ConfiguringGateway = gateway,

                ExistingNetMask = GetNetMask(existingInterfaces, node.Config.NodeName, "node_mgmt"),
                ExistingGateway = context.Service.Net.GetDefaultGateway(node.Config.NodeName, GetRoutingGroup(existingInterfaces, node.Config.NodeName, "node_mgmt"))
            }));
            // Existing mgmt_auto LIFs get a null ConfiguringAddress, which LogRecords reports as
            // deletion. Their NodeContext is the node whose name equals the LIF's Vserver, or null
            // when none matches.
            records.AddRange(existingInterfaces.Where(iface => (string)iface.InterfaceName == "mgmt_auto").Select(iface => new InterfaceState
            {
                Vserver = (string)iface.Vserver,
                NodeName = (string)iface.HomeNode,
                Name = (string)iface.InterfaceName,
                ConfiguringAddress = null,
                ExistingAddress = IPAddress.Parse((string)iface.Address),
                ManagementPort = (string)mgmtPort,
                ConfiguringNetMask = netMask,
                ConfiguringGateway = gateway,

                ExistingNetMask = IPAddress.Parse((string)iface.Netmask),
                ExistingGateway = context.Service.Net.GetDefaultGateway((string)iface.HomeNode, (string)iface.RoutingGroupName),
                NodeContext = context.Nodes.FirstOrDefault(node => node.Config.NodeName == (string)iface.Vserver)
            }));
            LogRecords("Initial situation", records);
            return records;
        }

        private void CreateOrModifyNodeInterface(ClusterContext system, InterfaceState nodeInterfaceState)
        {
            // No LIF exists, so it is created from the configured values.
            if (nodeInterfaceState.ExistingAddress == null)
            {
                CreateNodeManagementInterface(system, nodeInterfaceState);
                return;
            }
            // Checked before IsSame, because IsSame is also false when ConfiguringAddress is null,
            // which would otherwise trigger a modify with a null address.
            if (nodeInterfaceState.ConfiguringAddress == null)
            {
                return;
            }
            if (!nodeInterfaceState.IsSame)
            {
                ModifyInterface(system, nodeInterfaceState, nodeInterfaceState.ConfiguringAddress);
                nodeInterfaceState.ConfiguringAddress = null;
            }
        }
        private void ModifyInterface(ClusterContext system, InterfaceState interfaceState, IPAddress mgmtAddress)
        {
            _log.InfoFormat("Modifying LIF {0}:{1} to allow reconfiguration", interfaceState.Vserver, mgmtAddress);
            // ExistingAddress is set before switching, because both switch methods read the target
            // address from ExistingAddress.
            var netIface = system.Service.Net.ModifyLif(interfaceState.Vserver, interfaceState.NodeName, interfaceState.Name, interfaceState.ManagementPort, mgmtAddress, interfaceState.ConfiguringNetMask); ;
            interfaceState.ExistingAddress = mgmtAddress;
            // The gateway is applied to the routing group reported by ModifyLif for this LIF.
            string routingGroup = (string)netIface.RoutingGroupName;
            _log.InfoFormat("Updating gateway {0} to routing group {1} on {2}", interfaceState.ConfiguringGateway, routingGroup, interfaceState.Vserver);
            system.Service.Net.UpdateDefaultGateway(interfaceState.Vserver, routingGroup, interfaceState.ConfiguringGateway);

            _log.InfoFormat("Switching the node to operate on the interface with address {0}", mgmtAddress);

            // Records without a NodeContext are the cluster record and any mgmt_auto record whose
            // Vserver matched no node; both move the cluster service.
            if (interfaceState.NodeContext != null)
            {
                SwitchNodeService(system, interfaceState);
            }
            else
            {
                SwitchClusterService(system, interfaceState);
            }
            interfaceState.ExistingAddress = mgmtAddress;
        }

        private void SwitchClusterService(ClusterContext system, InterfaceState interfaceState)
        {
            // Switching happens only when the service is not already on this address. The
            // interface is tested before the move, and the system's gateway and mask take the
            // configured values rather than the existing ones.
            if (!system.Service.IsSameAddress(interfaceState.ExistingAddress))
            {
                TestRecord(system, interfaceState);

                _log.InfoFormat("Switching the system to operate on the interface with address {0}", interfaceState.ExistingAddress);
                system.Service.SwitchAddress(interfaceState.ExistingAddress);
                system.Address = interfaceState.ExistingAddress; ;
                system.Gateway = interfaceState.ConfiguringGateway;
                system.NetworkMask = interfaceState.ConfiguringNetMask;
            }
            else
            {
                _log.InfoFormat("We are on the interface with the same address: {0}. No need for switching...", interfaceState.ExistingAddress);
            }
        }

        private void SwitchNodeService(ClusterContext system, InterfaceState interfaceState)
        {
            // A node whose address is unknown (null) or different from ExistingAddress is
            // switched. NodeContext must be non-null here.
            if (interfaceState.NodeContext.Info.Address == null || !interfaceState.NodeContext.Info.Address.Equals(interfaceState.ExistingAddress))
            {
                TestRecord(system, interfaceState);
                _log.InfoFormat("Switching the node {0} to operate on the interface with address {1}", interfaceState.NodeContext, interfaceState.ExistingAddress);
                interfaceState.NodeContext.Service.SwitchAddress(interfaceState.ExistingAddress);
                interfaceState.NodeContext.Info.Address = interfaceState.ExistingAddress;
            }
        }

        /// <summary>
        /// Creates a management interface and updates the gateway based on the current interface and context settings
        /// </summary>
        private void CreateClusterManagementInterface(ClusterContext system, InterfaceState interfaceState)
        {
            _log.InfoFormat("Configuring cluster management interface {0}/{1} on node {2}, port {3} ", interfaceState.Vserver, interfaceState.ConfiguringAddress, interfaceState.NodeName, interfaceState.ManagementPort);
            // The vserver comes from the cluster name in the config, which is the same value
            // stored in the cluster record's Vserver.
            string vserverName = system.Config.ClusterName;
            var api = system.Service.Net;
            var netInfo = api.CreateClusterManagementLif(vserverName, interfaceState.NodeName, interfaceState.Name, interfaceState.ManagementPort, interfaceState.ConfiguringAddress, interfaceState.ConfiguringNetMask);
            // Once the LIF is created, the record is marked as applied: the configured address
            // becomes the existing one and ConfiguringAddress is cleared.
            interfaceState.ExistingAddress = interfaceState.ConfiguringAddress;
            interfaceState.ConfiguringAddress = null;
            _log.InfoFormat("Adding gateway {0} to routing group {1} on SVM {2}", system.Config.MgmtDefaultGateway, netInfo.RoutingGroupName, vserverName);
            // The gateway comes straight from the config, which equals ConfiguringGateway for
            // every record built by GetAllIntefaces.
            system.Service.Net.UpdateDefaultGateway(vserverName, (string)netInfo.RoutingGroupName, system.Config.MgmtDefaultGateway);
            SwitchClusterService(system, interfaceState);
        }

        /// <summary>
        /// Creates a management interface and updates the gateway based on the current interface and context settings
        /// </summary>
        private void CreateNodeManagementInterface(ClusterContext system, InterfaceState interfaceState)
        {
            _log.InfoFormat("Configuring node management interface{0}/{1} on node {2}, port {3} ", interfaceState.Name, interfaceState.ConfiguringAddress, interfaceState.Vserver, interfaceState.ManagementPort);
            // Uses Vserver for the node argument in the log message, which for node records equals
            // NodeName.
            var netInfo = system.Service.Net.CreateNodeManagementLif(interfaceState.Vserver, interfaceState.NodeName, interfaceState.Name, interfaceState.ManagementPort, interfaceState.ConfiguringAddress, interfaceState.ConfiguringNetMask);
            interfaceState.ExistingAddress = interfaceState.ConfiguringAddress;
            interfaceState.ConfiguringAddress = null;
            _log.InfoFormat("Adding gateway {0} to routing group {1} on SVM {2}", system.Config.MgmtDefaultGateway, netInfo.RoutingGroupName, interfaceState.Vserver);
            system.Service.Net.UpdateDefaultGateway(interfaceState.Vserver, (string)netInfo.RoutingGroupName, system.Config.MgmtDefaultGateway);
            // Moves the node's own service onto the new LIF; the cluster service is left
            // unchanged.
            SwitchNodeService(system, interfaceState);
        }

        private void TestRecord(ClusterContext system, InterfaceState interfaceState)
        {
            _log.InfoFormat("Testing {0}", interfaceState);
            // Called before every switch, so an interface that does not respond stops the move
            // before the connection is lost.
            system.Service.TestManagementInterface(interfaceState.ExistingAddress, interfaceState.Vserver, interfaceState.Name, interfaceState.ConfiguringGateway);
        }

        private void LogRecords(string title, IEnumerable<InterfaceState> records)
        {
            _log.InfoFormat(title);
            foreach (var record in records)
            {
                string text = string.Format("Interface {0}.{1}", record.Vserver, record.Name);
                if (record.ExistingAddress == null)
                {
                    text += string.Format(" does not exist and will be created with IP address {0}", record.ConfiguringAddress);
                }
                else if (record.ConfiguringAddress == null)
                {
                    text += string.Format("/{0} will be deleted", record.ExistingAddress);
                }
                else if (record.IsSame)
                {
                    text += " does not change";
                }
                else
                {
                    text += string.Format("/{0} will be modified with IP address {1}", record.ExistingAddress, record.ConfiguringAddress);
                }
                _log.InfoFormat(text);
            }
        }

        private IPAddress GetAddress(IEnumerable<NetInterfaceInfo> existingInterfaces, string vServerName, string lifName)
        {
            // The first LIF matching both Vserver and LIF name is used; a missing LIF yields null.
            // IPAddress.Parse throws FormatException on a malformed address.
            var iface = existingInterfaces.FirstOrDefault(lif => vServerName == (string)lif.Vserver && lifName == (string)lif.InterfaceName);
            if (iface != null)
            {
                return IPAddress.Parse((string)iface.Address);
            }
            return null;
        }
        private IPAddress GetNetMask(IEnumerable<NetInterfaceInfo> existingInterfaces, string vServerName, string lifName)
        {
            var iface = existingInterfaces.FirstOrDefault(lif => vServerName == (string)lif.Vserver && lifName == (string)lif.InterfaceName);
            if (iface != null)
            {
                return IPAddress.Parse((string)iface.Netmask);
            }
            return null;
        }
        /// <summary>
        /// Returns null when the LIF is missing. GetAllIntefaces passes that null on to
        /// GetDefaultGateway.
        /// </summary>
        private string GetRoutingGroup(IEnumerable<NetInterfaceInfo> existingInterfaces, string vServerName, string lifName)
        {
            var iface = existingInterfaces.FirstOrDefault(lif => vServerName == (string)lif.Vserver && lifName == (string)lif.InterfaceName);
            if (iface != null)
            {
                return (string)iface.RoutingGroupName;
            }
            return null;
        }
        /// <summary>
        /// The temporary management LIF that moves control while the management LIFs change.
        /// </summary>
        public static bool IsAutoNodeManagementLif(string interfaceName)
        {
            return interfaceName == "mgmt_auto";
        }
        private string ListToString(IEnumerable<NetInterfaceInfo> list)
        {
            // Produces one line per interface in the form homeNode.name (address).
            return string.Join(Environment.NewLine, list.Select(iface => string.Format("{0}.{1} ({2})", iface.HomeNode, (string)iface.InterfaceName, (string)iface.Address.ToString())).ToArray());
        }
        /// <summary>
        /// Initialised with an empty handler so the event can be raised without a null check.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // A fixed estimate of six seconds, whatever the number of nodes.
            return TaskEstimate.FromSeconds(6);
        }
    }
    /// <summary>
    /// A single management interface pairing its current state (Existing*) with its target state
    /// (Configuring*). ClusterContext is set only on the cluster record.
    /// </summary>
    public class InterfaceState
    {
        public ClusterContext ClusterContext { get; set; }
        public ClusterNodeContext NodeContext { get; set; }

        public string Vserver { get; set; }
        public string NodeName { get; set; }
        public string Name { get; set; }
        public string ManagementPort { get; set; }
        public IPAddress ConfiguringNetMask { get; set; }
        public IPAddress ConfiguringGateway { get; set; }
        public IPAddress ConfiguringAddress { get; set; }
        public IPAddress ExistingNetMask { get; set; }
        public IPAddress ExistingGateway { get; set; }
        public IPAddress ExistingAddress { get; set; }

        public bool IsSame
        {
            get
            {
                return
                    ExistingAddress != null && ConfiguringAddress != null && ExistingAddress.Equals(ConfiguringAddress) &&
                    ExistingGateway != null && ExistingGateway.Equals(ConfiguringGateway) &&
                    ExistingNetMask != null && ExistingNetMask.Equals(ConfiguringNetMask);
            }
        }

        public bool IsTemp
        {
            get
            {
                // The same name test as IsAutoNodeManagementLif; only records built from existing
                // mgmt_auto LIFs match.
                return Name == "mgmt_auto";
            }
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}{2}{3}", Vserver, Name, ExistingAddress == null ? "" : "/" + ExistingAddress, IsSame ? " (same)" : "");
        }
    }
}
