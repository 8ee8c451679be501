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
        /// <summary>
        /// True when the aggregate is made of SSDs only.
        /// </summary>
        bool IsAllFlashAggregate { get; }
        /// <summary>
        /// Capacity of each HDD, in bytes.
        /// </summary>
        long HddDiskSize { get; }
        /// <summary>
        /// Capacity of each SSD, in bytes.
        /// </summary>
        long SsdDiskSize { get; }
        /// <summary>
        /// Number of SSDs in each SSD RAID group.
        /// </summary>
        int SsdRaidGroupSize { get; }
        /// <summary>
        /// Number of HDD RAID groups.
        /// </summary>
        int GetRaidGroupCount();
        /// <summary>
        /// Number of SSD RAID groups.
        /// </summary>
        int GetSsdRaidGroupCount();
    }
}
