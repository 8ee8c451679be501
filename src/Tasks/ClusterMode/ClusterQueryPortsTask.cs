/*
 * Fetches every network port in the cluster with one call and gives each node in the context the
 * subset whose Node field matches its name, then logs each node's port names.
 */
using System.Linq;

using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    using System.Collections.Generic;
    using System.Reflection;

    using DataONTAP.C.Types.Net;
    using DataONTAP.SystemSetup.Model;
    using DataONTAP.SystemSetup.MVVM.View;
    using DataONTAP.SystemSetup.Tasks;
    

    [Task.Id(typeof(FullSteamClusterPageView), typeof(ClusterQueryPortsTask))]
    internal class ClusterQueryPortsTask : Task, ITask<ClusterContext>
    {
        #region Private fields

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        private static readonly StringResource TaskDescription = (StringResource)"Querying all ports for future use";
        public string Description
        {
            get { return TaskDescription; }
        }

        #region Public Methods
        public TaskResult Run(ClusterContext context)
        {
            // Resetting every node to an empty list first means that if GetNetPorts throws, no
            // node keeps ports from an earlier run.
            foreach (ClusterNodeContext node in context.Nodes)
            {
                node.AllPorts = new List<NetPortInfo>();
            }
            List<NetPortInfo> ports = context.Service.Net.GetNetPorts().ToList();
            foreach (ClusterNodeContext node in context.Nodes)
            {
                // A node with no matching port ends with an empty list, not null.
                node.AllPorts = ports.Where(port => port.Node == node.Name).ToList();
            }
            foreach (ClusterNodeContext node in context.Nodes)
            {
                // Port names are joined with commas, e.g. All ports for node1: e0a,e0b.
                _log.InfoFormat("All ports for {0}: {1}", node, node.AllPorts.Select(port=>port.Port).StringJoin(","));
            }
            return TaskResult.Success();
        }
        #endregion

        #region ITask Members

        
        public event StatusUpdateHandler StatusUpdated = delegate { };
        #endregion
    

        #region ITask<ClusterContext> Members

        public void Cancel()
        {

        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }

        #endregion
    }
}
