/*
 * Fetches the cluster's disk layout into context.DiskCounts and writes a per-node summary of it to
 * the log. Run passes the largest maximum aggregate size of any node to the disk service and
 * stores what it returns. It then calls LogDiskLayoutInfo once per node, in list order.
 * Description, Run and the estimate are virtual and the log heading can be passed to the
 * constructor, so a derived task can reuse this flow.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterGetDiskCountsTask))]
    public class ClusterGetDiskCountsTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public virtual string Description { get { return ResourceStrings.ClusterGetDiskCountsTask_Description(); } }

        public string LogMessage { get; set; }

        public ClusterGetDiskCountsTask() : this("Cluster disk layout:")
        {
        }

        public ClusterGetDiskCountsTask(string message)
        {
            LogMessage = message;
        }

        public virtual TaskResult Run(ClusterContext context)
        {
            _log.InfoFormat(LogMessage);

            // Uses the largest limit among the nodes; with limits of 100 and 400, GetDiskCounts
            // receives 400.
            var currentMaxAggrSize = context.Nodes.Max(node => node.Info.MaximumAggregateSize);

            context.DiskCounts = context.Service.Disk.GetDiskCounts(context, currentMaxAggrSize);

            // Print disk layout via logs (only log unassigned if this is the last node in the list)
            Enumerable.Range(0, context.Nodes.Count).ToList().ForEach(index =>
                LogDiskLayoutInfo(context,
                    context.Nodes[index].Name,
                    index == context.Nodes.Count - 1));

            return TaskResult.Success();
        }

        /// <summary>
        /// Logs HDD and SSD role counts for one node, each SSD's container type and position, and
        /// the state of the first data aggregate, printing "null" for missing strings. Unassigned
        /// and unknown counts are written only when logUnassigned is true, which Run sets just for
        /// the last node, so they appear once.
        /// </summary>
        private void LogDiskLayoutInfo(ClusterContext system, string nodeName, bool logUnassigned = true)
        {
            // Nothing is logged for any node if GetDiskCounts returned null.
            if (system.DiskCounts == null)
            {
                return;
            }

            var clusterLayout = system.DiskCounts.GetCurrentLayout(nodeName);

            _log.InfoFormat("Node {0} hdds: root:{1}, spare:{2}, parity:{3}, data:{4}",
                        clusterLayout.NodeName, clusterLayout.RootCount, clusterLayout.HddSpareCount, clusterLayout.HddParityCount, clusterLayout.HddDataCount);
            // The SSD line always reports a root count of 0; only the HDD line takes RootCount
            // from the layout.
            _log.InfoFormat("Node {0} ssds: root:{1}, spare:{2}, parity:{3}, data:{4}",
                        clusterLayout.NodeName, 0, clusterLayout.SsdSpareCount, clusterLayout.SsdParityCount, clusterLayout.SsdDataCount);

            // Log information about the SSDs
            var ssds = system.DiskCounts.GetSsds();
            if (ssds != null && ssds.Any())
            {
                foreach (var ssd in ssds)
                {
                    _log.InfoFormat("Disk {0}, container type {1}, position {2}", ssd.Name,
                        (ssd.DiskRaidInfo.ContainerType) ?? "null",
                        (ssd.DiskRaidInfo.Position) ?? "null");
                }
            }

            var aggr = system.DiskCounts.GetDataAggregates().FirstOrDefault();
            // Skipped when there is no data aggregate or it has no RAID attributes.
            if (aggr != null && aggr.AggrRaidAttributes != null)
            {
                _log.InfoFormat("aggr {0}, state {1}",
                    aggr.Name,
                    (aggr.AggrRaidAttributes.State) ?? "null");
            }

            if (logUnassigned)
            {
                _log.InfoFormat("HDD unassigned: {0}, unknown: {1}",
                            clusterLayout.HddUnassignedCount, clusterLayout.HddUnknownCount);
                _log.InfoFormat("SSD unassigned: {0}, unknown: {1}",
                            clusterLayout.SsdUnassignedCount, clusterLayout.SsdUnknownCount);
            }
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };
        public void Cancel() {}
        public virtual TaskEstimate GetTaskEstimate(ClusterContext context) { return TaskEstimate.FromSeconds(5); }
    }
}
