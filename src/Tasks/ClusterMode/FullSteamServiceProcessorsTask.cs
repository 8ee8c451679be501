/*
 * Asks the service processor API about every cluster node and stores the answer on the context.
 * Run removes any returned entry whose key is not a current node name, then assigns the same
 * dictionary to ConfiguredServiceProcessorsByNode.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamNetworksPageView), typeof(FullSteamServiceProcessorsTask))]
    public class FullSteamServiceProcessorsTask : Task, ITask<ClusterContext>
    {
        public string Description { get { return "Query Service Processors"; } }

        public TaskResult Run(ClusterContext context)
        {
            // The dictionary is keyed by node name. The returned object itself is filtered and
            // stored; no copy is made.
            var dict = context.Service.ServiceProcessorApi.GetServiceProcessors(context.Nodes.Select(node => node.Name).ToList());

            //Cleaning up dict, first of all remove duplication and the nodes that don't belong to this cluster
            var invalidNames = dict.Keys.Distinct().Except(context.Nodes.Select(n => n.Name)).ToList();
            // ToList copies the invalid keys out first, so the dictionary is not changed while its
            // Keys are being enumerated. For example, keys n1, n2 and old against nodes n1 and n2
            // leave only the old key to remove.
            if (invalidNames.Any())
            {
                invalidNames.ForEach(t => dict.Remove(t));
            }

            context.ConfiguredServiceProcessorsByNode = dict;
            
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (param, param1) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(2);
        }
    }
}
