/*
 * Stores the service processor's preconfigured addresses in the cluster context, but only while
 * the service processor is not yet configured. Once it is configured, any stored list is emptied
 * instead. GetTaskEstimate follows the same flag: no time once configured, one second otherwise.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterSupportConfigurationPageView),
        typeof(ClusterServiceProcessorIPaddresses))]
    internal class ClusterServiceProcessorIPaddresses : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly StringResource TaskDescription = "Querying the preconfigured IP Addresses for the service processor";

        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // Run and GetTaskEstimate both test IsServiceProcessorConfigured, so the estimate
            // agrees with whether the query takes place.
            if (!context.IsServiceProcessorConfigured)
            {
                context.ServiceProcessorPreConfiguredIpAddresses = context.Service.ServiceProcessorApi.GetServiceProcessorIPAddresses();
            }
            else
            {
                //We were already enabled so we can skip this task.
                if (context.ServiceProcessorPreConfiguredIpAddresses.IsNotNullEmptyOrDefault())
                {
                    // The list is cleared in place, so the context keeps the same list object; a
                    // list that fails IsNotNullEmptyOrDefault is left untouched.
                    context.ServiceProcessorPreConfiguredIpAddresses.Clear();
                }
            }

            // Success is reported on both branches.
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = delegate { };

        public void Cancel()
        {
            // ignored
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            if (context.IsServiceProcessorConfigured)
                return TaskEstimate.NotRequiredEstimate();

            return TaskEstimate.FromSeconds(1);
        }
    }
}
