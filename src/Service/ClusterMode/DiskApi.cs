/*
 * Reads, assigns and watches cluster disks through the controller. GetDisks fetches every disk
 * with the paging iterator, fills in owner node names from the lookup, and sets an effective disk
 * type where the reply left it blank. GetDiskCounts and the assignment check both build on
 * GetDisks. AssignDisks sends one forced assign command per disk, SSDs before HDDs.
 * WaitForDisksToBeAssigned then polls every five seconds until each requested disk shows as a
 * spare owned by the target node, or the attempts run out.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using DataONTAP.C.Types.StorageDisk;

    using log4net;

    using GaldaLor.Ontapi;
    using GaldaLor.Ontapi.Filer.C.Disk810;
    using GaldaLor.Ontapi.Filer.C.StorageDisk810;

    public class DiskApi : IDiskApi
    {
        private readonly IClusteredController _controller;
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DiskApi(IClusteredController controller)
        {
            this._controller = controller;
        }

        /// <summary>
        /// Gets the disks.
        /// </summary>
        /// <returns>The disks.</returns>
        /// <param name="nodeNames">The node IDs and associated names.</param>
        public virtual IList<StorageDiskInfo> GetDisks(INodeNameLookup nodeNames = null)
        {
            var storagedisks = this._controller.Iterator
                                   .GetItems<StorageDiskGetIter, StorageDiskInfo, StorageDiskGetIterResult>();

            if (nodeNames != null)
            {
                CalculateMissingOwnerNodeNames(storagedisks, nodeNames);
            }

            CalculateMissingEffectiveDiskTypes(storagedisks);

            return storagedisks;
        }

        /// <summary>
        /// Touches only disks that have both raid and inventory info and a blank effective type.
        /// Inventory types in the SATA-like set become "SATA"; any other type is copied unchanged.
        /// </summary>
        private static void CalculateMissingEffectiveDiskTypes(IList<StorageDiskInfo> disks)
        {
            foreach (StorageDiskInfo d in disks.Where(d => d.DiskRaidInfo != null && d.DiskInventoryInfo != null && d.DiskRaidInfo.EffectiveDiskType.IsNullorWhitespace()))
            {
                d.DiskRaidInfo.EffectiveDiskType = IsSataTypeDisk(d) ? "SATA" : d.DiskInventoryInfo.DiskType;
            }
        }

        /// <summary>
        /// Converts each owner id to text and looks it up. A blank id, or a blank name from the
        /// lookup, leaves the existing OwnerNodeName as it was.
        /// </summary>
        private void CalculateMissingOwnerNodeNames(IList<StorageDiskInfo> disks, INodeNameLookup nodeNames)
        {
            foreach (StorageDiskInfo d in disks)
            {
                if (d.DiskOwnershipInfo != null)
                {
                    var id = Convert.ToString(d.DiskOwnershipInfo.OwnerNodeId);
                    if (!id.IsNullorWhitespace())
                    {
                        var name = nodeNames.GetNodeNameBySystemId(id);
                        if (!name.IsNullorWhitespace())
                        {
                            d.DiskOwnershipInfo.OwnerNodeName = name;
                        }
                    }
                }
            }
        }

        private static readonly string[] _effectiveSataTypes = {"SATA", "MSATA", "ATA", "BSAS"};

        /// <summary>
        /// The inventory type is upper-cased first, so "bsas" matches "BSAS".
        /// </summary>
        private static bool IsSataTypeDisk(StorageDiskInfo disk)
        {
            return _effectiveSataTypes.Contains(disk.DiskInventoryInfo.DiskType.ToUpperInvariant());
        }

        /// <summary>
        /// Builds the counts from freshly read disks and aggregates, both resolved with the same
        /// node lookup, and passes maximumAggregateSize through.
        /// </summary>
        public virtual IClusterDiskCounts GetDiskCounts(INodeNameLookup nodeNames, ulong maximumAggregateSize)
        {
            return new ClusterDiskCounts(this.GetDisks(nodeNames), this._controller.Aggr.GetAggregates(nodeNames), maximumAggregateSize);
        }

        /// <summary>
        /// Disks that ClusterDiskCounts calls neither SSD nor HDD are skipped. A failure on any
        /// disk is logged and rethrown, so the disks after it are never sent, and a failed SSD also
        /// stops every HDD.
        /// </summary>
        public virtual void AssignDisks(IList<StorageDiskInfo> disks, string toNodeName)
        {
            _log.InfoFormat("Assigning all ssd disks...");
            var ssdDisks = disks.Where(ClusterDiskCounts.IsSsd);
            foreach (var disk in ssdDisks)
            {
                try
                {
                    AssignDisk(disk, toNodeName);
                }
                catch (NaException ex)
                {
                    _log.InfoFormat("Disk {0} was not assigned  to {1}. Details: {2}", disk.DiskName, toNodeName, ex.Message);
                    throw;
                }
            }

            _log.InfoFormat("Assigning all hdd disks...");
            var otherDisks = disks.Where(ClusterDiskCounts.IsHdd);
            foreach (var disk in otherDisks)
            {
                try
                {
                    AssignDisk(disk, toNodeName);
                }
                catch (NaException ex)
                {
                    _log.InfoFormat("Disk {0} was not assigned  to {1}. Details: {2}", disk.DiskName, toNodeName, ex.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Example with retryAttempts 3: check fails and sleep, check fails and sleep, check fails
        /// and sleep, then the loop ends with no fourth check. The method returns whatever the last
        /// check left unassigned. With retryAttempts 0 no check runs, and an empty list is
        /// returned.
        /// </summary>
        public IList<StorageDiskInfo> WaitForDisksToBeAssigned(IList<StorageDiskInfo> disks, INodeNameLookup nodeNames, string nodeName, int retryAttempts)
        {
            List<StorageDiskInfo> unassigned = new List<StorageDiskInfo>();
            while (retryAttempts > 0 && !CheckDiskAssignment(disks, nodeNames, nodeName, out unassigned))
            {
                this._log.InfoFormat("The following disks remain unassigned:");
                foreach (var d in unassigned)
                {
                    this._log.InfoFormat("name:{0} node:{1} container type:{2} position:{3}", d.DiskName, (d.DiskOwnershipInfo != null ? d.DiskOwnershipInfo.OwnerNodeName : null) ?? "null", (d.DiskRaidInfo != null ? d.DiskRaidInfo.ContainerType : null) ?? "null", (d.DiskRaidInfo != null ? d.DiskRaidInfo.Position : null) ?? "null");
                }

                Util.Instance.ThreadSleep(TimeSpan.FromSeconds(5));
                retryAttempts--;
            }

            // Attempts reach zero with disks left only when every check failed. Any other outcome,
            // including starting with zero attempts, logs success.
            if (retryAttempts == 0 && unassigned.Any())
            {
                this._log.InfoFormat("The following disks were not successfully assigned to node {0}:", nodeName);
                foreach (var d in unassigned)
                {
                    this._log.InfoFormat("name:{0} node:{1} container type:{2} position:{3}", d.DiskName, (d.DiskOwnershipInfo != null ? d.DiskOwnershipInfo.OwnerNodeName : null) ?? "null", (d.DiskRaidInfo != null ? d.DiskRaidInfo.ContainerType : null) ?? "null", (d.DiskRaidInfo != null ? d.DiskRaidInfo.Position : null) ?? "null");
                }
            }
            else
            {
                this._log.InfoFormat("All disks are successfully assigned");
            }

            return unassigned;
        }

        /// <summary>
        /// Starts by treating every requested disk as unassigned and matches fresh records to it by
        /// DiskUid. A match that is a spare assigned to nodeName is dropped. Any other match is
        /// replaced by its fresh record, so the log shows the current owner and position. A
        /// requested disk missing from the fresh list stays as it was passed in.
        /// </summary>
        private bool CheckDiskAssignment(IList<StorageDiskInfo> disks, INodeNameLookup nodeNames, string nodeName, out List<StorageDiskInfo> unassigned)
        {
            var allDisks = this.GetDisks(nodeNames);
            unassigned = new List<StorageDiskInfo>(disks);
            foreach (var d in allDisks)
            {
                StorageDiskInfo unassignedDisk;
                var actualDisk = d;
                if ((unassignedDisk = disks.FirstOrDefault(disk => disk.DiskUid == actualDisk.DiskUid)) != null)
                {
                    if (ClusterDiskCounts.IsSpare(actualDisk) && ClusterDiskCounts.IsAssigned(actualDisk, nodeName))
                    {
                        unassigned.Remove(unassignedDisk);
                        continue;
                    }

                    unassigned.Remove(unassignedDisk);
                    unassigned.Add(actualDisk);
                }
            }

            return !unassigned.Any();
        }

        /// <summary>
        /// Assigns the disk to a node.
        /// </summary>
        /// <param name="disk">The disk to assign.</param>
        /// <param name="toNodeName">To node name.</param>
        public virtual void AssignDisk(StorageDiskInfo disk, string toNodeName)
        {
            // Force is set on every assignment.
            var diskCmd = new DiskSanownAssign {Disk = disk.DiskName, Owner = toNodeName, Force = true};
            _log.InfoFormat("Assigning disk {0} to node {1}", diskCmd.Disk, diskCmd.Owner);
            _controller.Invoke(diskCmd);
        }

        public void SetMinSparesOption(string nodeName, int spareCount)
        {
            // Invariant culture keeps the number free of locale formatting.
            _controller.System.SetDbladeOption(nodeName, "raid.min_spare_count", spareCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void SetDiskAutoAssign(string nodeName, bool enabled)
        {
            // The option takes the text "on" or "off", not a boolean.
            var setting = enabled ? "on" : "off";
            _controller.System.SetDbladeOption(nodeName, "disk.auto_assign", setting);
        }

        public void RescanSanOwnership()
        {
            _controller.System.InvokeOnDblade("*", new[] {"disk", "show", "-v"});
        }
    }
}
