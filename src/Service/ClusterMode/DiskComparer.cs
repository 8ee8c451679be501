/*
 * Treats two disk records as equal when their DiskUid values are equal, so hashed collections and
 * LINQ set operations match disks by that id alone.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using System.Collections.Generic;

    using DataONTAP.C.Types.StorageDisk;

    public class DiskComparer : IEqualityComparer<StorageDiskInfo>
    {
        bool IEqualityComparer<StorageDiskInfo>.Equals(StorageDiskInfo x, StorageDiskInfo y)
        {
            return x.DiskUid == y.DiskUid;
        }

        int IEqualityComparer<StorageDiskInfo>.GetHashCode(StorageDiskInfo obj)
        {
            return obj.DiskUid.GetHashCode();
        }
    }
}
