using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.StorageDisk;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    /// <summary>
    /// Parameters for creating an aggregate.
    /// </summary>
    public class ClusterAggrParameters : IClusterAggrParameters
    {
        public const int DefaultSataRaidGroupSize = 14;
        public const int DefaultSasRaidGroupSize = 16;

        // maximum recommended RAID group size for a capacity pool 
        public const int MaxSataRaidGroupSize = 20;
        public const int MaxSasRaidGroupSize = 28;

        /// <summary>
        /// Constructs a ClusterAggrParameters
        /// </summary>
        /// <param name="hddDisks">The HDD disks to use</param>
        /// <param name="ssdDisks">(optional) SSDs to add to the aggregate</param>
        public ClusterAggrParameters(IList<StorageDiskInfo> hddDisks, IList<StorageDiskInfo> ssdDisks = null)
        {
            HddDisks = hddDisks;
            SsdDisks = ssdDisks ?? new List<StorageDiskInfo>();
            // With an empty HDD list HddType stays null, and the members that index HddDisks[0] or
            // read HddType would then fail.
            if (hddDisks.Count > 0)
            {
                HddType = hddDisks[0].DiskRaidInfo.EffectiveDiskType;
            }
        }

        /// <summary>
        /// The type of the raid to use for SSDs.
        /// </summary>
        public string SsdRaidType { get; set; }
        /// <summary>
        /// The name of the pool to use
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The effective disk type of the HDDs. 
        /// </summary>
        public string HddType { get; set; }

        /// <summary>
        /// The number of hdd disks to use
        /// </summary>
        public int HddDiskCount { get { return HddDisks.Count; } }
        /// <summary>
        /// The number of ssd disks to use
        /// </summary>
        public int SsdDiskCount { get { return SsdDisks == null ? 0 : SsdDisks.Count; } }

        /// <summary>
        /// The HDD disks
        /// </summary>
        public IList<StorageDiskInfo> HddDisks { get; private set; }
        /// <summary>
        /// The SSD disks
        /// </summary>
        public IList<StorageDiskInfo> SsdDisks { get; set; }

        /// <summary>
        /// The disk type of the disk to actually use for raid creation
        /// Typically <see cref="HddType"/>, but not if the disks are FSAS. 
        /// </summary>
        public string HddRaidDiskType { get { return HddDisks[0].DiskInventoryInfo.DiskType; } }
        /// <summary>
        /// The number of physical blocks (i.e. 4k blocks) that are on each disk in the pool.
        /// </summary>
        public long HddPhysicalBlockCount { get { return (long)HddDisks[0].DiskRaidInfo.PhysicalBlocks; } }
        public long RightSizeSectors { get { return HddDisks[0].DiskInventoryInfo.RightSizeSectors; } }
        /// <summary>
        /// True when the aggregate has SSDs and no HDDs.
        /// </summary>
        public bool IsAllFlashAggregate { get { return HddDiskCount == 0 && SsdDiskCount > 0; } }
        /// <summary>
        /// The right-sized capacity of each HDD in bytes, as the layout sizes aggregates by it.
        /// </summary>
        public long HddDiskSize { get { return RightSizeSectors * HddDisks[0].DiskInventoryInfo.BytesPerSector.GetValueOrDefault(); } }
        /// <summary>
        /// The capacity of each SSD in bytes, as the layout sizes the flash pool by it; 0 without SSDs.
        /// </summary>
        public long SsdDiskSize { get { return SsdDiskCount == 0 ? 0 : Decimal.ToInt64(SsdDisks[0].DiskInventoryInfo.Capacity.GetValueOrDefault()); } }
        /// <summary>
        /// The SSDs are added in one RAID group (see GetSsdParityDisks), so the group holds them all.
        /// </summary>
        public int SsdRaidGroupSize { get { return SsdDiskCount; } }
        /// <summary>
        /// Gets the amount of parity disks
        /// </summary>
        /// <returns></returns>
        public int GetMinParity()
        {
            // Two parity disks per RAID group; 30 SAS disks in 2 groups need 4 parity disks.
            return GetRaidGroupCount() * 2;
        }

        public int HddRaidGroupSize
        {
            get
            {
                var raidGroupCount = GetRaidGroupCount();

                // Disks are spread evenly by rounding up; 30 disks in 2 groups give a size of 15.
                var size = (int) Math.Ceiling(HddDiskCount/ (double) raidGroupCount);

                if (raidGroupCount > 1)
                {
                    return size;
                }

                // just one group, but there may not be enough disks on one pool, so 
                var defaultSize = DefaultRaidGroupSize(HddRaidDiskType);
                // A single group is never smaller than the default size, so 10 SATA disks still
                // get a group size of 14.
                return Math.Max(size, defaultSize);
            }
        }

        /// <summary>
        /// Gets the amount of data disks
        /// </summary>
        /// <returns></returns>
        public int GetHddDataDisks()
        {
            return HddDiskCount - GetMinParity();
        }

        public int GetSsdDataDisks()
        {
            if (!SsdDisks.Any())
            {
                return 0;
            }

            return SsdDiskCount - GetSsdParityDisks();
        }

        public int GetSsdParityDisks()
        {
            // RAID 4 for ssds for 2 disks, RAID DP otherwise
            if (SsdDisks.Any())
            {
                // Any SSD RAID type other than exactly "raid4" is counted as two parity disks.
                return SsdRaidType == "raid4" ? 1 : 2;
            }

            return 0;
        }

        /// <summary>
        /// Gets the number of raid groups that must be created
        /// </summary>
        /// <returns></returns>
        public int GetRaidGroupCount()
        {
            return GetRaidGroupCountInternal(HddDiskCount, HddType);
        }

        /// <summary>
        /// One SSD RAID group when the aggregate has SSDs, none otherwise.
        /// </summary>
        public int GetSsdRaidGroupCount()
        {
            return SsdDiskCount > 0 ? 1 : 0;
        }

        /// <summary>
        /// Gets whether or not the config must use minimal storage
        /// </summary>
        public bool IsMinimal { get { return HddDiskCount <= DefaultRaidGroupSize(HddType); } }

        private static int GetRaidGroupCountInternal(int diskCount, string diskType)
        {
            // required since root must fit in one RG
            var defaultRaidGroupSize = DefaultRaidGroupSize(diskType); 

            // first check if we can fit it in default raid group size
            var raidGroupCount = (int) Math.Ceiling((double) diskCount/ (double) defaultRaidGroupSize); // should end up 2 if count == default xor default-+1
            // Remainder of disks beyond full default-size groups; e.g. 30 SATA disks with default
            // 14 give 3 groups and remainder 2.
            var lastRaidGroup = diskCount % defaultRaidGroupSize; // for lastRaidGroup == 0, that's when we expect raidGroupCount == 2
            // if count == default xor default+1, we can either have one RG or we can adjust group size to two group sizes == count
            // but, if the lastRaidGroup total is too small, avoid splitting
            if (lastRaidGroup == 0 || lastRaidGroup >= defaultRaidGroupSize - 1 || raidGroupCount == 1)
            {
                return raidGroupCount;
            }

            // since there may be a lot of raid group, adjust the raid group size so it will be an average raid group size that fits the number of disks.
            var nextRaidGroupCount = raidGroupCount - 1;
            var nextRaidGroupSize = (int) Math.Ceiling((double) diskCount / (double) nextRaidGroupCount);
            // for some reason, 25-28 chunk size is not supported for capacity pools, so 20 is the biggest supported for capacity pools.
            if (nextRaidGroupSize <= MaxRaidGroupSize(diskType))
            {
                // Folding a small remainder into fewer, larger groups is allowed only up to the
                // type's maximum; 30 SATA disks in 2 groups of 15 fit under 20, so 2 is returned.
                return nextRaidGroupCount;
            }
            return raidGroupCount;
        }

        private static int MaxRaidGroupSize(string diskType)
        {
            // Only SAS and FCAL get the larger limits; every other type, including unknown ones,
            // uses the SATA values.
            if (diskType.ToUpperInvariant() == "SAS" || diskType.ToUpperInvariant() == "FCAL")
                return MaxSasRaidGroupSize;

            return MaxSataRaidGroupSize;
        }

        /// <summary>
        /// Gets the default raid group size
        /// </summary>
        /// <param name="diskType">The disk type</param>
        /// <returns></returns>
        public static int DefaultRaidGroupSize(string diskType)
        {
            if (diskType.ToUpperInvariant() == "SAS" || diskType.ToUpperInvariant() == "FCAL")
                return DefaultSasRaidGroupSize;
            return DefaultSataRaidGroupSize;
        }

        /// <summary>
        /// Gets the required number of parity disks for the number of disks.
        /// </summary>
        /// <param name="dataCount">The number of data disks.</param>
        /// <param name="diskType">the type of the disks.</param>
        /// <returns></returns>
        public static int GetRequiredParity(int dataCount, string diskType)
        {
            var defaultRaidGroupSize = DefaultRaidGroupSize(diskType);
            // Estimates one parity pair per default group of data disks, e.g. 24 SATA data disks
            // need ceil(24 / 12) = 2 groups.
            var minParity = (int)Math.Ceiling((double)dataCount / (defaultRaidGroupSize - 2));

            // Re-counts groups on the data plus estimated parity so the merge rule applies; 24
            // SATA data disks become 28 disks, 2 groups, 4 parity.
            return GetRaidGroupCountInternal(dataCount + minParity * 2, diskType) * 2;
        }
    }
}
