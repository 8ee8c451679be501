/*
 * Removes the SVM interface recorded by the create task so its networking can be set up again,
 * then clears the records of it. Run acts only when VserverLifName is set. It deletes the
 * interface only if that name appears in context.NetInterfaces, and treats its absence as an
 * outside deletion. In both cases VserverLifName and the subnet's VserverInterfaceInfo are
 * cleared. DeleteLif tolerates an object-not-found error.
 */
using System.Linq;
using System.Reflection;
using log4net;
using DataONTAP.Api.Cluster;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamSvmConfigurationPageView), typeof(FullSteamVserverNetworkingDeleteTask))]
    public class FullSteamVserverNetworkingDeleteTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly StringResource TaskDescription = "Remove all storage virtual machine interfaces";

        public string Description { get { return TaskDescription; } }

        public TaskResult Run(ClusterContext context)
        {
            if (!context.VserverLifName.IsNullorWhitespace())
            {
                // The list of existing interfaces comes from the context's NetInterfaces.
                var vserverLifExists = context.NetInterfaces.Any(iface => iface.InterfaceName == context.VserverLifName);
                if (vserverLifExists)
                {
                    DeleteLif(context, context.VserverName, context.VserverLifName);
                }
                else
                {
                    _log.DebugFormat("Vserver lif not found, assuming it was externally deleted: {0}", context.VserverLifName);
                }
                // Both records are cleared even when no delete happened, so a later run does not
                // look for this interface again.
                context.VserverLifName = null;
                context.Config.DefaultDataManagementNetwork.VserverInterfaceInfo = null;
            }
            return TaskResult.Success();
        }

        private void DeleteLif(ClusterContext context, string vServerName, string lifName)
        {
            _log.InfoFormat("Removing LIF {0}:{1} to allow reconfiguration", vServerName, lifName);
            try
            {
                // The delete is sent through the primary node's service.
                context.PrimaryNode.Service.Net.DeleteLif(vServerName, lifName);
            }
            catch (GaldaLor.Ontapi.ErrnoException.EOBJECTNOTFOUND e)
            {
                // Only the not-found error is caught and logged, so Run still succeeds; any other
                // exception passes out of Run.
                _log.Error("The LIF has already been deleted for reconfiguration", e);
            }
        }

        public event StatusUpdateHandler StatusUpdated;

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
