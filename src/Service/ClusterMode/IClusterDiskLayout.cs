using System.Collections.Generic;
using log4net;
using DataONTAP.C.Types.StorageDisk;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
    using StringArrayList = List<string>;
    /// <summary>
    /// Disk plan for one node: the disks to assign and the aggregates to create.
    /// </summary>
    public interface IClusterDiskLayout {
        string NodeName { get; }
        /// <summary>
        /// True when the plan must keep at least one spare disk.
        /// </summary>
        bool RequiresMinSpare { get; }

        IList<StorageDiskInfo> DisksToAssign { get; }
        IList<IClusterAggrParameters> AggregatesToCreate { get; }

        /// <summary>
        /// When false, ValidationError explains why the layout cannot be used.
        /// </summary>
        bool IsValid { get; }
        string ValidationError { get; }
        /// <summary>
        /// Text about the layout to show to the user.
        /// </summary>
        string Message { get; }

        /// <summary>
        /// Number of disks used by the root aggregate.
        /// </summary>
        int RootCount { get; }
        /// <summary>Count of this type</summary>
        int HddParityCount { get; }
        /// <summary>Count of this type</summary>
        int SsdParityCount { get; }
        /// <summary>Count of this type</summary>
        int HddDataCount { get; }
        /// <summary>Count of this type</summary>
        int SsdDataCount { get; }
        /// <summary>Count of this type</summary>
        int HddSpareCount { get; }
        /// <summary>Count of this type</summary>
        int SsdSpareCount { get; }
        /// <summary>Count of disks that aren't assigned to any node.  Should be zero after assigning disks at cluster init.</summary>
        int HddUnassignedCount { get; }
        /// <summary>Count of disks that aren't assigned to any node.  Should be zero after assigning disks at cluster init.</summary>
        int SsdUnassignedCount { get; }
        /// <summary>Count of disks that aren't already assigned to this node when managed by software.</summary>
        int HddUnknownCount { get; }
        /// <summary>Count of disks that aren't already assigned to this node when managed by software.</summary>
        int SsdUnknownCount { get; }
        /// <summary>True when any SSD count is above zero.</summary>
        bool HasSSds { get; }

        /// <summary>
        /// True for a minimal layout rather than a full one.
        /// </summary>
        bool IsMinimal { get; }
        /// <summary>
        /// Total HDDs placed in the aggregates to create.
        /// </summary>
        int AggrHddDiskCount();
        /// <summary>
        /// Total SSDs placed in the aggregates to create.
        /// </summary>
        int AggrSsdDiskCount();
    }

}
