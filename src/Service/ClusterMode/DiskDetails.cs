/*
 * Flattens a storage disk record from the cluster API into one object of nullable fields, then
 * answers role and ownership questions about the disk from those fields. The constructor taking
 * the API record copies ownership, inventory, RAID and path data in one pass; the parameterless
 * constructor leaves every field unset, including Paths, for callers that fill it themselves. The
 * boolean properties are computed on each read from ContainerType, Position, EffectiveDiskType and
 * LocalUsableDataSize, so changing those fields afterwards changes the answers.
 */
using System;
using System.Collections.Generic;
using log4net;
using DataONTAP.Api.Cluster.StorageDisk;
using DataONTAP.Api.Cluster.StorageInitiator;
using DataONTAP.SystemSetup;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class DiskDetails : IDiskDetails
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public string OwnerNodeName { get; set; }
        public long? OwnerNodeId { get; set; }
        public string DataOwnerName { get; set; }
        public int? BytesPerSector { get; set; }
        public decimal? CapacitySectors { get; set; }
        public decimal? RightSizeSectors { get; set; }
        public string DiskType { get; set; }
        public decimal? Capacity { get; set; }
        public long? Rpm { get; set; }
        public string ContainerType { get; set; }
        public string EffectiveDiskType { get; set; }
        public string Position { get; set; }
        public decimal? PhysicalBlocks { get; set; }
        public string AggregateName { get; set; }
        public IList<DiskPathInfo> Paths { get; set; }
        public decimal? LocalUsableDataSize { get; set; }

        /// <summary>
        /// Paths must exist before SetUpDiskDetails runs, because that method appends to it rather
        /// than replacing it.
        /// </summary>
        public DiskDetails(StorageDiskInfo storageDiskInfo)
        {
            this.Paths = new List<DiskPathInfo>();
            this.SetUpDiskDetails(storageDiskInfo);
        }
        
        public DiskDetails()
        {
            
        }

        /// <summary>
        /// Does nothing on a null record; each sub-record that is null leaves its group of fields
        /// at their previous values, which are null for a new instance.
        /// </summary>
        internal virtual void SetUpDiskDetails(StorageDiskInfo storageDiskInfo)
        {
            if (storageDiskInfo != null)
            {
                Uid = storageDiskInfo.DiskUid;
                Name = storageDiskInfo.DiskName;
                if (storageDiskInfo.DiskOwnershipInfo != null)
                {
                    OwnerNodeName = storageDiskInfo.DiskOwnershipInfo.OwnerNodeName;
                    OwnerNodeId = storageDiskInfo.DiskOwnershipInfo.OwnerNodeId;
                    DataOwnerName = storageDiskInfo.DiskOwnershipInfo.DataOwner;
                }
                if (storageDiskInfo.DiskInventoryInfo != null)
                {
                    BytesPerSector = storageDiskInfo.DiskInventoryInfo.BytesPerSector;
                    CapacitySectors = storageDiskInfo.DiskInventoryInfo.CapacitySectors;
                    RightSizeSectors = storageDiskInfo.DiskInventoryInfo.RightSizeSectors;
                    Rpm = storageDiskInfo.DiskInventoryInfo.Rpm;
                    DiskType = storageDiskInfo.DiskInventoryInfo.DiskType;
                    Capacity = storageDiskInfo.DiskInventoryInfo.Capacity();
                }
                if (storageDiskInfo.DiskRaidInfo != null)
                {
                    ContainerType = storageDiskInfo.DiskRaidInfo.ContainerType;
                    // Case-sensitive comparison: for any container type other than exactly
                    // "shared", including null, the data owner is reset to the owner node, so only
                    // shared disks keep a separate data owner.
                    if (ContainerType != "shared")
                    {
                        DataOwnerName = OwnerNodeName;
                    }
                    EffectiveDiskType = storageDiskInfo.DiskRaidInfo.EffectiveDiskType;
                    Position = storageDiskInfo.DiskRaidInfo.Position;
                    PhysicalBlocks = storageDiskInfo.DiskRaidInfo.PhysicalBlocks;
                    AggregateName = storageDiskInfo.DiskRaidInfo.DiskAggregateInfo != null && storageDiskInfo.DiskRaidInfo.DiskAggregateInfo.AggregateName != null ? storageDiskInfo.DiskRaidInfo.DiskAggregateInfo.AggregateName : null;
                }
                if (storageDiskInfo.DiskPaths != null)
                {
                    this.Paths.AddRange(storageDiskInfo.DiskPaths);
                }
                // Copies the case-insensitive shared check at this moment; IsPartitioned is
                // settable and does not follow later changes to ContainerType.
                IsPartitioned = IsShared; // only true partitioning flag we have at the moment, but is not a complete truth this can change in the future
            }
        }

        /// <summary>
        /// When EffectiveDiskType is null both IsSsd and IsHdd are false; any non-null type other
        /// than ssd counts as HDD.
        /// </summary>
        public Boolean IsSsd { get { return EffectiveDiskType != null && EffectiveDiskType.ToLower() == "ssd"; } }
        public Boolean IsHdd { get { return EffectiveDiskType != null && EffectiveDiskType.ToLower() != "ssd"; } }
        /// <summary>
        /// LocalUsableDataSize is never set here, so for a disk built from an API record only the
        /// spare container type makes this true unless a caller sets that size; null counts as
        /// zero.
        /// </summary>
        public Boolean IsSpare { get { return (LocalUsableDataSize.GetValueOrDefault() > 0 || string.Equals("spare", ContainerType, StringComparison.OrdinalIgnoreCase)); } }
        /// <summary>
        /// A shared disk counts as in an aggregate only when IsData holds, which for shared disks
        /// includes having no positive local usable data size.
        /// </summary>
        public Boolean IsAggregate { get { return (("aggregate" == ContainerType) || (ContainerType == "shared" && IsData)); } }
        public Boolean IsUnassigned { get { return ("unassigned" == ContainerType); } }
        public Boolean IsUnknown { get { return ("unknown" == ContainerType); } }
        public Boolean IsData { get { return (string.Equals("data", Position, StringComparison.OrdinalIgnoreCase) || (ContainerType == "shared" && LocalUsableDataSize.GetValueOrDefault() == 0)); } }
        public Boolean IsPresent { get { return string.Equals("present", Position, StringComparison.OrdinalIgnoreCase); } }

        public Boolean IsParity
        {
            get
            {
                return (string.Equals("parity", Position, StringComparison.OrdinalIgnoreCase) || string.Equals("dparity", Position, StringComparison.OrdinalIgnoreCase));
            }
        }
        /// <summary>
        /// Prefers the data owner when known: a shared disk owned by node A with data owner B is
        /// assigned to B, not A.
        /// </summary>
        public Boolean IsAssignedToNode(string nodeName)
        {
            if (DataOwnerName != null)
            {
                return DataOwnerName == nodeName;
            }
            else
            {
                return OwnerNodeName == nodeName;
            }
        }
        public Boolean IsInAggregate(string aggrName) {
            return AggregateName == aggrName;
        }

        public bool IsPartitioned { get; set; }
        public bool IsShared { get { return string.Equals("shared", this.ContainerType, StringComparison.OrdinalIgnoreCase); }}
    }
}
