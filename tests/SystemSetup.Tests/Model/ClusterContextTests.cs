/*
 * Checks the node bookkeeping of ClusterContext: how added nodes become primary and secondary, how
 * mutual partner system IDs group nodes into availability units, lookups by system ID and name,
 * licence checks, the merging of validation results, and Clear. Nodes come from the Node helper
 * with only a ControllerInfo, so each case turns on name, system ID and partner system ID.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.LicenseV2;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Model
{
    /// <summary>
    /// How the cluster context orders its nodes into primary, secondary and HA pairs, as the
    /// tasks and pages read them.
    /// </summary>
    public class ClusterContextTests
    {
        /// <summary>
        /// Builds a clustered node from the three fields that ordering and pairing read; a null
        /// partner ID means no HA partner.
        /// </summary>
        private static ClusterNodeContext Node(string name, string systemId, string partnerSystemId)
        {
            return new ClusterNodeContext
            {
                Info = new ControllerInfo { Name = name, SystemID = systemId, PartnerSystemId = partnerSystemId, IsClusterMode = true }
            };
        }

        [Fact]
        public void ASingleNodeIsPrimaryAndItsOwnAvailabilityUnit()
        {
            var cluster = new ClusterContext();
            // With one node, FirstNode and PrimaryNode are the same object and the only unit has
            // no secondary.
            cluster.Add(Node("node1", "101", null));

            Assert.Equal("node1", cluster.PrimaryNode.Name);
            Assert.Same(cluster.PrimaryNode, cluster.FirstNode);
            Assert.Null(cluster.SecondaryNode);
            Assert.False(cluster.IsTwoNodeCluster);
            Assert.False(cluster.IsPairedCluster);

            var unit = Assert.Single(cluster.AvailabilityUnits);
            Assert.False(unit.IsTwoNodeCluster);
            Assert.Same(cluster.PrimaryNode, unit.PrimaryNode);
            Assert.Null(unit.SecondaryNode);
        }

        [Fact]
        public void HaPartnersFormOneUnitInNodeOrder()
        {
            var cluster = new ClusterContext();
            // Each names the other as partner, so the pair forms one unit with the first added as
            // primary.
            cluster.Add(Node("node1", "101", "102"));
            cluster.Add(Node("node2", "102", "101"));

            Assert.Equal("node1", cluster.PrimaryNode.Name);
            Assert.Equal("node2", cluster.SecondaryNode.Name);
            Assert.True(cluster.IsTwoNodeCluster);
            Assert.True(cluster.IsPairedCluster);
            Assert.Equal(2, cluster.NodesNumber);

            var unit = Assert.Single(cluster.AvailabilityUnits);
            Assert.True(unit.IsTwoNodeCluster);
            Assert.Equal("node1", unit.PrimaryNode.Name);
            Assert.Equal("node2", unit.SecondaryNode.Name);
        }

        [Fact]
        public void NodesThatAreNotPartnersAreSeparateUnits()
        {
            var cluster = new ClusterContext();
            // node1 points at an ID no node has, node2 has none, and node3 points at node1 while
            // node1 points elsewhere; without a partner link in both directions no pair forms,
            // giving three single units.
            cluster.Add(Node("node1", "101", "999"));
            cluster.Add(Node("node2", "102", null));
            cluster.Add(Node("node3", "103", "101"));

            Assert.False(cluster.IsTwoNodeCluster);
            Assert.False(cluster.IsPairedCluster);
            var units = cluster.AvailabilityUnits;
            Assert.Equal(3, units.Count);
            Assert.All(units, unit => Assert.False(unit.IsTwoNodeCluster));

            var twoSingles = new ClusterContext();
            twoSingles.Add(Node("a", "1", null));
            twoSingles.Add(Node("b", "2", null));
            // IsTwoNodeCluster counts nodes, while IsPairedCluster also needs them to be HA
            // partners.
            Assert.True(twoSingles.IsTwoNodeCluster);
            Assert.False(twoSingles.IsPairedCluster);
            Assert.Equal(2, twoSingles.AvailabilityUnits.Count);
        }

        [Fact]
        public void NodeNamesAreFoundBySystemIdForTheDiskOwners()
        {
            var cluster = new ClusterContext();
            cluster.Add(Node("node1", "101", "102"));
            cluster.Add(Node("node2", "102", "101"));

            Assert.Equal("node2", cluster.GetNodeNameBySystemId("102"));
            // An ID that no node carries yields null.
            Assert.Null(cluster.GetNodeNameBySystemId("555"));
            Assert.Same(cluster.SecondaryNode, cluster.GetNodeByName("node2"));
        }

        [Fact]
        public void ALicenceCountsOnlyWhenItsPackageHasAMethod()
        {
            var cluster = new ClusterContext();
            // With no statuses loaded, no licence is applied.
            Assert.False(cluster.IsLicenseApplied("cifs"));

            cluster.LicenseStatuses = new List<LicenseV2StatusInfo>
            {
                new LicenseV2StatusInfo { Package = "cifs", Method = "license" },
                new LicenseV2StatusInfo { Package = "nfs", Method = "none" }
            };
            // Package names match regardless of case; a method of none does not count, and a
            // package missing from the list is not applied.
            Assert.True(cluster.IsLicenseApplied("CIFS"));
            Assert.False(cluster.IsLicenseApplied("nfs"));
            Assert.False(cluster.IsLicenseApplied("iscsi"));
        }

        [Fact]
        public void ValidationFindingsOfClusterAndNodesAreConsolidated()
        {
            var cluster = new ClusterContext();
            var node = Node("node1", "101", null);
            cluster.Add(node);
            // Cluster findings come first in the merged list, followed by each node's.
            cluster.ValidationErrors = ValidationTaskResult.Fail("cluster problem");
            node.ValidationErrors = ValidationTaskResult.Fail("node problem");

            var result = cluster.ConsolidateValidationResult();

            Assert.Equal(new[] { "cluster problem", "node problem" }, result.Errors.ToArray());
        }

        [Fact]
        public void ClearForgetsNodesAndWhatWasDone()
        {
            var cluster = new ClusterContext();
            cluster.Add(Node("node1", "101", null));
            cluster.Config.ClusterName = "c1";
            cluster.VserverName = "vs1";
            cluster.CifsShareCreated = true;
            cluster.LastExecutedTaskId = 7;

            // Clear drops the nodes and resets the config, the vserver name, the CIFS flag and the
            // task counter.
            cluster.Clear();

            Assert.False(cluster.HasNodes);
            Assert.Null(cluster.PrimaryNode);
            Assert.Null(cluster.Config.ClusterName);
            Assert.Null(cluster.VserverName);
            Assert.False(cluster.CifsShareCreated);
            Assert.Equal(0, cluster.LastExecutedTaskId);
        }
    }
}
