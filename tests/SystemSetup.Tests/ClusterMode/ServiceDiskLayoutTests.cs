/*
 * Builds a two-node cluster from simulated controllers, asks the clustered controller for its disk
 * counts, and checks the full, minimum and active-passive layouts planned from them. The
 * constructor rebuilds the cluster through the registry for each test, and Dispose empties the
 * registry again, so every test starts from the same 24-disk nodes. Each layout's figures follow
 * from the 21 spares per node. For example, the full layout keeps 2 spares and builds one
 * aggregate of 21 - 2 = 19 disks, 2 of them parity.
 */
using System.Linq;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Service.SevenMode;
using Stubs.Simulator;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.ClusterMode
{
    /// <summary>
    /// The disk layouts ClusterDiskCounts plans for a two-node cluster of 24 SAS disks per node
    /// (3 in each root aggregate, 21 spares), read from simulated controllers.
    /// </summary>
    [Collection(ServiceFixture.Collection)]
    public class ServiceDiskLayoutTests : System.IDisposable
    {
        /// <summary>
        /// 100 × 2^40, the size cap passed to GetDiskCounts together with the node-name lookup.
        /// </summary>
        private const ulong MaximumAggregateSize = 100UL * 1024 * 1024 * 1024 * 1024;
        private readonly IClusterDiskCounts _counts;

        public ServiceDiskLayoutTests()
        {
            var node1 = SimClusterNode.Create("node-01", "700000000001", "1873775101", "127.4.1.11", 24);
            var node2 = SimClusterNode.Create("node-02", "700000000002", "1873775102", "127.4.1.12", 24);
            SimClusterNode.Partner(node1, node2);
            node1.Licenses.Add("base");
            // Registration makes the nodes answer on their addresses, so it has to come before the
            // controllers below, which reach the nodes by those addresses.
            SimRegistry.Register(node1);
            SimRegistry.Register(node2);
            // The empty password matches a factory-fresh simulated node, whose Password starts as
            // "".
            var controller = new ClusteredController("127.4.1.11", ClusteredController.ADMIN_USER, "", ManagementProtocol.HTTPS);
            controller.Cluster.Create("cluster1", "");
            // The second node joins through the first node's address, so the cluster must already
            // exist there.
            new ClusteredController("127.4.1.12", ClusteredController.ADMIN_USER, "", ManagementProtocol.HTTPS).Cluster.Join("127.4.1.11");
            _counts = controller.Disk.GetDiskCounts(new NodeNames(), MaximumAggregateSize);
        }

        public void Dispose()
        {
            // The registry is static and shared, so clearing it keeps one test's nodes out of the
            // next.
            SimRegistry.Clear();
        }

        [Fact]
        public void FullLayoutGivesEachNodeOneAggregateOfItsSparesLessTwo()
        {
            var layouts = _counts.CreateFullLayout("node-01", "node-02");

            // Names are read across both layouts in order, so node-01's aggregate comes first.
            Assert.Equal(new[] { "sas_data_1", "sas_data_2" }, layouts.SelectMany(l => l.AggregatesToCreate).Select(a => a.Name).ToArray());
            foreach (var layout in layouts)
            {
                Assert.True(layout.IsValid);
                var aggr = layout.AggregatesToCreate.Single();
                // 21 spares less the 2 kept back gives 19 disks in a single RAID group: 2 parity
                // and 17 data.
                Assert.Equal(19, aggr.HddDiskCount);
                Assert.Equal(19, aggr.HddRaidGroupSize);
                Assert.Equal(3, layout.RootCount);
                Assert.Equal(2, layout.HddParityCount);
                Assert.Equal(17, layout.HddDataCount);
                Assert.Equal(2, layout.HddSpareCount);
            }
        }

        [Fact]
        public void MinimumLayoutUsesOneDefaultRaidGroupPerNode()
        {
            var layouts = _counts.CreateMinimumLayout("node-01", "node-02");

            foreach (var layout in layouts)
            {
                var aggr = layout.AggregatesToCreate.Single();
                Assert.Equal(ClusterAggrParameters.DefaultSasRaidGroupSize, aggr.HddDiskCount);
                Assert.True(aggr.IsMinimal);
                Assert.Equal(2, layout.HddParityCount);
                Assert.Equal(14, layout.HddDataCount);
                // 21 spares less the 2 + 14 disks of one default-sized group leaves 5 spares.
                Assert.Equal(5, layout.HddSpareCount);
            }
        }

        [Fact]
        public void ActivePassiveMovesThePassiveSparesToTheActiveNode()
        {
            var layouts = _counts.CreateActivePassiveLayout("node-01", "node-02");
            var active = layouts[0];
            var passive = layouts[1];

            // The active node takes 20 of the passive node's 21 spares, and the passive node keeps
            // 1. That gives 21 + 20 = 41, less 2 spares, for a 39-disk aggregate in two groups of
            // at most 20. With 2 parity disks per group, that is 4 parity and 35 data.
            Assert.Equal(20, active.DisksToAssign.Count);
            var aggr = active.AggregatesToCreate.Single();
            Assert.Equal(39, aggr.HddDiskCount);
            Assert.Equal(2, ((ClusterAggrParameters)aggr).GetRaidGroupCount());
            Assert.Equal(20, aggr.HddRaidGroupSize);
            Assert.Equal(4, active.HddParityCount);
            Assert.Equal(35, active.HddDataCount);
            Assert.Equal(2, active.HddSpareCount);

            Assert.Empty(passive.AggregatesToCreate);
            Assert.Equal(3, passive.RootCount);
            Assert.Equal(1, passive.HddSpareCount);
        }

        private class NodeNames : INodeNameLookup
        {
            /// <summary>
            /// Looks the system id up among the registered systems; an unknown id gives null.
            /// </summary>
            public string GetNodeNameBySystemId(string systemId)
            {
                return SimRegistry.All.FirstOrDefault(s => s.SystemId == systemId)?.Name;
            }
        }
    }
}
