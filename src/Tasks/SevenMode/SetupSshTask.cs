/*
 * Resets SSH access on each controller as a per-node task. SSH is disabled, set up again with
 * SetSsh, then enabled. Any failure becomes a failed TaskResult with a user-facing message instead
 * of an exception.
 */
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;
using GaldaLor.Ontapi;
using System;
using System.Reflection;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(SetupSshTask))]
    public class SetupSshTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override TaskResult Run(ControllerContext context)
        {
            try
            {
                // If SetSsh throws after this step succeeds, SSH stays disabled on that
                // controller, because the exception skips the final enable.
                _log.InfoFormat("Disabling SSH access to the controller... {0}", context);
                context.Service.SecureAdmin.EnableSsh(false);

                _log.InfoFormat("Setting up SSH access to the controller... {0}", context);
                context.Service.SecureAdmin.SetSsh();

                _log.InfoFormat("Enabling SSH access to the controller... {0}", context);
                context.Service.SecureAdmin.EnableSsh(true);

                return TaskResult.Success();
            }
            catch (NaErrnoException e)
            {
                // ONTAP errno errors carry a message that is shown to the user. This handler must
                // stay before the general one, which would otherwise make it unreachable.
                _log.ErrorFormat("Unable to setup SSH access on controller {0}: {1}", context, e.Message);
                return TaskResult.Fail(ResourceStrings.SetupSshTask_UnableToSetupSSH(context.Name, e.Message));
            }
            catch (Exception e)
            {
                // Other exceptions log the whole exception but give the user a message without
                // details.
                _log.ErrorFormat("Unable to setup SSH access on controller {0}: {1}", context, e);
                return TaskResult.Fail(ResourceStrings.SetupSshTask_UnableToSetupSSHNoDetails(context.Name));
            }
        }

        public override String Description { get { return ResourceStrings.SetupSshTask_Description(); } }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(2.5);
        }
    }
}
