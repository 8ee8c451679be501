using System.Reflection;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Tasks;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Enables HA and failover on the filer if in HA mode
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterConfigureHaTask))]
    internal class ClusterConfigureHaTask : Task, ITask<ClusterContext>
    {
        #region Public properties
        public string Description { get { return ResourceStrings.ClusterConfigureHaTask_Description(); } }
        #endregion
        #region Public Methods

        public event StatusUpdateHandler StatusUpdated = (a,b) => { };

        /// <summary>
        /// Runs the filer planned task; sending a summary of interactions with the filer to the
        /// Results view when the operation has completed.
        ///
        /// Failure of this task is non-recoverable without intervention.
        ///
        /// </summary>
        /// <returns>TaskResult snapshot, with final task results.</returns>
        public TaskResult Run(ClusterContext context)
        {
            // Only paired clusters have a partner node to fail over to, so a cluster of a single
            // node skips this step and counts as success.
            if (!context.IsPairedCluster)
            {
                _log.Info("Skipping HA/failover configuration for cluster that includes a single node");
                return TaskResult.Success();
            }

            // One call on the cluster-level service configures HA and failover for the pair;
            // nothing here is done per node.
            context.Service.Cf.ConfigureHaAndFailover();
            return TaskResult.Success();
        }

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(3);
        }
        #endregion

        #region Private Members

        private readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
