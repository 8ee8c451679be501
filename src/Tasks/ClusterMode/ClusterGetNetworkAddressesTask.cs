/*
 * Gathers the cluster's current network state into the context. Run first stores the list of
 * existing interfaces, then each node's service processor address, then rebuilds the in-use
 * address list from both. The order matters because UpdateInUseAddresses reads NetInterfaces and
 * ConfiguredServiceProcessorsByNode, which the two earlier steps write. Free-address counts per
 * subnet are only logged, not stored.
 */
using System.Linq;
using log4net;

using System;
using System.Net;
using System.Reflection;
using System.Collections.Generic;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamNetworksPageView), typeof(ClusterGetNetworkAddressesTask))]
    public class ClusterGetNetworkAddressesTask : Task, ITask<ClusterContext>
    {
        #region Private fields

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        public static readonly StringResource TaskDescription = (StringResource)"Retrieving configured interfaces";
        public string Description
        {
            get { return TaskDescription; }
        }

        #region Public Methods
        public TaskResult Run(ClusterContext context)
        {
            this.UpdateContextNetInterfaces(context);
            this.UpdateServiceProcessorAddresses(context);
            this.UpdateInUseAddresses(context);
            return TaskResult.Success();
        }

        internal void UpdateServiceProcessorAddresses(ClusterContext context)
        {
            List<string> nodeNames = context.Nodes.Select(node => node.Name).ToList();
            // Any returned key that is not a current node name is removed below, so the stored map
            // holds only entries for context.Nodes.
            Dictionary<string, IPAddress> dict = context.Service.ServiceProcessorApi.GetServiceProcessors(nodeNames);
            List<string> removableSp = dict.Keys.Distinct().Except(context.Nodes.Select(n => n.Name)).ToList();
            if (removableSp.Any())
                removableSp.ForEach(t => dict.Remove(t));
            context.ConfiguredServiceProcessorsByNode = dict;
        }

        internal void UpdateContextNetInterfaces(ClusterContext context)
        {
            context.NetInterfaces = context.Service.Net.GetInterfaces().ToList();
            _log.InfoFormat("List of existing interfaces:");
            _log.InfoFormat(ListToString(context.NetInterfaces));

        }

        internal void UpdateInUseAddresses(ClusterContext context)
        {
            // Clearing first makes a repeated run rebuild the list instead of appending duplicates
            // of earlier entries.
            context.Config.InUseAddresses.Clear();
            context.Config.InUseAddresses.AddRange(context.NetInterfaces.Select(iface => (string)iface.Address).Select(IPAddress.Parse));
            // Service processor addresses are added only when the map has been set; a null map
            // leaves only interface addresses in the list.
            if (context.ConfiguredServiceProcessorsByNode != null)
            {
                context.Config.InUseAddresses.AddRange(context.ConfiguredServiceProcessorsByNode.Values);
            }
            if (context.Config.Subnets != null)
                foreach (Subnet subnet in context.Config.Subnets)
                {
                    if (subnet.SubnetInfo != null)
                        try
                        {
                            // Example: ranges totalling 254 addresses with 4 existing interfaces
                            // inside them log 250 = 254 - 4; range sizes are summed as long.
                            List<IpRange> ranges = subnet.SubnetInfo.IpRanges.Select(range => new IpRange((string)range)).ToList();
                            long count = ranges.Sum(range => (long)range.Count);
                            // Each interface is counted once if its address falls in any of the
                            // subnet's ranges, even when ranges overlap.
                            int childrenOnOntap = context.NetInterfaces.Count(iface => ranges.Any(range => range.Contains(IPAddress.Parse((string)iface.Address))));

                            long availableCount = count - childrenOnOntap;
                            _log.InfoFormat("For subnet {0} there are {1} = {2} - {3} addresses still available",
                                            subnet.Name, availableCount, count, childrenOnOntap);

                        }
                        catch (Exception ex)
                        {
                            // A failure in one subnet is logged and the loop moves on to the next
                            // subnet, so Run still reports success.
                            _log.InfoFormat("Could not log addresses infor for subnet {0}:\n {1}", subnet.SubnetInfo.SubnetName, ex.Message);


                        }
                }
        }

        public static string ListToString(IEnumerable<NetInterfaceInfo> list)
        {
            return list.Select(iface => String.Format("{0}.{1} ({2})", iface.HomeNode, iface.InterfaceName, iface.Address))
                .StringJoin(Environment.NewLine);
        }
        #endregion

        #region ITask Members

        
        public event StatusUpdateHandler StatusUpdated = delegate { };
        #endregion
    

        #region ITask<ClusterContext> Members

        public void Cancel()
        {

        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }

        #endregion
    }
}
