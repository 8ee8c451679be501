/*
 * Checks the RAID arithmetic of DiskCounts: group count, parity, data disks and group size for a
 * disk total, which spares can be reassigned or used, and whether a node can be active or passive.
 */
using DataONTAP.SystemSetup.Model;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Model
{
    /// <summary>
    /// The RAID arithmetic the 7-mode storage page shows its disk counts with.
    /// </summary>
    public class DiskCountsTests
    {
        [Fact]
        public void RaidGroupsHoldAtMostTwentyDisksEachWithTwoParityDisks()
        {
            // Groups hold at most 20 disks, so 21 already needs two groups.
            Assert.Equal(0, DiskCounts.GetRaidGroupCount(0));
            Assert.Equal(1, DiskCounts.GetRaidGroupCount(20));
            Assert.Equal(2, DiskCounts.GetRaidGroupCount(21));

            // 45 disks give ceil(45/20) = 3 groups, 3 × 2 = 6 parity, 45 − 6 = 39 data and 45 / 3
            // = 15 per group; 21 over two groups rounds up to 11.
            Assert.Equal(6, DiskCounts.GetMinParity(45));
            Assert.Equal(39, DiskCounts.GetDataDisks(45));
            Assert.Equal(15, DiskCounts.GetRaidGroupSize(45));
            Assert.Equal(11, DiskCounts.GetRaidGroupSize(21));
        }

        [Fact]
        public void OneSpareIsHeldBackOnlyWhenMinimumSparesApply()
        {
            var small = new DiskCounts { TotalDiskCount = 12, ParityDiskCount = 2, DataDiskCount = 1, SpareDiskCount = 3 };
            Assert.False(small.RequiresMinSpares);
            Assert.Equal(3, small.ReassignableSpares);
            Assert.Equal(2, small.UsableSpares);

            var large = new DiskCounts { TotalDiskCount = 24, ParityDiskCount = 2, DataDiskCount = 1, SpareDiskCount = 3 };
            // With minimum spares in force, one of the 3 spares is held back, leaving 2
            // reassignable.
            Assert.True(large.RequiresMinSpares);
            Assert.Equal(2, large.ReassignableSpares);

            var raid4 = new DiskCounts { TotalDiskCount = 6, ParityDiskCount = 1, DataDiskCount = 1, SpareDiskCount = 0 };
            Assert.True(raid4.IsRaid4);
            Assert.True(raid4.RequiresMinSpares);
            // RAID4 with no spares gives zero, not a negative count.
            Assert.Equal(0, raid4.ReassignableSpares);
            Assert.Equal(0, raid4.UsableSpares);
        }

        [Fact]
        public void ANodeWithDataDisksIsActiveAndOneWithoutCanBePassive()
        {
            var active = new DiskCounts { ParityDiskCount = 2, DataDiskCount = 5, SpareDiskCount = 1 };
            Assert.True(active.CanBeActive);
            Assert.False(active.CanBePassive);
            Assert.True(active.RequiresMinSpares);

            var passive = new DiskCounts { ParityDiskCount = 2, DataDiskCount = 1, SpareDiskCount = 2 };
            Assert.True(passive.CanBePassive);
            Assert.False(passive.CanBeActive);

            // A single data disk with 3 spares can be active as well.
            var passiveWithSpares = new DiskCounts { ParityDiskCount = 2, DataDiskCount = 1, SpareDiskCount = 3 };
            Assert.True(passiveWithSpares.CanBeActive);
        }
    }
}
