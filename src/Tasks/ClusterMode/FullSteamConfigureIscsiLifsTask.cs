/*
 * Creates one iSCSI data interface per cluster node on each configured subnet that was picked for
 * iSCSI access, and records each created interface on its subnet. Run returns success without
 * doing anything when no vserver name is set or iSCSI is off. Otherwise it resets the name
 * counter, then loops over the subnet and node pairs, choosing an address and a data port for each
 * pair. CreateLifsForNode names and creates each interface. MakeInterfaceName numbers the
 * interfaces across the whole run. GetTaskEstimate uses the same subnet filter and allows four
 * seconds per interface.
 */
namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    using DataONTAP.C.Types.Net;
    using DataONTAP.SystemSetup.MVVM.View;
    using DataONTAP.SystemSetup.Model;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Reflection;

    [Task.Id(typeof(FullSteamProtocolsPageView), typeof(FullSteamConfigureIscsiLifsTask))]
    public class FullSteamConfigureIscsiLifsTask : Task, ITask<ClusterContext>
    {
        /// <summary>
        /// The logger is named after the declaring type, which is resolved through reflection at
        /// run time.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds the numeric suffix for interface names. It is shared by all subnets and nodes in
        /// one run and is reset at the start of each Run, so two subnets and two nodes get the
        /// suffixes 1 to 4.
        /// </summary>
        private int _counter;

        public static readonly StringResource TaskDescription = "Configuring iSCSI data interfaces";
        public static readonly StringResource InsufficientPortsErrorMessage = "Node {0} requires a connected data port to create the iSCSI interface.";

        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            var vserver = context.Config.VserverName;
            // An empty or whitespace vserver name means no SVM is being configured, so there is
            // nowhere to put iSCSI interfaces.
            if (vserver.IsNullorWhitespace())
            {
                return TaskResult.Success();
            }

            if (!context.Config.EnableIscsi)
            {
                _log.InfoFormat("iSCSI is not selected, skipping iSCSI configuration");
                return TaskResult.Success();
            }

            _counter = 0;
            // Keeps the order of Config.Subnets and keeps only the subnets that
            // IscsiAccessNetworks contains. The query is lazy, so it is evaluated when the loop
            // below starts.
            var subnets = context.Config.Subnets.Where(subnet => context.Config.IscsiAccessNetworks.Contains(subnet));

            // Subnets form the outer loop and nodes the inner one, so naming follows subnet order:
            // with subnets A and B and nodes n1 and n2, A gets _1 and _2, and B gets _3 and _4.
            foreach (var subnet in subnets)
            {
                foreach (var node in context.Nodes)
                {
                    // A fresh address is requested for every node. It comes from this subnet, and
                    // the config's in-use addresses are passed in.
                    var address = subnet.GetNextIpAddress(context.Config.InUseAddresses);
                    var port = subnet.GetFirstAvailableDataPort(context, node.Name);
                    CreateLifsForNode(node, port, vserver, address, subnet);
                }
            }
            return TaskResult.Success();
        }

        private void CreateLifsForNode(ClusterNodeContext node, NetPortInfo port, string vserver,
            IPAddress address, Subnet subnet)
        {
            var iscsiLifInterfaceName = MakeInterfaceName(vserver, node.Name);

            _log.InfoFormat("Creating iSCSI LIF {0} with address {1} on port {2} node {3}",
                iscsiLifInterfaceName, address, port, node.Name);

            // The subnet-association flag is taken from each node's own info rather than set once
            // for the whole cluster.
            var interfaceInfo = node.Service.Net.CreateIscsiLif(vserver, node.Name, port.Port,
                iscsiLifInterfaceName, address, subnet.NetmaskOrPrefix, node.Info.LifForceSubnetAssociation);

            // The list is created on first use. Later interfaces on the same subnet are appended
            // to it rather than replacing it.
            if (subnet.IscsiInterfacesInfo == null)
            {
                subnet.IscsiInterfacesInfo = new List<NetInterfaceInfo>();
            }
            subnet.IscsiInterfacesInfo.Add(interfaceInfo);
        }

        private string MakeInterfaceName(string vserver, string node)
        {
            // The pre-increment makes the first name end in _1. For example, vserver svm1 and node
            // n1 give svm1_n1_iscsi_lif_1. Both parts are inserted exactly as given.
            return string.Format("{0}_{1}_iscsi_lif_{2}", vserver, node, ++_counter);
        }

        /// <summary>
        /// The empty default handler lets StatusUpdated be invoked without a null check.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated = (param, param1) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // create x LIF, where x is (the number of selected iSCSI subnets) * (number of nodes in the cluster)
            var selectedSubnetsCount = context.Config.Subnets.Count(subnet => context.Config.IscsiAccessNetworks.Contains(subnet));
            // For example, 2 selected subnets times 4 nodes gives 8 interfaces, so the estimate is
            // 32 seconds.
            var count = selectedSubnetsCount * context.Nodes.Count;
            return TaskEstimate.FromSeconds(count * 4);
        }
    }
}
