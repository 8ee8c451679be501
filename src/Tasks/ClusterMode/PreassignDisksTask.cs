using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterSupportConfigurationPageView),
        typeof(PreassignDisksTask))]
    public class PreassignDisksTask : Task, ITask<ClusterContext>
    {
        private static readonly StringResource _description = "Assigning disks to cluster nodes";
        private readonly ClusterAssignDisksTask _assignTask;
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Layout validation is skipped because only a single minimum assignment is made here;
        /// status messages are forwarded as coming from this task.
        /// </summary>
        public PreassignDisksTask(ClusterAssignDisksTask assignTask)
        {
            _assignTask = assignTask;
            _assignTask.IgnoreLayoutValidation = true;
            _assignTask.StatusUpdated += (sender, message) => StatusUpdated(this, message);
        }

        public string Description
        {
            get { return _description; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // Runs at most once per context, whatever the first outcome.
            if (context.DisksPreassigned)
            {
                return TaskResult.Success();
            }

            // Perform just a single spare disk assignment
            TaskResult result = _assignTask.RunWithOption(context, ClusterConfig.StorageProvisioningOptions.Minimum);
            if (!result.Successful)
            {
                _log.ErrorFormat("Error preassigning disks\r\n: {0}", result.Errors.StringJoin(",\r\n"));
            }

            // Whether the disk assignment is successful or not, let's prevent
            // a second attempt later arbitrarily.
            context.DisksPreassigned = true;

            // refresh our local copy of the disk info to include the preassigned disks as
            // owned, so that we don't see a state discrepency at creation time.
            _assignTask.RefreshDisks(context);

            // Just fail silently. No sense in failing the wizard at this point.
            // The assign task will be executed again, and this time
            // the disk assignment will happen in a familiar location.
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = delegate { };

        public void Cancel()
        {
            // unused
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // The estimate drops out once preassignment has been attempted, matching the early
            // return in Run.
            return context.DisksPreassigned ? TaskEstimate.NotRequiredEstimate() : _assignTask.GetEstimateForOption(context, ClusterConfig.StorageProvisioningOptions.Minimum);
        }
    }
}
