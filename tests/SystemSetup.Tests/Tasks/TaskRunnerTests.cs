/*
 * Tests the runner's ordering, status and progress reporting, stop at the first failure and
 * completion task, plus failure and rerun paths of the cluster management network flow, against
 * simulated HA pairs. Most tests bring a pair through discovery and the management network
 * settings, then run a flow through MonoRunner with a ping swap, so a failed task must be
 * unwrapped before its type is checked. Every test uses its own address prefix because simulated
 * nodes are registered process-wide.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using GaldaLor.Ontapi.ErrnoException;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Tasks
{
    /// <summary>
    /// The runner's rules (order, status and progress, stop at the first failure, the completion
    /// task) and the failure paths of the cluster flows.
    /// </summary>
    [Collection("ClusterFlows")]
    public class TaskRunnerTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own workflow and
        /// its own freshly created flows.
        /// </summary>
        private readonly ClusterSetupWorkflow _workflow = new ClusterSetupWorkflow();

        /// <summary>
        /// Brings a pair to the point the management network flow starts from: discovered by the
        /// discovery flow, then the management network settings entered.
        /// </summary>
        private SimClusterPair DiscoveredPair(string prefix, params string[] licenses)
        {
            var pair = new SimClusterPair(prefix, licenses);
            // Asserting here keeps a discovery failure from showing up later as an unrelated
            // failure in the flow under test.
            Assert.True(MonoRunner.Run(_workflow.CreateDiscoveryFlow(), pair.Cluster).Successful);
            pair.EnterManagementNetwork();
            return pair;
        }

        [Fact]
        public void An_address_already_answering_ping_is_reported_and_stops_the_run_which_is_logged_on_the_nodes()
        {
            var pair = DiscoveredPair("127.6.10.");
            var lastBefore = pair.Cluster.LastExecutedTaskId;

            // Two addresses answer: .21 is the address planned for node 0, and .11 is the first
            // simulated node's current address.
            var result = MonoRunner.Run(_workflow.CreateManagementNetworkFlow(), pair.Cluster,
                SimClusterPair.PingHearing(pair.Address("21"), pair.Address("11")));

            Assert.False(result.Successful);
            Assert.IsType<ClusterPingWindowsClusterTask>(MonoRunner.Unwrap(result.FailedTask));
            // The node's own current address is on its interface, so only the new one is reported.
            var error = result.Result.Errors.Single();
            Assert.Contains(pair.Prefix + "21", error);
            Assert.DoesNotContain(pair.Prefix + "11", error);
            // Nothing after the failed task ran.
            Assert.Null(pair.State.Name);
            // The password stays empty, so the password task never ran.
            Assert.Equal("", pair.Sim1.Password);
            // The recorded id is unchanged because the ping task failed before any later task ran.
            Assert.Equal(lastBefore, pair.Cluster.LastExecutedTaskId);
            // The completion task wrote the failure to each node.
            foreach (var sim in new[] { pair.Sim1, pair.Sim2 })
            {
                // Each node has its own simulated cluster here, since no join happened, so both
                // are checked.
                Assert.Contains(sim.Cluster.EmsMessages, m => SimClusterPair.EventId(m) == (int)SystemSetupEmsEvents.ConfigurationError);
            }
        }

        [Fact]
        public void A_task_that_throws_stops_the_run_and_the_last_executed_task_is_recorded()
        {
            var pair = DiscoveredPair("127.6.11.");
            // Without the base licence the cluster create call throws ELICENSE.
            pair.Sim1.Licenses.Remove("base");

            // With no addresses given no ping answers, so the ping check passes and the run
            // reaches cluster creation.
            var result = MonoRunner.Run(_workflow.CreateManagementNetworkFlow(), pair.Cluster, SimClusterPair.PingHearing());

            Assert.False(result.Successful);
            Assert.IsType<ClusterCreateTask>(MonoRunner.Unwrap(result.FailedTask));
            Assert.IsType<ELICENSE>(result.Exception);
            // Ping, switchless, re-role and password ran (ids 1 to 4 here); the password was set.
            Assert.Equal(4, pair.Cluster.LastExecutedTaskId);
            Assert.Equal("Secret-123", pair.Sim1.Password);
            Assert.Null(pair.State.Name);
            // Separate cluster objects show that node 2 never joined.
            Assert.NotSame(pair.Sim1.Cluster, pair.Sim2.Cluster);
            Assert.Contains(pair.Sim1.Cluster.EmsMessages, m => SimClusterPair.EventId(m) == (int)SystemSetupEmsEvents.ConfigurationError);
        }

        [Fact]
        public void A_rerun_of_the_management_network_skips_what_is_done()
        {
            var pair = DiscoveredPair("127.6.12.");
            var flow = _workflow.CreateManagementNetworkFlow();
            Assert.True(MonoRunner.Run(flow, pair.Cluster, SimClusterPair.PingHearing()).Successful);
            // The interface count after the first run is the baseline the rerun must not grow.
            var interfaces = pair.State.Interfaces.Count;

            var rerun = MonoRunner.Run(_workflow.CreateManagementNetworkFlow(), pair.Cluster, SimClusterPair.PingHearing());

            Assert.True(rerun.Successful, string.Join("; ", rerun.Result.Errors) + rerun.Exception);
            Assert.Equal(2, pair.State.Nodes.Count);
            Assert.Equal(interfaces, pair.State.Interfaces.Count);
            Assert.Single(pair.State.Interfaces, i => i.InterfaceName == "cluster_mgmt");
        }

        [Fact]
        public void A_node_can_take_the_name_that_the_other_node_gives_up()
        {
            var pair = DiscoveredPair("127.6.15.");
            // Node 0 asks for the name node 1 still holds while node 1 moves to a new one, so the
            // rename only succeeds if the flow lets node 1 give up its name first.
            pair.Cluster.Nodes[0].Config.NodeName = "node-02";
            pair.Cluster.Nodes[1].Config.NodeName = "node-03";

            var result = MonoRunner.Run(_workflow.CreateManagementNetworkFlow(), pair.Cluster, SimClusterPair.PingHearing());

            Assert.True(result.Successful, string.Join("; ", result.Result.Errors) + result.Exception);
            Assert.Equal(new[] { "node-02", "node-03" }, pair.State.Nodes.Select(n => n.Name));
        }

        [Fact]
        public void The_runner_reports_each_task_and_its_progress_then_runs_the_completion_task()
        {
            var pair = new SimClusterPair("127.6.13.");
            var flow = _workflow.CreateDiscoveryFlow();
            var statuses = new List<string>();
            var progress = new List<double>();

            // No swap, so the discovery tasks run unchanged; the observer attaches handlers to the
            // runner copy before it runs.
            MonoRunner.Run(flow, pair.Cluster, null, runner =>
            {
                runner.StatusUpdated += (s, m) => statuses.Add(m);
                runner.ProgressUpdated += (s, percent, left) => progress.Add(percent);
            });

            // Seven flow tasks then the completion task; the interface task reports twice, once
            // per node presumably given the same description.
            Assert.Equal(new[]
            {
                ResourceStrings.ClusterCheckPartnerTask_Description(), ResourceStrings.ClusterSortControllersTask_Description(),
                ResourceStrings.ClusterConfigureInterfacesTask_Description(), ResourceStrings.ClusterConfigureInterfacesTask_Description(),
                "Validating cluster switches", "Configuring cluster switches", ResourceStrings.ClusterWriteEmsMessageTask_Description(),
                ResourceStrings.ClusterLogFailuresCompletionTask_Description()
            }, statuses);
            // One progress value per status, eight in all.
            Assert.Equal(8, progress.Count);
            Assert.Equal(0, progress.First());
            Assert.Equal(100, progress.Last());
            // Zip pairs each value with the next, so this checks that progress never goes down.
            Assert.True(progress.Zip(progress.Skip(1), (a, b) => a <= b).All(up => up));
        }
    }
}
