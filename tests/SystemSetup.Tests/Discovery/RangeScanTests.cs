/*
 * Registers simulated cluster nodes and 7-mode systems on 127.8.6.x addresses and runs the
 * discovery view model's range scan over them with the real ping service. It then checks which
 * systems are found and how they are flagged. Scan subscribes to the view model's events, starts a
 * single pass and blocks until DiscoveryComplete. Other tests select controllers from a scan's
 * results and check a password, stop a repeating scan, and read a node through the HTTP discovery
 * engine alone. These tests never clear the registry, so the systems they register stay filed
 * after they end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.UI;
using Stubs.Simulator;
using WinDHCP.Library;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Discovery
{
    /// <summary>
    /// "Search a range of IP addresses" on the discovery page: ping, SNMP and HTTP discovery of the
    /// simulated controllers on loopback addresses, as the page's view model runs it.
    /// </summary>
    [Collection("Discovery")]
    public class RangeScanTests
    {
        /// <summary>
        /// All these addresses have the same length, so sorting them as strings orders them
        /// numerically, which the scan test relies on.
        /// </summary>
        private const string NodeA = "127.8.6.11";
        private const string NodeB = "127.8.6.12";
        private const string ConfiguredNodeC = "127.8.6.13";
        private const string ConfiguredNodeD = "127.8.6.14";
        private const string SevenMode = "127.8.6.21";
        /// <summary>
        /// Both are registered but expected to be missing from scan results; PoweredOff answers
        /// nothing because its Online is false.
        /// </summary>
        private const string Unsupported = "127.8.6.25";
        private const string PoweredOff = "127.8.6.26";

        private static void RegisterSystems()
        {
            var nodeA = SimClusterNode.Create("node-a", "700000000011", "1873775011", NodeA);
            var nodeB = SimClusterNode.Create("node-b", "700000000012", "1873775012", NodeB);
            // node-a and node-b form a factory-fresh pair.
            SimClusterNode.Partner(nodeA, nodeB);
            SimRegistry.Register(nodeA);
            SimRegistry.Register(nodeB);
            var nodeC = SimClusterNode.Create("node-c", "700000000013", "1873775013", ConfiguredNodeC);
            var nodeD = SimClusterNode.Create("node-d", "700000000014", "1873775014", ConfiguredNodeD);
            SimClusterNode.Partner(nodeC, nodeD);
            // One chained assignment sets both to false, so this pair counts as configured.
            nodeC.FactoryFresh = nodeD.FactoryFresh = false;
            SimRegistry.Register(nodeC);
            SimRegistry.Register(nodeD);
            // A configured 7-mode system whose password CheckPassword is tested against later.
            SimRegistry.Register(new SimSevenModeSystem("filer1", SevenMode)
            {
                Model = "FAS2520", SerialNumber = "700000000021", SystemId = "1873775021", FactoryFresh = false, Password = "secret1"
            });
            SimRegistry.Register(new SimSevenModeSystem("big1", Unsupported)
            {
                Model = "FAS6280", SerialNumber = "700000000025", SystemId = "1873775025"
            });
            SimRegistry.Register(new SimSevenModeSystem("off1", PoweredOff)
            {
                SerialNumber = "700000000026", SystemId = "1873775026", Online = false
            });
        }

        private static List<ControllerInfo> Scan(ControllerDiscoveryViewModel viewModel, string first, string last)
        {
            var found = new List<ControllerInfo>();
            var done = new ManualResetEvent(false);
            // ControllerFound can fire from discovery threads, hence the lock on the list.
            viewModel.ControllerFound += controller => { lock (found) found.Add(controller); };
            // Completion arrives as an event, so the caller waits on it rather than polling.
            viewModel.DiscoveryComplete += (sender, args) => done.Set();
            viewModel.ScanIpRangeStart = IPAddress.Parse(first);
            viewModel.ScanIpRangeEnd = IPAddress.Parse(last);

            // false asks for a single pass; StoppingARepeatingScanEndsIt passes true for a scan
            // that repeats.
            viewModel.StartSnmpDiscovery(false);

            // The wait is bounded at 60 seconds, and once complete the view model must report
            // itself stopped.
            Assert.True(done.WaitOne(TimeSpan.FromSeconds(60)), "the scan did not complete");
            Assert.False(viewModel.IsDiscoveryRunning);
            return found;
        }

        private static ControllerDiscoveryViewModel CreateViewModel(SystemSetupWizardModel wizardModel, RecordingDiscoveryPage page)
        {
            // Uses a real PingService, unlike the DHCP tests' SilentNetwork.
            return new ControllerDiscoveryViewModel(wizardModel, page, new DhcpServer(),
                new ControllerDiscoveryService(MultipleDiscoveryEngine.HttpAndSnmpDiscoveryEngine(), new PingService()));
        }

        [Fact]
        public void ScanFindsTheSupportedControllersInTheRangeAndNothingElse()
        {
            RegisterSystems();
            var page = new RecordingDiscoveryPage();
            var viewModel = CreateViewModel(new SystemSetupWizardModel(), page);

            var found = Scan(viewModel, "127.8.6.9", "127.8.6.27");

            // Five of the seven systems are found: the FAS6280 system and the powered-off one are
            // left out.
            Assert.Equal(new[] { NodeA, NodeB, ConfiguredNodeC, ConfiguredNodeD, SevenMode },
                found.Select(c => c.Address.ToString()).OrderBy(a => a).ToArray());
            var nodeA = found.Single(c => c.Address.ToString() == NodeA);
            Assert.True(nodeA.IsClustered);
            Assert.True(nodeA.IsFactoryFresh);
            Assert.False(found.Single(c => c.Address.ToString() == ConfiguredNodeC).IsFactoryFresh);
            var sevenMode = found.Single(c => c.Address.ToString() == SevenMode);
            Assert.False(sevenMode.IsClustered);
            Assert.False(sevenMode.IsFactoryFresh);
            // The last status shown is the completion message.
            Assert.Equal("Discovery complete", page.Statuses.Last());
        }

        [Fact]
        public void ChoosingANodeSelectsTheClusterWithItsPartnerAndChoosingA7ModeSystemSelects7Mode()
        {
            RegisterSystems();
            var wizardModel = new SystemSetupWizardModel();
            var viewModel = CreateViewModel(wizardModel, new RecordingDiscoveryPage());
            // Scans .13 through .21, which takes in nodes C and D and the 7-mode system but not
            // nodes A and B.
            Scan(viewModel, ConfiguredNodeC, SevenMode);

            // The HA partner is found by the shared chassis or, where that could not be read, by name.
            viewModel.PrimaryControllerIp = IPAddress.Parse(ConfiguredNodeD);
            // Choosing node D brings in node C as its partner.
            viewModel.SelectControllers();

            Assert.True(viewModel.IsClusterSelected);
            Assert.Equal(new[] { ConfiguredNodeC, ConfiguredNodeD },
                wizardModel.ClusterNodes.Nodes.Select(n => n.Info.Address.ToString()).OrderBy(a => a).ToArray());
            Assert.Empty(wizardModel.SevenModeControllers.Nodes);
            Assert.True(viewModel.AreSelectedSystemsFactoryFresh());

            viewModel.PrimaryControllerIp = IPAddress.Parse(SevenMode);
            viewModel.SelectControllers();

            Assert.False(viewModel.IsClusterSelected);
            Assert.Equal(SevenMode, wizardModel.SevenModeControllers.Nodes.Single().Info.Address.ToString());
            // A configured system: Next asks for its password, which the controller checks.
            Assert.False(viewModel.AreSelectedSystemsFactoryFresh());
            // Checked against the Password "secret1" set when the system was registered.
            Assert.False(viewModel.CheckPassword("wrong"));
            Assert.True(viewModel.CheckPassword("secret1"));
        }

        [Fact]
        public void StoppingARepeatingScanEndsIt()
        {
            var service = new ControllerDiscoveryService(MultipleDiscoveryEngine.HttpAndSnmpDiscoveryEngine(), new PingService());
            var viewModel = new ControllerDiscoveryViewModel(new SystemSetupWizardModel(), new RecordingDiscoveryPage(), new DhcpServer(), service);
            // Nothing is registered at .41 or .42, so every pass finds nothing and the scan just
            // repeats.
            viewModel.ScanIpRangeStart = IPAddress.Parse("127.8.6.41");
            viewModel.ScanIpRangeEnd = IPAddress.Parse("127.8.6.42");

            viewModel.StartSnmpDiscovery(true);
            // Three seconds in, a repeating scan must still be running.
            Thread.Sleep(TimeSpan.FromSeconds(3));
            Assert.True(service.IsBatchDiscoveryRunning, "a repeating scan stopped by itself");
            viewModel.StopDiscovery();

            // The view model reports itself stopped at once, while the service's batch ends later.
            Assert.False(viewModel.IsDiscoveryRunning);
            // The scan notices the stop after its pause between passes.
            for (int i = 0; i < 300 && service.IsBatchDiscoveryRunning; i++)
            {
                Thread.Sleep(100);
            }
            Assert.False(service.IsBatchDiscoveryRunning, "the scan did not stop");
        }

        [Fact]
        public void HttpDiscoveryReadsAClusterNodeFromItsAdminPage()
        {
            const string address = "127.8.6.31";
            var node = SimClusterNode.Create("node-c", "700000000031", "1873775031", address);
            node.Model = "FAS2552";
            SimRegistry.Register(node);
            using (var web = new HttpSimServer())
            {
                // Serves the admin page for the node registered at this address.
                web.Start(address);

                // Uses the HTTP engine alone, with no ping or SNMP.
                var info = new HttpDiscoveryEngine().DiscoverController(IPAddress.Parse(address));

                Assert.Equal("FAS2552", info.Model);
                Assert.Equal("700000000031", info.SerialNumber);
                Assert.Equal("1873775031", info.SystemID);
                // "-" on the page means not set.
                Assert.Null(info.PartnerName);
                Assert.True(info.IsClustered);
                Assert.True(info.IsFactoryFresh);
                // A node that is in a cluster is not factory fresh.
                node.ClusterName = "cluster1";
                Assert.False(new HttpDiscoveryEngine().DiscoverController(IPAddress.Parse(address)).IsFactoryFresh);
                // No server listens on .32, so discovery there gives null.
                Assert.Null(new HttpDiscoveryEngine().DiscoverController(IPAddress.Parse("127.8.6.32")));
            }
        }
    }
}
