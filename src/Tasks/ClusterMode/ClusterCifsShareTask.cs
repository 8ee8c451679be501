using System.Linq;
using System.Reflection;
using DataONTAP.C.Types.Cifs;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Creates and exports a CIFS volume
    /// </summary>
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterCifsShareTask))]
    public class ClusterCifsShareTask : Task, ITask<ClusterContext>
    {
        #region Public properties

        /// <summary>
        /// Gets the name of the current filer task. This string is ultimatley displayed in the Results
        /// view. This is more of a header than a tag.
        /// </summary>
        public string Description
        {
            get { return ResourceStrings.ClusterCifsShareTask_Description(); }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Runs the filer planned task; sending a summary of interactions with the filer to the
        /// Results view when the operation has completed.
        /// 
        /// Failure of this task is a non-transient error. Even if the filer service fails, attempting
        /// to re-run this task will fail because abort deletes the newly created cifs share.
        ///
        /// </summary>
        /// <returns>TaskResult snapshot, with final task results.</returns>
        public TaskResult Run(ClusterContext context)
        {
            // The share is only provisioned when a storage virtual machine name, the CIFS option
            // and a non-blank share name are all present; any of these missing counts as success,
            // not failure.
            string vserver = context.VserverName;

            if (vserver.IsNullorWhitespace())
            {
                _log.InfoFormat("No storage virtual machine specified, skipping CIFS share provisioning");
                return TaskResult.Success();
            }

            if (!context.Config.EnableCifs || string.IsNullOrWhiteSpace(context.Config.CifsShareName))
            {
                _log.InfoFormat("CIFS share provisioning not selected");
                return TaskResult.Success();
            }

            string shareName = context.Config.CifsShareName;
            long shareSize = context.Config.CifsShareSize;
            // The volume is mounted at a junction path built from the share name, so share "data"
            // is exported from "/data".
            string path = "/" + shareName;

            // The flag makes a rerun skip volume creation, so a retry after a failed export does
            // not try to create the same volume twice.
            if (!context.CifsShareCreated)
            {
                string aggregate = context.CifsAggregate;

                _log.InfoFormat("Creating new {0} byte volume {1} on aggr {2}", shareSize, shareName, aggregate);
                context.PrimaryNode.Service.Volume.CreateVolume(vserver, shareName, aggregate, shareSize, path, "ntfs",
                    "Created with System Setup");

                // mark they've been created in case rollback required
                context.CifsShareCreated = true;
            }

            // Shares are matched by name only and with exact case, so an existing share of the
            // same name is reused whatever path it points to.
            bool alreadyCifsExports = context.PrimaryNode.Service.Cifs.GetCifsShares().Any(cs => shareName == cs.ShareName);
            
            if (alreadyCifsExports)
            {
                _log.InfoFormat("CIFS share has already been exported");
            }
            else
            {
                _log.InfoFormat("Exporting path {0} as CIFS share {1}", path, shareName);
                context.PrimaryNode.Service.Cifs.CreateCifsShare(vserver, shareName, path);
            }

            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        // Cancel unsupported
        public void Cancel()
        {
        }

        /// <summary>
        /// The skip rules here must match those in Run, so a task that Run would skip is shown as
        /// not required.
        /// </summary>
        public DataONTAP.SystemSetup.Tasks.TaskEstimate GetTaskEstimate(DataONTAP.SystemSetup.Model.ClusterContext context)
        {
            if (context.VserverName.IsNullorWhitespace())
            {
                _log.InfoFormat("No storage virtual machine specified, skipping CIFS share provisioning");
                return TaskEstimate.NotRequiredEstimate();
            }

            if (!context.Config.EnableCifs || string.IsNullOrWhiteSpace(context.Config.CifsShareName))
            {
                _log.InfoFormat("CIFS share provisioning not selected");
                return TaskEstimate.NotRequiredEstimate();
            }

            return TaskEstimate.FromSeconds(5);
        }
        #endregion

        #region Private Members
        private readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
