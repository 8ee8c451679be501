/*
 * Groups one or two node contexts with the cluster's disk counts. The first node in the list is
 * primary, and the second, if any, is secondary.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// An HA pair of cluster nodes, or a single node without a partner.
    /// </summary>
    public class AvailabilityUnit
    {
        public AvailabilityUnit(IList<ClusterNodeContext> nodes, IClusterDiskCounts diskCounts)
        {
            Nodes = nodes;
            DiskCounts = diskCounts;
        }

        public IList<ClusterNodeContext> Nodes { get; private set; }

        public IClusterDiskCounts DiskCounts { get; set; }

        public ClusterNodeContext PrimaryNode
        {
            get { return Nodes.FirstOrDefault(); }
        }

        public ClusterNodeContext SecondaryNode
        {
            // Null for a unit holding a single node.
            get { return Nodes.Skip(1).FirstOrDefault(); }
        }

        public bool IsTwoNodeCluster
        {
            // Counts only this unit's nodes: it is true for a unit holding a pair, whatever the
            // size of the whole cluster.
            get { return Nodes.Count == 2; }
        }
    }
}
