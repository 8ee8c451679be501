/*
 * Guards against IP conflicts by pinging, from the host running setup, the addresses a subclass
 * plans to assign, and failing if any of them answers. Before ping, Run collects the interfaces
 * already configured on the system and drops planned addresses that already belong to them. Before
 * cluster creation these come from each node's service; after it, from the cluster service.
 * Interfaces are keyed by their address text, so planned addresses are compared by their ToString
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    public abstract class ClusterPingWindowsTask : Task, ITask<ClusterContext>
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(ClusterPingWindowsTask));
        /// <summary>
        /// Set once in the constructor; injecting it lets callers supply their own IPingService.
        /// </summary>
        private readonly IPingService _pingService;

        public abstract AddressInfo[] GetInterfacesToPing(ClusterContext cluster);

        public class AddressInfo
        {
            public IPAddress Address;
            public string DisplayName;
            /// <summary>Appended once to the in-use message when this address answers.</summary>
            public string CorrectiveSummaryAction;
        }

        protected ClusterPingWindowsTask(IPingService pingService = null)
        {
            _pingService = pingService ?? new PingService();
        }

        public TaskResult Run(ClusterContext context)
        {
            // Keys are interface address strings; the values are not read afterwards.
            Dictionary<string, NetInterfaceInfo> configured = new Dictionary<string, NetInterfaceInfo>();

            // On a second run, some nodes might already have an interface with the designated IP - let's not ping them.
            // The ones without configured interface should ping.
            if (context.IsClusterCreated == false)
            {
                foreach (var node in context.Nodes)
                {
                    node.Service.Net.GetInterfaces()
                        .ToList()
                        .ForEach(iface => configured.Add(iface.Address, iface));
                }
            }
            else
            {
                configured = context.Service.Net.GetInterfaces().ToDictionary(iface => iface.Address, iface => iface);
            }

            // With nothing left to check, the ping call is skipped and Run succeeds.
            var interfacesToPing = GetInterfacesToPing(context)
                .Where(iface => !configured.ContainsKey(iface.Address.ToString()))
                .ToList();

            try
            {
                if (interfacesToPing.Any())
                {
                    var reachableAddresses = _pingService.CheckAddresses(interfacesToPing.Select(
                        a => IPAddress.Parse(a.Address.ToString())).ToList());

                    // Matching uses IPAddress equality, which compares address values, so the
                    // parsed copies sent to the ping service still match the originals. Each hit
                    // is named as "Display name (address)".
                    var inUseAddressNames = interfacesToPing
                        .Where(lif => reachableAddresses.Contains(lif.Address))
                        .Select(lif => string.Format("{0} ({1})", lif.DisplayName, lif.Address.ToString())).ToArray();

                    if (inUseAddressNames.Any())
                    {
                        // Names are joined with a newline plus a space. The distinct corrective
                        // actions of the answering addresses are appended once each; a null action
                        // adds nothing.
                        var message = ResourceStrings.ClusterPingWindowsTask_AddressesInUse(string.Join("\n ", inUseAddressNames)) +
                                      string.Concat(interfacesToPing.Where(lif => reachableAddresses.Contains(lif.Address)).Select(lif => lif.CorrectiveSummaryAction).Distinct());

                        _log.Error(message);
                        return TaskResult.Fail(message);
                    }
                }
            }
            catch (Exception e)
            {
                var message = ResourceStrings.ClusterPingWindowsTask_UnableToPing(e.Message);
                _log.Error(message);
                return TaskResult.Fail(message);
            }

            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }

        public abstract string Description { get; }
    }
}
