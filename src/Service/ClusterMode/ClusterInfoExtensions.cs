/*
 * Gives port and disk checks call form; the disk checks forward unchanged to ClusterDiskCounts, so
 * their rules are changed there.
 */
using DataONTAP.C.Types.Net;
using DataONTAP.C.Types.StorageDisk;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// The cluster-mode disk and port checks in call form: disk.IsData(), port.IsConnected().
    /// </summary>
    public static class ClusterInfoExtensions
    {
        public static bool IsConnected(this NetPortInfo port)
        {
            // Only the exact lower-case text "up" counts as connected; "Up" or a null status gives
            // false.
            return port.LinkStatus == "up";
        }

        public static bool IsAggregate(this StorageDiskInfo disk)
        {
            return ClusterDiskCounts.IsAggregate(disk);
        }

        public static bool IsAdded(this StorageDiskInfo disk, string aggrName)
        {
            // The aggregate name is passed through as given.
            return ClusterDiskCounts.IsAdded(disk, aggrName);
        }

        public static bool IsData(this StorageDiskInfo disk)
        {
            return ClusterDiskCounts.IsData(disk);
        }

        public static bool IsParity(this StorageDiskInfo disk)
        {
            return ClusterDiskCounts.IsParity(disk);
        }
    }
}
