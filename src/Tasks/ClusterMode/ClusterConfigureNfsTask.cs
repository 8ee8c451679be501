/*
 * Keeps the NFS service of the storage virtual machine matching the NFS selection.
 * `context.NfsServer` records the vserver name the service was last created for. When NFS is
 * unselected, a recorded service is destroyed. When the record matches the current vserver,
 * nothing is done. A record with another name is simply updated to the current name. With no
 * record, the service is created and recorded.
 */
using System.Reflection;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterConfigureNfsTask))]
    public class ClusterConfigureNfsTask : Task, ITask<ClusterContext>
    {
        public string Description
        {
            get { return ResourceStrings.ClusterConfigureNfsTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            string vserver = context.VserverName;
            // Only a null `VserverName` skips the task, so an empty name continues to the NFS
            // checks.
            if (context.VserverName == null)
            {
                _log.InfoFormat("Skipping NFS configuration because storage virtual machine not specified");
                return TaskResult.Success();
            }

            // The record is cleared in both branches, so after this the context shows no NFS
            // service whether or not one was destroyed.
            if (!context.Config.EnableNfs)
            {
                if (!context.NfsServer.IsNullorWhitespace())
                {
                    _log.InfoFormat("Removing existing NFS configuration because NFS is not selected");
                    context.PrimaryNode.Service.Nfs.DestroyNfsService(context.NfsServer);
                }
                else
                {
                    _log.InfoFormat("Skipping NFS configuration because NFS is not selected");
                }

                context.NfsServer = null;
                return TaskResult.Success();
            }

            // The same vserver is already recorded, so calling `CreateNfsService` again is avoided
            // on retries.
            if (context.NfsServer == vserver)
            {
                _log.InfoFormat("Skipping NFS configuration because it didn't change");
                return TaskResult.Success();
            }

            // A record naming a different vserver is only renamed in the context. No service call
            // is made. For example, record "svm1" with current "svm2" leaves `NfsServer` as
            // "svm2".
            if (!context.NfsServer.IsNullorWhitespace())
            {
                _log.InfoFormat("Existing NFS configuration already was renamed");
                context.NfsServer = vserver;
                return TaskResult.Success();
            }

            _log.InfoFormat("Configuring NFS server {0}", vserver);
            // The record is set only after `CreateNfsService` returns, so an exception leaves
            // `NfsServer` unset and the next run creates it again.
            context.PrimaryNode.Service.Nfs.CreateNfsService(context.VserverName);
            context.NfsServer = vserver;

            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        // Cancel unsupported
        public void Cancel()
        {
        }

        public DataONTAP.SystemSetup.Tasks.TaskEstimate GetTaskEstimate(DataONTAP.SystemSetup.Model.ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }

        #region Private Members

        private readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
