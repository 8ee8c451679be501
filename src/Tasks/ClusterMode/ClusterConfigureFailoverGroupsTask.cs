/*
 * Groups every node-management port into the failover group named by FAILOVER_GROUP, then points
 * the cluster_mgmt interface at that group. Run reads the cluster's ports and keeps the distinct
 * port names whose role is node_mgmt. If that list is empty, it only logs. Otherwise it first
 * requires a cluster_mgmt interface homed on the first node, and fails without changing anything
 * if there is none. It then adds each port on each node, records the group name in
 * context.Config.ManagementFailoverGroup, and finally switches the cluster_mgmt interface to the
 * group.
 */
using System.Linq;
using System.Reflection;

using DataONTAP.C.Clusters;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

using log4net;

using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof (ClusterNetworkConfigurationPageView), typeof (ClusterConfigureFailoverGroupsTask))]
   class ClusterConfigureFailoverGroupsTask : Task, ITask<ClusterContext>
   {
      /// <summary>
      /// Group name written to the config and compared with it on later runs, so a changed value no
      /// longer matches one stored earlier.
      /// </summary>
      private const string FAILOVER_GROUP = "management";

      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public string Description
      {
         get
         {
            return ResourceStrings.ClusterConfigureFailoverGroupsTask_Description();
         }
      }

      public TaskResult Run(ClusterContext context)
      {
         // Distinct collapses repeated names, so a port name returned for several nodes appears
         // once here and is then added for every node in the loop below.
         var managementPorts = context.Service.Net.GetNetPorts()
            .Where(port => port.Role == NetPortRoleType.node_mgmt)
            .Select(port => port.Port)
            .Distinct()
            .ToList();

         if (managementPorts.Any())
         {
            // Matched on both the interface name and a home node equal to the first node's name,
            // so a cluster_mgmt interface homed on another node counts as missing.
            var clusterLif = context.Service.Net.GetInterfaces().ToList().FirstOrDefault(iface =>
                                                                                         iface.InterfaceName == "cluster_mgmt" &&
                                                                                         iface.HomeNode == context.FirstNode.Name);

            if (clusterLif == null)
            {
               var message = ResourceStrings.ClusterConfigureFailoverGroupsTask_ClusterLIFDoesNotExist(context);

               _log.ErrorFormat(message);
               // Returns before any failover group call, so this path changes nothing on the
               // cluster or in the config.
               return TaskResult.Fail(message);
            }

            _log.InfoFormat(
               "Configuring failover group {0} for management port(s): {1}",
               FAILOVER_GROUP,
               string.Join(", ", managementPorts.ToArray()));

            // This only logs; the additions below run either way, so a rerun calls
            // AddToFailoverGroup again for the same ports.
            if (context.Config.ManagementFailoverGroup == FAILOVER_GROUP)
            {
               _log.InfoFormat("Failover group {0} already exist", FAILOVER_GROUP);
            }

            // Add management ports to the failover group and track which ones we add
            foreach (var node in context.Nodes)
            {
               foreach (var port in managementPorts)
               {
                  _log.InfoFormat("Add/Create failover group {0} on cluster node {1} port {2}", FAILOVER_GROUP, node.Name, port);
                  // Called once per node and port pair, e.g. three nodes and two ports give six
                  // calls. If one throws, nothing undoes the earlier additions and the config
                  // value below is not set.
                  context.Service.FailoverGroup.AddToFailoverGroup(node.Name, FAILOVER_GROUP, port);
               }
            }

            // The management failover group has been configured
            context.Config.ManagementFailoverGroup = FAILOVER_GROUP;

            // Configure the "cluster_mgmt" interface to use the failover group
            _log.InfoFormat("Add cluster management LIF for node {0} to failover group {1}", context, FAILOVER_GROUP);
            // The interface is identified by the configured cluster name together with its name,
            // not by the node used in the lookup above.
            context.Service.Net.ModifyFailoverGroup(context.Config.ClusterName, "cluster_mgmt", FAILOVER_GROUP);
         }
         else
         {
            _log.InfoFormat("There is no management port so there is no need to configufre failover group");
         }
         return TaskResult.Success();
      }

      #region Events

      public event StatusUpdateHandler StatusUpdated = (a, b) => { };

      #endregion

      public void Cancel()
      {
      }

      public TaskEstimate GetTaskEstimate(ClusterContext context)
      {
         // This takes almost no time
         return TaskEstimate.FromSeconds(2.0);
      }
   }
}
