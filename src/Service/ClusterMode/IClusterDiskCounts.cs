using System.Collections.Generic;
using log4net;
using DataONTAP.SystemSetup.Model;
using static DataONTAP.SystemSetup.Model.ClusterConfig;
using DataONTAP.C.Types.Aggr;
using DataONTAP.C.Types.StorageDisk;
using DataONTAP.C;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
    using StringArrayList = System.Collections.Generic.List<string>;
    using IntArrayList = System.Collections.Generic.List<int>;
    /// <summary>
    /// Computes disk layouts from disk counts; the two-node methods return one layout per node.
    /// </summary>
    public interface IClusterDiskCounts {
        /// <summary>
        /// Create the full storage layout to leave one root aggregate on node and one data aggregate for each parity and spare disks on node.
        /// </summary>
        IClusterDiskLayout CreateFullLayout(string activeNodeName);

        /// <summary>
        /// Create the minimum storage layout to leave one root aggregate on node and one small data aggregate 
        /// created by stealing data disks for each parity and spare disks on node.
        /// </summary>
        IClusterDiskLayout CreateMinimumLayout(string activeNodeName);

        /// <summary>
        /// Create a layout between active/passive nodes where active has all shared disks and passive has remaining nondata disks.
        /// </summary>
        IClusterDiskLayout[] CreateActivePassiveLayout(string activeNodeName, string passiveNodeName);

        /// <summary>
        /// Create the full storage layout for an active active configuration.
        /// This means there are two sets of disk layouts; one for each node.
        /// Each disk layout only has data disks assigned to the node which will contain data aggregates.
        /// </summary>
        /// <returns>Storage layout for a two-node cluster.  There are two layouts, one for each node</returns>
        IClusterDiskLayout[] CreateFullLayout(string primaryNodeName, string secondaryNodeName);

        /// <summary>
        /// Create the minimal storage layout for an active active configuration.
        /// This means there are two sets of disk layouts; one for each node.
        /// Each disk layout only has data disks assigned to the node which will contain data aggregates.
        /// </summary>
        /// <returns>Storage layout for a two-node cluster.  There are two layouts, one for each node</returns>
        IClusterDiskLayout[] CreateMinimumLayout(string primaryNodeName, string secondaryNodeName);

        /// <summary>
        /// Get the current storage layout.  This is how disks are currently allocated among aggregates.
        /// This is needed for updates to a cluster.
        /// Don't use this method for a new cluster.
        /// </summary>
        IClusterDiskLayout GetCurrentLayout(string primaryNodeName); 

        /// <summary>
        /// Picks a layout for the given pool option; secondaryNode is null for a single node.
        /// </summary>
        IList<IClusterDiskLayout> GetDiskLayouts(StorageProvisioningOptions poolOption, ClusterNodeContext primaryNode, ClusterNodeContext secondaryNode=null);
        /// <summary>
        /// True when there are too few disks for the full layout.
        /// </summary>
        bool IsLowEndDiskConfig { get; }
        /// <summary>
        /// Writes the disk counts to the log.
        /// </summary>
        void LogCounts();
    	/// <summary>
    	/// Existing aggregates, used when reading the current layout.
    	/// </summary>
    	IList<AggrAttributes> Aggregates { get; set; }
		IList<AggrAttributes> GetDataAggregates();
        IList<StorageDiskInfo> GetSsds();
        /// <summary>
        /// Number of SSDs; HddCount is the matching count of hard disks.
        /// </summary>
        int SsdCount { get; }
        int HddCount { get; }

        /// <summary>
        /// Get disks that can be assigned to an aggregate.
        /// </summary>
        IList<StorageDiskInfo> GetUnassignedDisks();
    }
}
