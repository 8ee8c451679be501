/*
 * Creates the cluster on the first node and polls its progress until it completes or is cancelled.
 * It then marks the context as created, switches the context's cluster service through
 * ClusterManagementNetworkingTask and records the cluster name on the first node.
 * WaitForCompletion is shared with ClusterJoinTask. Cancel only sets a flag read between polls, so
 * the create request itself is not interrupted.
 */
using System;
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Service.ClusterMode;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Creates the cluster on the first node and waits until the creation completes. Skipped when
    /// the cluster already exists.
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterCreateTask))]
    public class ClusterCreateTask : Task, ITask<ClusterContext>
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(5);

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Volatile, so a Cancel from another thread is seen by the polling loop without locking.
        /// </summary>
        private volatile bool _cancelled;

        public string Description
        {
            get { return ResourceStrings.ClusterCreateTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            if (context.IsClusterCreated)
            {
                _log.InfoFormat("Cluster {0} already exists", context.Config.ClusterName);
                return TaskResult.Success();
            }

            var node = context.FirstNode;
            _log.InfoFormat("Creating cluster {0} on node {1}", context.Config.ClusterName, node.Name);
            node.Service.Cluster.Create(context.Config.ClusterName, context.Config.ClusterBaseLicense);

            // On cancellation the context is left untouched, so IsClusterCreated stays false
            // although Create was already sent.
            if (!WaitForCompletion(node.Service.Cluster, message => StatusUpdated(this, message), () => _cancelled))
            {
                return TaskResult.Fail(ResourceStrings.ClusterCreateTask_Run_UserCancelled());
            }

            // Setting this first makes every task whose estimate depends on IsClusterCreated skip
            // from here on, this one included.
            context.IsClusterCreated = true;
            ClusterManagementNetworkingTask.SwitchClusterService(context, node);
            node.Info.ClusterName = context.Config.ClusterName;
            return TaskResult.Success();
        }

        /// <summary>
        /// Polls the create/join progress until it reports complete; false when cancelled first.
        /// </summary>
        internal static bool WaitForCompletion(IClusterApi cluster, Action<string> status, Func<bool> cancelled)
        {
            while (true)
            {
                // Only the first progress record is read. A missing record or an empty message
                // simply leads to another poll.
                var progress = cluster.ClusterCreateJoinProgressGet().Attributes.FirstOrDefault();
                if (progress != null && !string.IsNullOrEmpty(progress.CurrentStatusMessage))
                {
                    status(progress.CurrentStatusMessage);
                }
                // Completion is checked before cancellation, so a job that finishes in the same
                // poll as a cancel still returns true.
                if (progress != null && progress.IsComplete == true)
                {
                    return true;
                }
                if (cancelled())
                {
                    return false;
                }
                // There is no timeout. The loop ends only on completion, on cancellation, or when
                // a call throws; each round waits PollInterval, 5 seconds.
                Util.Instance.ThreadSleep(PollInterval);
            }
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
            _cancelled = true;
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // A fixed one-minute estimate while the cluster does not exist.
            return context.IsClusterCreated ? TaskEstimate.NotRequiredEstimate() : TaskEstimate.FromSeconds(60);
        }
    }
}
