/*
 * Runs per controller through NodeTask, so controllers are handled in order and the first failure
 * stops the rest. For each controller that needs the feature and lacks it, a code is requested
 * from the licence provider using the controller's model and version. That code is then added
 * through the controller's licence service. A missing code or a NaException from adding it fails
 * the task, while other exceptions are not caught.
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
    /// Makes sure a controller is licensed for a feature it is to use: a licensed feature needs
    /// nothing, otherwise the code from the licence provider is added.
    /// </summary>
    [Task.Id(typeof(StorageConfigurationWizardPage), typeof(ApplyLicenseTask))]
    public class ApplyLicenseTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly ILicenseProvider _licenseProvider;
        private readonly Feature _feature;

        public ApplyLicenseTask(ILicenseProvider licenseProvider, Feature feature)
        {
            _licenseProvider = licenseProvider;
            _feature = feature;
        }

        public override string Description
        {
            get { return ResourceStrings.ApplyLicenseTask_ApplyLicense(_feature.GetName()); }
        }

        public override TaskResult Run(ControllerContext node)
        {
            // Checked before any call to the controller, so a protocol that is not being set up
            // never touches the licence service.
            if (!IsRequested(node))
            {
                return TaskResult.Success();
            }
            if (node.Service.License.IsLicensed(_feature))
            {
                _log.InfoFormat("Controller {0} is already licensed for {1}", node, _feature.GetName());
                return TaskResult.Success();
            }

            var code = _licenseProvider.GetLicenseFor(_feature, node.Info.Model, node.Info.Version);
            // Null and empty codes are treated alike. This failure names the controller, whereas a
            // failure in AddLicense below names the NaException's message instead.
            if (string.IsNullOrEmpty(code))
            {
                _log.ErrorFormat("No {0} licence code for controller {1}", _feature.GetName(), node);
                return TaskResult.Fail(ResourceStrings.ApplyLicenseTask_UnableToLicense(_feature.GetName(), node.Name));
            }
            try
            {
                node.Service.License.AddLicense(code);
                return TaskResult.Success();
            }
            catch (NaException e)
            {
                _log.ErrorFormat("Unable to add the {0} licence on controller {1}: {2}", _feature.GetName(), node, e.Message);
                return TaskResult.Fail(ResourceStrings.ApplyLicenseTask_UnableToLicense(_feature.GetName(), e.Message));
            }
        }

        /// <summary>
        /// A protocol licence is needed only when the protocol is to be set up.
        /// </summary>
        private bool IsRequested(ControllerContext node)
        {
            switch (_feature)
            {
                case Feature.CIFS:
                    return node.Config.EnableCifs;
                case Feature.NFS:
                    return node.Config.EnableNfs;
                case Feature.ISCSI:
                    return node.Config.EnableIscsi;
            }
            // Any feature other than these three is always requested.
            return true;
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // NodeTask sums these over controllers, so two controllers with the protocol enabled
            // add one second each.
            return IsRequested(node) ? TaskEstimate.FromSeconds(1) : TaskEstimate.NotRequiredEstimate();
        }
    }
}
