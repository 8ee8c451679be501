/*
 * Runs the cluster flows of ClusterSetupWorkflow through MonoRunner against SimClusterPair, a
 * simulated two-node factory-fresh cluster under a per-test loopback prefix. The setup helpers
 * build on each other in wizard order: discovery, then management network, storage and data
 * network. Each helper runs everything before it, so a test needs only the last step it depends
 * on. Each test then reads the shared simulated state through pair.State and asserts on
 * interfaces, aggregates, vservers, logins and protocol objects. The flows that configure
 * addresses or protocols get SimClusterPair.PingHearing() as a third runner argument; the others
 * do not.
 */
using System.Linq;
using DataONTAP.C.Types.Autosupport;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Tasks
{
    /// <summary>
    /// The cluster flows of ClusterSetupWorkflow, run by their TaskRunner (see MonoRunner) against a
    /// simulated two-node factory-fresh cluster, each checked in the simulated state afterwards.
    /// </summary>
    [Collection("ClusterFlows")]
    public class ClusterFlowTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so the workflow is not shared.
        /// </summary>
        private readonly ClusterSetupWorkflow _workflow = new ClusterSetupWorkflow();

        private static void AssertSucceeded(DataONTAP.SystemSetup.Tasks.TaskRunnerCompletionArgs<ClusterContext> result)
        {
            // The failure message joins the task errors and any exception, so a failed flow shows
            // why.
            Assert.True(result.Successful, string.Join("; ", result.Result.Errors) + result.Exception);
        }

        private void Discover(SimClusterPair pair)
        {
            AssertSucceeded(MonoRunner.Run(_workflow.CreateDiscoveryFlow(), pair.Cluster));
        }

        private void SetUpManagementNetwork(SimClusterPair pair)
        {
            Discover(pair);
            pair.EnterManagementNetwork();
            AssertSucceeded(MonoRunner.Run(_workflow.CreateManagementNetworkFlow(), pair.Cluster, SimClusterPair.PingHearing()));
        }

        private void SetUpStorage(SimClusterPair pair)
        {
            SetUpManagementNetwork(pair);
            // Full provisioning is set here because the storage flow reads it from the cluster
            // config.
            pair.Cluster.Config.PoolOptions = ClusterConfig.StorageProvisioningOptions.Full;
            AssertSucceeded(MonoRunner.Run(_workflow.CreateStorageConfigurationFlow(), pair.Cluster));
        }

        private void SetUpDataNetwork(SimClusterPair pair)
        {
            SetUpStorage(pair);
            var config = pair.Cluster.Config;
            config.VserverName = "vs1";
            // Address("30") is the pair prefix plus "30", the address the data LIF is expected to
            // carry.
            config.VserverPrimaryAddress = pair.Address("30");
            config.VserverNetworkMask = System.Net.IPAddress.Parse("255.255.255.0");
            config.VserverGateway = pair.Address("1");
            config.VserverPassword = "Vs-Secret-1";
            AssertSucceeded(MonoRunner.Run(_workflow.CreateDataNetworkFlow(), pair.Cluster, SimClusterPair.PingHearing()));
        }

        [Fact]
        public void Discovery_gives_each_node_its_cluster_interfaces()
        {
            var pair = new SimClusterPair("127.6.1.");

            Discover(pair);

            foreach (var sim in new[] { pair.Sim1, pair.Sim2 })
            {
                // Discovery gives each node two cluster LIFs, homed on e0a and e0b and placed in
                // the vserver named after that node.
                var clusterLifs = sim.Cluster.Interfaces.Where(i => i.Role == "cluster" && i.HomeNode == sim.Name).ToList();
                Assert.Equal(new[] { "e0a", "e0b" }, clusterLifs.Select(i => i.HomePort).OrderBy(p => p));
                Assert.All(clusterLifs, i => Assert.Equal(sim.Name, i.Vserver));
            }
            // The model also records those two ports on each node.
            Assert.All(pair.Cluster.Nodes, n => Assert.Equal(2, n.ClusterPorts.Count));
        }

        [Fact]
        public void Management_network_creates_and_joins_the_cluster_with_names_interfaces_dns_and_ha()
        {
            var pair = new SimClusterPair("127.6.2.");

            SetUpManagementNetwork(pair);

            var state = pair.State;
            // After the join, both simulated nodes hold the very same cluster state object.
            Assert.Same(state, pair.Sim2.Cluster);
            Assert.Equal("cluster1", state.Name);
            Assert.Equal(new[] { "cluster1-01", "cluster1-02" }, state.Nodes.Select(n => n.Name));
            // The admin password reaches the joined node too.
            Assert.Equal("Secret-123", pair.Sim2.Password);
            Assert.Contains(state.Interfaces, i => i.InterfaceName == "cluster_mgmt" && i.Address == pair.Prefix + "20");
            Assert.Contains(state.Interfaces, i => i.Role == "node_mgmt" && i.HomeNode == "cluster1-01" && i.Vserver == "cluster1-01" && i.Address == pair.Prefix + "21");
            Assert.Contains(state.Interfaces, i => i.Role == "node_mgmt" && i.HomeNode == "cluster1-02" && i.Vserver == "cluster1-02" && i.Address == pair.Prefix + "22");
            // No interface named mgmt_auto remains after the flow.
            Assert.DoesNotContain(state.Interfaces, i => i.InterfaceName == "mgmt_auto");
            Assert.Contains(state.Dns, d => d.Domains.Contains("example.test") && d.NameServers.Contains(pair.Prefix + "53"));
            Assert.True(state.Nodes.All(n => n.HaEnabled));
            Assert.True(pair.Cluster.IsClusterCreated);
            // The wizard now addresses the cluster at .20 and node 1 at its node management
            // address .21.
            Assert.Equal(pair.Address("20"), pair.Cluster.Address);
            Assert.Equal(pair.Prefix + "20", pair.Cluster.Service.HostName);
            Assert.Equal(pair.Prefix + "21", pair.Cluster.Nodes[0].Service.HostName);
        }
    
        [Fact]
        public void Support_enables_autosupport_and_sends_the_test_message()
        {
            var pair = new SimClusterPair("127.6.3.");
            SetUpManagementNetwork(pair);
            pair.Cluster.Config.AutoSupportIsEnabled = true;

            AssertSucceeded(MonoRunner.Run(_workflow.CreateSupportConfigurationFlow(), pair.Cluster));

            var state = pair.State;
            // Two enabled AutoSupport configs, one for each node.
            Assert.Equal(2, state.AutosupportConfigs.Count(c => c.IsEnabled == true));
            Assert.Contains(state.AutosupportHistory, h => h.NodeName == "cluster1-01");
            Assert.Contains(state.EmsMessages, m => SimClusterPair.EventId(m) == (int)SystemSetupEmsEvents.AutoSupportConfigComplete);
        }

        [Fact]
        public void Support_reports_a_failed_test_message_although_an_earlier_one_was_delivered()
        {
            var pair = new SimClusterPair("127.6.7.");
            SetUpManagementNetwork(pair);
            // An earlier delivered message for cluster1-01 is already in the history. With
            // delivery now off, the new test message must be judged on its own attempt, not on
            // this entry.
            pair.State.AutosupportHistory.Add(new AutosupportHistoryInfo
            {
                NodeName = "cluster1-01", Destination = (AsupDestinations)"http", Trigger = "callhome.invoke",
                Status = "sent_successful", AttemptCount = 1, SeqNum = 1
            });
            pair.State.AutoSupportDelivers = false;
            pair.Cluster.Config.AutoSupportIsEnabled = true;

            AssertSucceeded(MonoRunner.Run(_workflow.CreateSupportConfigurationFlow(), pair.Cluster));
            // The test task is run once more directly, and its resulting state is what the
            // assertion checks.
            new ClusterTestAutoSupportTask().Run(pair.Cluster);

            Assert.Equal(AutoSupportTestState.Failed, pair.Cluster.AutoSupportTestState);
        }

        [Fact]
        public void Storage_assigns_the_disks_and_creates_the_data_aggregates()
        {
            var pair = new SimClusterPair("127.6.4.");
            // Six unowned disks on each node; the storage flow must give every disk an owner.
            pair.Sim1.AddDisks(6, owned: false);
            pair.Sim2.AddDisks(6, owned: false);

            SetUpStorage(pair);

            var state = pair.State;
            Assert.DoesNotContain(state.Disks, d => d.DiskOwnershipInfo.OwnerNodeName == null);
            // Each node gets an aggregate that is not its root aggregate.
            Assert.Contains(state.Aggregates, a => a.AggrRaidAttributes.HasLocalRoot != true && a.AggrOwnershipAttributes.OwnerName == "cluster1-01");
            Assert.Contains(state.Aggregates, a => a.AggrRaidAttributes.HasLocalRoot != true && a.AggrOwnershipAttributes.OwnerName == "cluster1-02");
        }

        [Fact]
        public void Data_network_creates_the_vserver_with_its_interface_and_administrator()
        {
            var pair = new SimClusterPair("127.6.5.");

            SetUpDataNetwork(pair);

            var state = pair.State;
            Assert.Contains(state.Vservers, v => v.VserverName == "vs1" && v.RootVolume == "vs1_root");
            Assert.Contains(state.Interfaces, i => i.Vserver == "vs1" && i.Role == "data" && i.Address == pair.Prefix + "30");
            Assert.Contains(state.Logins, l => l.Vserver == "vs1" && l.UserName == "vsadmin" && l.Password == "Vs-Secret-1" && !l.Locked);
            Assert.True(pair.Cluster.IsVserverCreated);
        }
    
        [Fact]
        public void Protocols_create_the_cifs_share_the_nfs_export_and_the_iscsi_volume_with_dedup()
        {
            var pair = new SimClusterPair("127.6.6.", "cifs", "nfs", "iscsi");
            SetUpDataNetwork(pair);
            var config = pair.Cluster.Config;
            config.EnableCifs = true;
            config.CifsDomain = "example.test";
            config.CifsPassword = "Ad-Secret-1";
            config.CifsShareName = "share1";
            config.EnableNfs = true;
            config.NfsExportName = "export1";
            config.EnableIscsi = true;
            config.IscsiVolumeName = "lun1";
            // Each node gets its own iSCSI address, .41 and .42; the check below looks for .41 in
            // vs1.
            pair.Cluster.Nodes[0].Config.IscsiAddresses.Add(pair.Address("41"));
            pair.Cluster.Nodes[1].Config.IscsiAddresses.Add(pair.Address("42"));

            AssertSucceeded(MonoRunner.Run(_workflow.CreateProtocolFlow(), pair.Cluster, SimClusterPair.PingHearing()));

            var state = pair.State;
            Assert.Contains(state.CifsServers, c => c.Vserver == "vs1");
            Assert.Contains(state.CifsShares, c => c.Vserver == "vs1" && c.ShareName == "share1" && c.Path == "/share1");
            Assert.Contains(state.Volumes, v => v.Vserver == "vs1" && v.Name == "export1" && v.JunctionPath == "/export1");
            Assert.Contains(state.ExportRules, r => r.Vserver == "vs1");
            Assert.Contains(state.Volumes, v => v.Vserver == "vs1" && v.Name == "lun1");
            Assert.True(state.IscsiServices["vs1"]);
            Assert.Contains(state.Interfaces, i => i.Vserver == "vs1" && i.Address == pair.Prefix + "41");
            // Three volumes — the share, the export and the LUN volume — carry the dedup policy
            // the task creates.
            Assert.Equal(3, state.SisVolumes.Count(v => v.Vserver == "vs1" && v.Policy == ClusterCreateDedupScheduleTask.PolicyName));
        }
    }
}
