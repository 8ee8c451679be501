/*
 * Brings the storage virtual machine's CIFS server in line with the chosen settings. The
 * `CifsServer`, `CifsDomain`, `CifsUser` and `CifsPassword` fields on the context record what was
 * last applied successfully. `Run` skips when nothing is needed, removes a recorded server when
 * CIFS is unselected, and requires credentials. It skips when the settings match the record.
 * Otherwise it removes the old server, sets the root volume security, adds the domain as an NTP
 * server on each node, creates the server, and records the new values. `GetTaskEstimate` uses the
 * same `IsRequired` test, so an estimate of "not required" matches a `Run` that does nothing.
 */
using System;
using System.Reflection;
using GaldaLor.Ontapi.ErrnoException;
using log4net;
using DataONTAP.C.Types.Cifs;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterConfigureCifsTask))]
    public class ClusterConfigureCifsTask : Task, ITask<ClusterContext>
    {
        #region Public Properties

        public string Description
        {
            get { return ResourceStrings.ClusterConfigureCifsTask_Description(); }
        }
        #endregion

        #region Public Methods

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        /// <summary>
        /// Runs the filer planned task; sending a summary of interactions with the filer to the
        /// Results view when the operation has completed.
        /// 
        /// Failure here is not fatal and is recoverable as long as there is no other error. 
        /// If the same CIFS config is retried, then this task will skip through.
        ///
        /// </summary>
        /// <returns>TaskResult snapshot, with final task results.</returns>
        public TaskResult Run(ClusterContext context)
        {
            // `IsRequired` is false when there is no storage virtual machine, or when CIFS is
            // neither selected nor previously configured.
            if (!IsRequired(context))
            {
                return TaskResult.Success();
            }

            // Reaching here with CIFS unselected means a server is recorded, because `IsRequired`
            // passed, so the recorded server is torn down.
            if (!context.Config.EnableCifs)
            {
                // CIFS has been unselected but is already configured, so remove it
                _log.InfoFormat("Removing unselected CIFS configuration");
                ClearConfiguration(context);
                return TaskResult.Success();
            }

            string domain = context.Config.CifsDomain;
            string user = context.Config.CifsUser;
            string password = context.Config.CifsPassword;
            string server = context.VserverName;

            // Credentials are checked before anything is changed, so a failure here leaves any
            // existing CIFS server in place.
            if (domain.IsNullorWhitespace() || user.IsNullorWhitespace() || password.IsNullorWhitespace())
            {
                return TaskResult.Fail(ResourceStrings.ClusterConfigureCifsTask_CIFSRequiresCredentials());
            }

            // The context values are set only after `CreateCifsServer` succeeds and are nulled by
            // `ClearConfiguration`. A full match therefore means this exact configuration is
            // already applied, and a retry with the same settings does nothing.
            if (domain == context.CifsDomain && server == context.CifsServer
                && password == context.CifsPassword && user == context.CifsUser)
            {
                _log.InfoFormat("Skipping CIFS configuration because it hasn't changed");
                return TaskResult.Success();
            }

            // A recorded server with different settings is deleted first, using the recorded user
            // and password rather than the new ones.
            if (!context.CifsServer.IsNullorWhitespace())
            {
                _log.InfoFormat("Removing existing CIFS configuration before reconfiguring");
                ClearConfiguration(context);

                if (!context.Config.EnableCifs)
                {
                    // Unselected CIFS after it being there. Unconfigure. 
                    return TaskResult.Success();
                }
            }

            // The root security is set and NTP added before the server is created. Both steps
            // swallow their own errors, so only `CreateCifsServer` can fail the task.
            SetupVserverRootSecurity(context);
            
            // The CIFS domain name itself is registered as each node's NTP server.
            // `ClearConfiguration` later removes it by the recorded domain.
            CreateNtp(context, domain);

            _log.InfoFormat("Configuring CIFS server {0}.{1} with {2} user", server, domain, user);
            try
            {
                // The four context fields are written only after this call returns. On `EAPIERROR`
                // they stay as they were, null if a server was just cleared, so the next `Run`
                // tries the creation again. Other exception types are not caught here.
                context.PrimaryNode.Service.Cifs.CreateCifsServer(server, domain, user, password);
                context.CifsServer = server;
                context.CifsDomain = domain;
                context.CifsUser = user;
                context.CifsPassword = password;
            }
            catch (EAPIERROR)
            {
                _log.InfoFormat("CIFS config failed");
                return TaskResult.Fail(ResourceStrings.ClusterConfigureCifsTask_CIFSErrorMessage());
            }

            return TaskResult.Success();
        }

        /// <summary>
        /// Only a null `VserverName` is treated as missing, so an empty name passes this check.
        /// </summary>
        private bool IsRequired(ClusterContext context)
        {
            if (context.VserverName == null)
            {
                _log.InfoFormat("Skipping CIFS configuration because storage virtual machine not specified");
                return false;
            }

            if (!context.Config.EnableCifs && context.CifsServer.IsNullorWhitespace())
            {
                _log.InfoFormat("Skipping CIFS configuration because CIFS is not selected");
                return false;
            }

            return true;
        }

        /// <summary>
        /// When NFS is also enabled the root volume keeps its security style. Otherwise the root
        /// volume's qtree is set to ntfs. Any exception, including one from the root lookup, is
        /// logged as a warning and swallowed, so this step never fails the task.
        /// </summary>
        private void SetupVserverRootSecurity(ClusterContext system)
        {
            try
            {
                if (system.Config.EnableNfs)
                {
                    _log.InfoFormat("Nfs security is enabled, leaving storage virtual machine root security as \"unix\"");
                }
                else
                {
                    // Set storage virtual machine root security style to NTFS. This is a failsafe. If
                    // storage virtual machine root is equal to a volume that's in Unified security mode
                    // then we need it in ntfs mode.

                    _log.DebugFormat("Retrieving root volume for {0}", system.VserverName);
                    string rootVolume = system.PrimaryNode.Service.Vserver.GetVserverRoot(system.VserverName);
                    // A blank root name from the lookup means there is nothing to modify, so the
                    // method returns without touching security.
                    if (rootVolume.IsNullorWhitespace())
                    {
                        _log.Warn("Unable to determine storage virtual machine root, skipping security style");
                        return;
                    }

                    _log.InfoFormat("Setting volume {0} security to \"ntfs\"", rootVolume);
                    system.PrimaryNode.Service.Qtree.ModifyVolumeQtree(system.VserverName, rootVolume, "ntfs");
                }
            }
            catch (Exception e)
            {
                // Trap volumes that are RO and report it as a warning
                _log.Warn("Error setting storage virtual machine root security style ", e);
            }
        }

        /// <summary>
        /// If `DeleteCifsServer` throws, the exception leaves before the fields are nulled, so the
        /// record still names the old server. After a full clear, `IsRequired` and the change check
        /// both see nothing configured.
        /// </summary>
        private void ClearConfiguration(ClusterContext system)
        {
            // (note - cifsServer should be confirmed as existing before attempting to delete it)
            system.PrimaryNode.Service.Cifs.DeleteCifsServer(system.VserverName, system.CifsUser, system.CifsPassword);
            RemoveNtp(system, system.CifsDomain);
            system.CifsDomain = system.CifsUser = system.CifsPassword = system.CifsServer = null;
        }

        /// <summary>
        /// Each call goes through the primary node's service, with the target node named. A failure
        /// on one node is logged and skipped, so the remaining nodes are still processed.
        /// </summary>
        private void RemoveNtp(ClusterContext system, string ntpServer)
        {
            foreach (ClusterNodeContext node in system.Nodes)
            {
                _log.InfoFormat("Removing NTP server {0} from node {1}", ntpServer, node.Name);
                try
                {
                    system.PrimaryNode.Service.Time.DeleteNtpServer(node.Name, ntpServer);
                }
                catch(Exception e)
                {
                    _log.Warn("Exception deleting NTP server (may not be important):" + e.Message);
                }
            }
        }

        /// <summary>
        /// Mirrors `RemoveNtp`: one call per node through the primary node's service, with per-node
        /// failures logged and ignored.
        /// </summary>
        private void CreateNtp(ClusterContext system, string ntpServer)
        {
            foreach (ClusterNodeContext node in system.Nodes)
            {
                _log.InfoFormat("Adding NTP server {0} to node {1}", ntpServer, node.Name);
                try
                {
                    system.PrimaryNode.Service.Time.CreateNtpServer(node.Name, ntpServer);
                } catch(Exception e)
                {
                    _log.Warn("Exception adding NTP server (may not be important):" + e.Message);
                }
            }
        }

        public void Cancel()
        {
        }

        /// <summary>
        /// Costs 30 seconds only when `IsRequired` holds; otherwise it is marked not required.
        /// </summary>
        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            if (!IsRequired(context))
            {
                return TaskEstimate.NotRequiredEstimate();
            }

            return TaskEstimate.FromSeconds(30);
        }
        #endregion

        #region Private Members

        private readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
