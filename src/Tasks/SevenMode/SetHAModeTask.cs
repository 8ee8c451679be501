/*
 * Sets the cf.mode option on each node to "ha" for a two-node cluster or "non_ha" otherwise. The
 * option is written only on release 8.2 or later within major version 8. On any other version the
 * task succeeds without touching the nodes.
 */
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof(SetHaModeTask))]
    public class SetHaModeTask : Task, ITask<SevenModeSystem>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.SetHaModeTask_Description(); }
        }

        public TaskResult Run(SevenModeSystem context)
        {
            var systemHaMode = context.IsTwoNodeCluster ? "ha" : "non_ha";

            // In 8.0.x, setting the value greater than once results in an error. 
            // This checks ontap version so the command is not run more than once.
            if (context.PrimaryNode.Info.Version.Major != 8 || context.PrimaryNode.Info.Version.Minor < 2)
            {
                // For example, 8.1 and 7.x return here, and so does 9.x, since the major version
                // must be exactly 8.
                return TaskResult.Success();
            }

            foreach (var node in context.Nodes)
            {
                _log.InfoFormat("Setting cf.mode to \"" + systemHaMode + "\" on node {0}", node.Name);

                // Every node gets the same value, chosen once from IsTwoNodeCluster.
                node.Service.Option.SetOption("cf.mode", systemHaMode);
            }
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }
        public TaskEstimate GetTaskEstimate(SevenModeSystem context)
        {
            return TaskEstimate.FromSeconds(0.1); 
        }
    }
}
