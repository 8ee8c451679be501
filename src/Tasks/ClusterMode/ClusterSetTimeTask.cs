/*
 * Sets the clock once for the whole cluster through the context's shared service, not node by
 * node, taking the time from Util.Instance.Now.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Sets the cluster clock to this computer's time (in UTC).
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterSetTimeTask))]
    public class ClusterSetTimeTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterSetTimeTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            // ToUniversalTime leaves a UTC value as it is and treats an unspecified kind as local
            // time, so the kind of the source value decides the shift.
            var now = Util.Instance.Now().ToUniversalTime();
            _log.InfoFormat("Setting cluster time to {0:u}", now);
            context.Service.Time.SetTime(now);
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // A fixed one-second estimate, whatever the number of nodes.
            return TaskEstimate.FromSeconds(1);
        }
    }
}
