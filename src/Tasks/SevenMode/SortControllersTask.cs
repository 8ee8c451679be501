using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using log4net;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    [Task.Id(typeof(ControllerDiscoveryWizardPage), typeof(SortControllersTask))]
    class SortControllersTask : Task, ITask<SevenModeSystem>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description { get { return ResourceStrings.SortControllersTask_Description();} }

        public TaskResult Run(SevenModeSystem context)
        {
            // Only two-node clusters are sorted; a single controller is left as it is.
            if (!GetTaskEstimate(context).Required)
            {
                return TaskResult.Success();
            }
            // Fills in missing chassis locations first; if that fails, the comparison below runs
            // on whatever values are present.
            GetChassisLocations(context);
            //Between these two values (alphabetically), a - placed in front of b - means we want to swap their values.
            //We don't care if they're equal to each other, however (in that case, leave the values where they lie).
            if (string.Compare(context.PrimaryNode.Info.ChassisLocation,
                context.SecondaryNode.Info.ChassisLocation, System.StringComparison.Ordinal) > 0)
            {
                //We move secondary to primary in the array (since we always want primary to be first)
                _log.InfoFormat("Changing order of nodes accordingly to chassis locations:");
                SwapNodes(context);
            }
            else if (string.Compare(context.PrimaryNode.Info.ChassisLocation,
                context.SecondaryNode.Info.ChassisLocation, System.StringComparison.Ordinal) == 0)
            {
                // Equal chassis locations, including both null, fall back to the system ID so the
                // order stays fixed; equal IDs keep the current order.
                if (string.Compare(context.PrimaryNode.Info.SystemID,
                    context.SecondaryNode.Info.SystemID, System.StringComparison.Ordinal) > 0)
                {
                    _log.InfoFormat("Changing order of nodes accordingly to system ids:");
                    SwapNodes(context);
                }
            }
            return TaskResult.Success();
        }

        private void SwapNodes(SevenModeSystem context)
        {
            // Swaps positions 0 and 1, which are taken here as the primary and secondary nodes.
            var oldSecondary = context.Nodes[0];
            context.Nodes[0] = context.Nodes[1];
            context.Nodes[1] = oldSecondary;
            _log.InfoFormat("Primary node: {0} chassis loc: {1} system id: {2}", context.PrimaryNode,
                context.PrimaryNode.Info.ChassisLocation ?? "null", context.PrimaryNode.Info.SystemID ?? "null");
            _log.InfoFormat("Secondary node: {0} chassis loc: {1} system id: {2}", context.SecondaryNode,
                context.SecondaryNode.Info.ChassisLocation ?? "null", context.SecondaryNode.Info.SystemID ?? "null");
        }

        private void GetChassisLocations(SevenModeSystem context)
        {
            try
            {
                foreach (var node in context.Nodes)
                {
                    if (node.Info.ChassisLocation.IsNullorWhitespace())
                    {
                        // Only blank locations are looked up, so values already set are kept.
                        node.Info.ChassisLocation = node.Service.System.GetSystemInfo().ControllerAddress;
                    }
                }
            }
            catch (NaException e)
            {
                //Swallowing the error since we don't want to fail the whole discovery page if it's not the end of the world
                _log.Warn("Error determining controller chassis location", e);
            }
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel(){}

        public TaskEstimate GetTaskEstimate(SevenModeSystem context) {
            if (!context.IsTwoNodeCluster)
            {
                return TaskEstimate.NotRequiredEstimate();
            }
            return TaskEstimate.FromSeconds(2);
        }
    }
}
