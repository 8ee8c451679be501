/*
 * Checks that the nodes' configured management addresses are not already answering on the network,
 * and fails the task if any are. Addresses already assigned to an interface on the primary node,
 * or on the secondary node when there are two, are logged and left out. The rest go to the ping
 * service, and any it reports as in use are listed in the failure message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    [Task.Id(typeof(NetworkConfigurationWizardPage), typeof (PingWindowsTask))]
    public class PingWindowsTask : Task, ITask<SevenModeSystem>
    {
        private readonly IPingService _pingService;
        private readonly ILog _log = LogManager.GetLogger(typeof (PingWindowsTask));

        /// <summary>
        /// A ping service can be injected; without one, a new PingService is created.
        /// </summary>
        public PingWindowsTask(IPingService pingService = null)
        {
            _pingService = pingService ?? new PingService();
        }

        public TaskResult Run(SevenModeSystem context)
        {
            // We don't want to ping our own network interfaces. Otherwise, this task is
            // bound to fail almost always at this point.
            var primaryNodeIfacesLookup = context.PrimaryNode.Service.Net.GetSimpleInterfaces()
                .Where(iface => !iface.IPv4Address.IsNullEmptyOrDefault()).ToLookup(iface => iface.IPv4Address);
            // With one node this lookup is empty, so the secondary checks never match. Interfaces
            // whose IPv4 address is null, empty or default are dropped from both lookups.
            var secondaryNodeIfacesLookup = context.Nodes.Count > 1
                ? context.SecondaryNode.Service.Net.GetSimpleInterfaces()
                .Where(iface => !iface.IPv4Address.IsNullEmptyOrDefault()).ToLookup(iface => iface.IPv4Address)
                : new List<SimpleInterface>().ToLookup(iface => iface.IPv4Address);

            // Used only for the log line below. The same filter is applied again, negated, for
            // addressesToPing, so the two lists split GetInterfacesToPing between them.
            var addressesAlreadyConfiguredOnThisNode =
                GetInterfacesToPing(context).Where(
                    addr => primaryNodeIfacesLookup.Contains(addr) || secondaryNodeIfacesLookup.Contains(addr)).ToArray();

            _log.InfoFormat("The following interfaces already configured on this node and are not going to be tested: {0}", string.Join(", ", addressesAlreadyConfiguredOnThisNode.Select(addr => addr.ToString())));

            var addressesToPing = GetInterfacesToPing(context)
                .Where(addr => !primaryNodeIfacesLookup.Contains(addr) && !secondaryNodeIfacesLookup.Contains(addr)).ToList();

            _log.InfoFormat("The following interfaces will be tested: {0}", string.Join(", ", addressesToPing.Select(addr => addr.ToString()).ToArray()));

            try
            {
                if (addressesToPing.Any())
                {
                    // Addresses returned by CheckAddresses count as in use. The next filter keeps
                    // them in the order of addressesToPing and turns them into strings for the
                    // message.
                    var newInUse = _pingService.CheckAddresses(addressesToPing).ToList();

                    var forNewInUse = addressesToPing.Where(addr => newInUse.Contains(addr)).Select(addr => addr.ToString()).ToArray();

                    if (forNewInUse.Any())
                    {
                        var message = ResourceStrings.PingWindowsTask_AddressesInUse(string.Join("\n ", forNewInUse));
                        _log.Error(message);
                        return TaskResult.Fail(message);
                    }
                    else
                    {
                        // No address answered, so the task goes on to succeed.
                        _log.InfoFormat("Could not ping any of the addresses.");
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any exception from the ping service fails the task with its message instead of
                // propagating.
                var message = ResourceStrings.PingWindowsTask_UnableToPing(e.Message);
                _log.Error(message);
                return TaskResult.Fail(message);
            }

            return TaskResult.Success();
        }

        /// <summary>
        /// One management address per node, in node order. Run calls this twice.
        /// </summary>
        public IPAddress[] GetInterfacesToPing(SevenModeSystem system)
        {
            return system.Nodes.Select(node => node.Config.MgmtAddress).ToArray();
        }

        public string Description { get { return ResourceStrings.PingWindowsTask_Description(); } }

        public void Cancel(){}

        public TaskEstimate GetTaskEstimate(SevenModeSystem context) { return TaskEstimate.FromSeconds(1); }
        public event StatusUpdateHandler StatusUpdated = (a, b) => { };
    }
}
