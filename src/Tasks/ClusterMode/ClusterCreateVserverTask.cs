/*
 * Makes sure the configured storage virtual machine exists and that context.VserverName names it.
 * It checks four cases in order: no name configured (nothing done), one made by an earlier run
 * (renamed if the configured name differs), one already on the cluster under the name (taken
 * over), otherwise created. IsVserverCreated and VserverName carry this state across reruns.
 * ClusterCreateDedupScheduleTask reads VserverName.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Creates the storage virtual machine, with its root volume on the data aggregate with the
    /// most free space. One created by an earlier run is renamed when the name changed, and one
    /// that already exists under the name is taken over.
    /// </summary>
    [Task.Id(typeof(ClusterDataNetworkConfigurationPageView), typeof(ClusterCreateVserverTask))]
    public class ClusterCreateVserverTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return "Creating storage virtual machine"; }
        }

        public TaskResult Run(ClusterContext context)
        {
            var name = context.Config.VserverName;
            if (string.IsNullOrWhiteSpace(name))
            {
                _log.InfoFormat("No storage virtual machine specified");
                return TaskResult.Success();
            }

            if (context.IsVserverCreated)
            {
                // Example: an earlier run created svm1 and the configuration now says svm2, so
                // svm1 is renamed and VserverName becomes svm2.
                if (context.VserverName != name)
                {
                    _log.InfoFormat("Renaming storage virtual machine {0} to {1}", context.VserverName, name);
                    context.Service.Vserver.RenameVserver(context.VserverName, name);
                    context.VserverName = name;
                }
                return TaskResult.Success();
            }

            // Taking over sets IsVserverCreated, so a later name change renames the existing
            // machine as well.
            if (context.Service.Vserver.GetVservers().Any(vserver => vserver.VserverName == name))
            {
                _log.InfoFormat("Storage virtual machine {0} already exists", name);
                context.VserverName = name;
                context.IsVserverCreated = true;
                return TaskResult.Success();
            }

            // Picks the data aggregate with the largest SizeAvailable. On a tie the first in the
            // returned order wins, because OrderByDescending keeps the order of equal items. No
            // data aggregates gives null and a failure.
            var aggregate = context.Service.Aggr.GetDataAggregates()
                .OrderByDescending(aggr => aggr.AggrSpaceAttributes.SizeAvailable)
                .FirstOrDefault();
            if (aggregate == null)
            {
                return TaskResult.Fail(ResourceStrings.ClusterCreateVserverTask_NoDataAggregateForVserver(name));
            }

            // Volume names may not hold hyphens, which storage virtual machine names may.
            var rootVolume = name.Replace("-", "_") + "_root";
            // Example: name sales-svm gives root volume sales_svm_root.
            _log.InfoFormat("Creating storage virtual machine {0} with root volume {1} on aggregate {2}", name, rootVolume, aggregate.AggregateName);
            context.Service.Vserver.CreateVserver(name, rootVolume, aggregate.AggregateName, "Created with System Setup");
            context.VserverName = name;
            context.IsVserverCreated = true;
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // Depends only on the configured name, so it reports 30 seconds even when the machine
            // already exists and Run returns at once.
            return string.IsNullOrWhiteSpace(context.Config.VserverName) ? TaskEstimate.NotRequiredEstimate() : TaskEstimate.FromSeconds(30);
        }
    }
}
