/*
 * Per-controller tasks that turn on the NFS, iSCSI and CIFS services chosen on the storage page.
 * Each skips a controller whose protocol is not selected, or whose context flag shows it was
 * already done. Each calls the start or enable only when the service is not already running, and
 * sets the flag on success. Controller API errors become a failed result naming the controller.
 * For CIFS, a workgroup or an Active Directory domain is set up before the service starts.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.UI;
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Enables NFS on each controller that selected it.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(ConfigureNfsTask))]
    public class ConfigureNfsTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.ConfigureNfsTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            // The done flag lives on the controller context and is set only after success, so a
            // failed attempt is tried again on a later run.
            if (!node.Config.EnableNfs || node.NfsBeenConfigured)
            {
                return TaskResult.Success();
            }
            try
            {
                if (!node.Service.Nfs.IsEnabled())
                {
                    node.Service.Nfs.Enable();
                }
                node.NfsBeenConfigured = true;
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                _log.ErrorFormat("Unable to configure NFS on controller {0}: {1}", node, e.Message);
                return TaskResult.Fail(ResourceStrings.ConfigureNfsTask_Run_UnableToCongure(node.Name, e.Message));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // The estimate ignores the done flag, so an already configured controller still counts
            // its second.
            return node.Config.EnableNfs ? TaskEstimate.FromSeconds(1) : TaskEstimate.NotRequiredEstimate();
        }
    }

    /// <summary>
    /// Starts iSCSI on each controller that selected it, using IsAvailable as the test for a
    /// running service.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(ConfigureIscsiTask))]
    public class ConfigureIscsiTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.ConfigureIscsiTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            if (!node.Config.EnableIscsi || node.IscsiBeenConfigured)
            {
                return TaskResult.Success();
            }
            try
            {
                if (!node.Service.Iscsi.IsAvailable())
                {
                    node.Service.Iscsi.Start();
                }
                // This is reached only when neither the check nor the start threw.
                node.IscsiBeenConfigured = true;
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                _log.ErrorFormat("Unable to configure iSCSI on controller {0}: {1}", node, e.Message);
                return TaskResult.Fail(ResourceStrings.ConfigureIscsiTask_UnableToConfigure(node.Name, e.Message));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            return node.Config.EnableIscsi ? TaskEstimate.FromSeconds(1) : TaskEstimate.NotRequiredEstimate();
        }
    }

    /// <summary>
    /// Joins the Active Directory domain entered on the storage page, or sets up a workgroup when
    /// no domain is given, and starts CIFS.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(ConfigureCifsTask))]
    public class ConfigureCifsTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        /// <summary>
        /// The workgroup name used whenever no domain is entered.
        /// </summary>
        public const string DefaultWorkgroup = "WORKGROUP";

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return ResourceStrings.ConfigureCifsTask_Description(); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            var config = node.Config;
            if (!config.EnableCifs || node.CifsBeenConfigured)
            {
                return TaskResult.Success();
            }
            try
            {
                var cifs = node.Service.Cifs;
                // A null or empty domain selects workgroup mode. That mode creates the local
                // password and group files before setting up the workgroup; any other value joins
                // the named domain with the entered user and password.
                if (string.IsNullOrEmpty(config.CifsDomain))
                {
                    cifs.CreatePasswordFile();
                    cifs.CreateGroupFile();
                    cifs.SetupWorkgroup(config.SystemName, DefaultWorkgroup);
                }
                else
                {
                    cifs.SetupActiveDirectory(config.SystemName, config.CifsDomain, config.CifsUser, config.CifsPassword);
                }
                // The status is compared as text with the STARTED name, so Start is called only
                // when the reported status differs from it.
                if (cifs.GetStatus() != CifsStatusString.STARTED.ToString())
                {
                    cifs.Start();
                }
                node.CifsBeenConfigured = true;
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                _log.ErrorFormat("Unable to configure CIFS on controller {0}: {1}", node, e.Message);
                return TaskResult.Fail(ResourceStrings.ConfigureCifsTask_UnableToConfigure(node.Name, e.Message));
            }
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // CIFS gets the largest estimate of the three protocols, 20 seconds per selected
            // controller.
            return node.Config.EnableCifs ? TaskEstimate.FromSeconds(20) : TaskEstimate.NotRequiredEstimate();
        }
    }
}
