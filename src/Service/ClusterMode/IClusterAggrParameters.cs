using System.Collections.Generic;
using log4net;
using DataONTAP.C.Types.StorageDisk;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
    /// <summary>
    /// Parameters for one aggregate to create, with separate HDD and SSD disk sets.
    /// </summary>
    public interface IClusterAggrParameters {
        string HddType { get; }
        int HddDiskCount { get; }
        int SsdDiskCount { get; }
        string SsdRaidType { get; set; }
        string Name { get; set; }
        /// <summary>
        /// Hard disk drives to be used in this aggregate.
        /// </summary>
        IList<StorageDiskInfo> HddDisks { get; }
        IList<StorageDiskInfo> SsdDisks { get; set; }
        /// <summary>
        /// Right-sized disk capacity in sectors.
        /// </summary>
        long RightSizeSectors { get; }
        /// <summary>
        /// Maximum number of HDDs in each RAID group.
        /// </summary>
        int HddRaidGroupSize { get; }
        /// <summary>
        /// True when this aggregate comes from a minimal layout.
        /// </summary>
        bool IsMinimal { get; }
        long HddPhysicalBlockCount { get; }
        string HddRaidDiskType { get; }
    }
}
