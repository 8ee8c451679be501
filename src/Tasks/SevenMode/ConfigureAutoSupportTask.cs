/*
 * Applies the AutoSupport choice to every node of a 7-Mode system and records it on the system.
 * Every node follows the primary node's setting, not its own config. When the setting is enabled,
 * the option is written off and then on, so each node passes through a disable before the enable
 * even if AutoSupport was already on. The test state is then set to Tested.
 */
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using System.Reflection;
using System.Threading.Tasks;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Configures AutoSupport on all ONTAP systems.  Disables or enables AutoSupport based on 
    /// what the user selects in the UI.  Also updates the context to indicate whether AutoSupport
    /// is enabled.
    /// </summary>
    [Task.Id(typeof(ClusterSupportConfigurationPageView), typeof(ConfigureAutoSupportTask))]
    public class ConfigureAutoSupportTask : Task, ITask<SevenModeSystem>

    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TaskResult Run(SevenModeSystem context)
        {
            foreach (ControllerContext node in context.Nodes)
            {
                if (context.PrimaryNode.Config.AutoSupportIsEnabled)
                {
                    _log.InfoFormat("Enable autosupport on {0}", node);
                    node.Service.Option.SetOption("autosupport.enable", "off");
                    node.Service.Option.SetOption("autosupport.enable", "on");
                }
                else
                {
                    _log.InfoFormat("Disable autosupport on {0}", node);
                    node.Service.Option.SetOption("autosupport.enable", "off");
                }
            }
            // Set only after the option calls for every node return; a throwing call leaves the
            // previous values in place.
            context.AutoSupportIsEnabled = context.PrimaryNode.Config.AutoSupportIsEnabled;
            context.AutoSupportTestState = Service.ClusterMode.AutoSupportTestState.Tested;
            return TaskResult.Success();
        }
        #region Events

        public event StatusUpdateHandler StatusUpdated = delegate { };
        #endregion
        public void Cancel()
        {
        }

        public string Description
        {
            get { return ResourceStrings.ConfiguringAutoSupport(); }
        }

        public TaskEstimate GetTaskEstimate(SevenModeSystem context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
