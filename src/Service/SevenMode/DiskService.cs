/*
 * Wraps disk and disk-ownership calls to a storage controller. Each method sends one API request
 * (or one per disk) through the injected IStorageController and filters the returned list in
 * memory. GetSpareDisks, GetUnownedDisks and GetInternalDisks build on GetDisks and
 * GetDiskOwnership, so every call makes a fresh request rather than reusing earlier results.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.Types.Disk;

using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.Disk;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class DiskService : IDiskService {
        /// <summary>
        /// Strings matched against the RAID type and state text the API reports for each disk.
        /// </summary>
        public const string ParityRaidType = "parity";
        public const string DParityRaidState = "dparity";
        public const string DataRaidType = "data";
        public const string SpareRaidState = "spare";
        public const string Partner = "partner";

        private readonly IStorageController _controller;

        // These methods call GaldaLor API which is not mockable

        public DiskService(IStorageController controller) {
            _controller = controller;
        }

        public IList<DiskDetailInfo> GetDisks() {
            var api = new DiskListInfo();
            var apiResult = _controller.Invoke<DiskListInfoResult>(api);
            // A new List is built from the API result, so callers can change the returned list
            // without changing the result object.
            return new List<DiskDetailInfo>(apiResult.DiskDetails);
        }

        public IList<DiskDetailInfo> GetSpareDisks() {
            // The match is exact and case-sensitive; the spares are sorted by disk name in default
            // string order.
            return GetDisks()
                .Where(disk => disk.RaidState.Equals(SpareRaidState))
                .OrderBy(disk => disk.Name)
                .ToList();
        }

        public IList<DiskSanownDetailInfo> GetUnownedDisks() {
            var diskInfos = GetDiskOwnership();
            // A disk counts as unowned when its owner id is null.
            return diskInfos
                .Where(diskInfo => !diskInfo.OwnerId.HasValue)
                .ToList();
        }

        public IList<DiskSanownDetailInfo> GetDiskOwnership() {
            var api = new DiskSanownListInfo();

            var apiResult = _controller.Invoke<DiskSanownListInfoResult>(api);

            return apiResult.DiskSanownDetails;
        }

        public IList<DiskSanownDetailInfo> GetInternalDisks() {
            var disks = GetDiskOwnership();
            // Internal disks are chosen by name prefix alone: names that start with "0" or "v".
            return disks.Where(disk => disk.Name.StartsWith("0") || disk.Name.StartsWith("v"))
                .ToList();
        }

        /// <summary>
        /// Sends one forced assign request per disk; if a request throws, the loop stops and the
        /// disks already assigned stay assigned.
        /// </summary>
        public void AssignToOwner(string newOwnerName, IEnumerable<DiskDetailInfo> disksToAssign) {
            foreach (var diskInfo in disksToAssign) {
                var api = new DiskSanownAssign {
                    Disk = diskInfo.Name,
                    Owner = newOwnerName,
                    Force = true
                };
                _controller.Invoke<DiskSanownAssignResult>(api);
            }
        }
    }
}
