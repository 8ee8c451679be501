/*
 * Brings the iSCSI service of the configured storage virtual machine in line with the EnableIscsi
 * setting. It creates or removes the service through the primary node and records the result in
 * context.IscsiEnabled. Run does nothing when no vserver name is set, and once the flag matches
 * the setting, further runs make no calls.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterConfigureIscsiTask))]
    public class ClusterConfigureIscsiTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description { get { return ResourceStrings.ClusterConfigureIscsiTask_Description(); } }

        public TaskResult Run(ClusterContext context)
        {
            var vserverName = context.Config.VserverName;

            // Without a vserver there is nothing to attach a service to, so the task succeeds
            // without any call.
            if (vserverName.IsNullorWhitespace())
            {
                return TaskResult.Success();
            }

            if (!context.IscsiEnabled && context.Config.EnableIscsi)
            {
                _log.InfoFormat("Creating iSCSI service for storage virtual machine {0}", vserverName);
                context.PrimaryNode.Service.Iscsi.CreateService(vserverName);
                context.IscsiEnabled = true;
            }
            else if (context.IscsiEnabled && !context.Config.EnableIscsi)
            {
                // The service is stopped before it is destroyed. The flag is cleared only after
                // both calls return, so an exception from either leaves it true.
                _log.InfoFormat("Stopping iSCSI service for storage virtual machine {0}", vserverName);
                context.PrimaryNode.Service.Iscsi.StopService(vserverName);

                _log.InfoFormat("Removing iSCSI service for storage virtual machine {0}", vserverName);
                context.PrimaryNode.Service.Iscsi.DestroyService(vserverName);
                context.IscsiEnabled = false;
            }

            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel() {}

        public TaskEstimate GetTaskEstimate(ClusterContext context) { return TaskEstimate.FromSeconds(2); }
    }
}
