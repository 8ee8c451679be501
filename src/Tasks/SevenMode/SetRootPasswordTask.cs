/*
 * Sets the password of the user the connection is logged in as to the one entered for the
 * controller. It then switches the live connection's credentials and the stored controller
 * password to the new value. An ONTAPI errno error is shown with the controller's message. Any
 * other exception is shown with the controller name only, and the full exception goes to the log.
 */
using System;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Sets the root password entered on the network page; the wizard's own connection then uses it.
    /// </summary>
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(SetRootPasswordTask))]
    public class SetRootPasswordTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.SetRootPasswordTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            var password = node.Config.NewPassword;
            try
            {
                node.Service.Useradmin.SetPassword(node.Service.UserName, password);
                // The credentials are replaced only after the controller accepts the change, so a
                // failed SetPassword leaves the connection with the password that still works.
                node.Service.Credentials = new OntapiCredential(node.Service.UserName, password);
                // Info.Password is what later reconnects pass to Connect7MAsRoot, as the network
                // validation task does.
                node.Info.Password = password;
                _log.InfoFormat("Set the root password on controller {0}", node);
                return TaskResult.Success();
            }
            catch (NaErrnoException e)
            {
                _log.ErrorFormat("Unable to set the root password on controller {0}: {1}", node, e.Message);
                return TaskResult.Fail(ResourceStrings.SetRootPasswordTask_UnableToSetRootPassword(node.Name, e.Message));
            }
            catch (Exception e)
            {
                // Other exceptions are logged in full, and the user sees only the controller name.
                _log.ErrorFormat("Unable to set the root password on controller {0}: {1}", node, e);
                return TaskResult.Fail(ResourceStrings.SetRootPasswordTask_UnableToSetRootPasswordNoDetails(node.Name));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
