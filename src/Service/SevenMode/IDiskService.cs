/*
 * Declares disk queries for all disks, spare disks, unowned disks and ownership details, plus a
 * call that assigns a set of disks to a named owner.
 */
using System.Collections.Generic;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.Types.Disk;
using log4net;
using System.Net.Mail;
using DataONTAP.Types.System;
using GaldaLor.Ontapi.Filer.Disk;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IDiskService
    {
        IList<DiskDetailInfo> GetDisks();
        IList<DiskDetailInfo> GetSpareDisks();

        IList<DiskSanownDetailInfo> GetUnownedDisks();
        IList<DiskSanownDetailInfo> GetDiskOwnership();

        void AssignToOwner(string newOwnerName, IEnumerable<DiskDetailInfo> disksToAssign);
    }
}
