/*
 * Holds per-system disk counts by role and derives spare and RAID layout rules from them. The
 * instance properties decide how many spares can be used or reassigned. The static helpers size
 * RAID groups from a total disk count, using the SATA limit of 20 disks per group and two parity
 * disks per group.
 */
using System;

namespace DataONTAP.SystemSetup.Model
{
    public class DiskCounts
    {
        public int ParityDiskCount { get; set; }

        public int SpareDiskCount { get; set; }

        public int DataDiskCount { get; set; }

        public int TotalDiskCount { get; set; }

        public long SpareDiskSize { get; set; }

        public const int MaxSataRaidGroupSize = 20;
        public const int MaxSasRaidGroupSize = 28;

        /// <summary>
        /// One spare is always held back: 3 spares give 2 usable, and 0 gives 0, never a negative
        /// count.
        /// </summary>
        public int UsableSpares { get { return SpareDiskCount > 0 ? SpareDiskCount - 1 : 0; } }

        /// <summary>
        /// Returns every spare when no minimum is required; otherwise it keeps one back, as
        /// UsableSpares does.
        /// </summary>
        public int ReassignableSpares
        {
            get
            {
                if (!this.RequiresMinSpares)
                    return SpareDiskCount;

                return SpareDiskCount > 0 ? SpareDiskCount - 1 : SpareDiskCount;
            }
        }

        public bool RequiresMinSpares { get { return TotalDiskCount > 16 || IsRaid4 || !CanBePassive; } }

        public bool CanBePassive { get { return DataDiskCount <= 1; } }

        public bool CanBeActive { get { return DataDiskCount > 1 || UsableSpares > 1; } }

        public bool IsRaid4 { get { return ParityDiskCount <= 1; } }

        public static int GetMinParity(int totalDisks)
        {
            return GetRaidGroupCount(totalDisks) * 2;
        }

        public static int GetRaidGroupSize(int totalDisks)
        {
            return (int)Math.Ceiling(1.0 * totalDisks / GetRaidGroupCount(totalDisks));
        }

        public static int GetDataDisks(int totalDisks)
        {
            return totalDisks - GetMinParity(totalDisks);
        }

        /// <summary>
        /// Example: 45 disks give ceil(45/20) = 3 groups, so GetMinParity is 6, GetDataDisks is 39
        /// and GetRaidGroupSize is ceil(45/3) = 15.
        /// </summary>
        public static int GetRaidGroupCount(int totalDisks)
        {
            return (int)Math.Ceiling(totalDisks / (double)MaxSataRaidGroupSize);
        }
    }
}
