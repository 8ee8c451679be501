// Stands in for the SNMP discovery engine of the storage vendor's PowerShell toolkit
// (DataONTAP.PowerShell.SDK.Cmdlets.Discovery). It asks the address the way an SNMP get would, here
// through the simulated controllers' registry (Stubs.Simulator.SimRegistry): a system that is there and
// online answers with what it is; anything else times out.
using System.Net;
using Stubs.Simulator;

namespace DataONTAP.PowerShell.SDK.Cmdlets.Discovery
{
    public enum DiscoveryStatus
    {
        NotRun,
        Success,
        Timeout
    }

    public class DiscoveryEngine
    {
        private readonly IPAddress _address;
        private readonly string _community;
        private readonly int _timeoutMs;
        private readonly bool _runAsync;

        /// <param name="address">The address to ask.</param>
        /// <param name="community">The SNMP community; null means "public".</param>
        /// <param name="timeoutMs">How long to wait for the answer.</param>
        /// <param name="runAsync">Whether the engine is meant to run on its own thread.</param>
        public DiscoveryEngine(IPAddress address, string community, int timeoutMs, bool runAsync)
        {
            _address = address;
            _community = community ?? "public";
            _timeoutMs = timeoutMs;
            _runAsync = runAsync;
            Status = DiscoveryStatus.NotRun;
        }

        /// <summary>The controller found by the last run, or null.</summary>
        public object Controller { get; private set; }

        public DiscoveryStatus Status { get; private set; }

        public DiscoveryStatus RunInCurrentThread()
        {
            Controller = null;
            var system = SimRegistry.Find(_address.ToString());
            if (system == null || !system.Online)
            {
                Status = DiscoveryStatus.Timeout;
                return Status;
            }

            Controller = new Controller
            {
                Address = _address,
                // A system that was never set up has no name configured yet.
                Name = system.FactoryFresh ? null : system.Name,
                Model = system.Model,
                SerialNumber = system.SerialNumber,
                SystemId = system.SystemId,
                Version = system.Version,
                PartnerName = system.PartnerName,
                PartnerSystemId = system.PartnerSystemId,
                ClusterName = system.ClusterName,
                IsClustered = system.IsClusterMode
            };
            Status = DiscoveryStatus.Success;
            return Status;
        }
    }
}
