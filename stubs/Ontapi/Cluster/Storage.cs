// Stands in for the controller client library's cluster-mode disk and aggregate calls and records (GaldaLor.Ontapi,
// not available here).
using GaldaLor.Ontapi;
using DataONTAP.C.Types.Aggr;
using DataONTAP.C.Types.StorageDisk;

namespace DataONTAP.C.Types.StorageDisk
{
    public class StorageDiskInfo : NaSerializable
    {
        public string DiskName { get; set; }
        public string Name { get { return DiskName; } }
        public string DiskUid { get; set; }
        public DiskInventoryInfo DiskInventoryInfo { get; set; }
        public DiskOwnershipInfo DiskOwnershipInfo { get; set; }
        public DiskRaidInfo DiskRaidInfo { get; set; }
    }

    public class DiskInventoryInfo : NaSerializable
    {
        public string DiskType { get; set; }
        public int? BytesPerSector { get; set; }
        public long CapacitySectors { get; set; }
        public long RightSizeSectors { get; set; }
        public decimal? Capacity { get; set; }
        public int? Rpm { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
    }

    public class DiskOwnershipInfo : NaSerializable
    {
        public string OwnerNodeName { get; set; }
        public long? OwnerNodeId { get; set; }
        public string HomeNodeName { get; set; }
        public string DataOwner { get; set; }
    }

    public class DiskRaidInfo : NaSerializable
    {
        /// <summary>spare, aggregate, unassigned, broken, shared, unknown.</summary>
        public string ContainerType { get; set; }
        public string EffectiveDiskType { get; set; }
        /// <summary>data, parity, dparity, present...</summary>
        public string Position { get; set; }
        public long? PhysicalBlocks { get; set; }
        public DiskAggregateInfo DiskAggregateInfo { get; set; }
    }

    public class DiskAggregateInfo : NaSerializable
    {
        public string AggregateName { get; set; }
    }
}

namespace DataONTAP.C.Types.Aggr
{
    public class AggrAttributes : NaSerializable
    {
        public string AggregateName { get; set; }
        /// <summary>The aggregate's name, as AggregateName.</summary>
        public string Name { get { return AggregateName; } set { AggregateName = value; } }
        public AggrOwnershipAttributes AggrOwnershipAttributes { get; set; }
        public AggrRaidAttributes AggrRaidAttributes { get; set; }
        public AggrSpaceAttributes AggrSpaceAttributes { get; set; }
    }

    public class AggrOwnershipAttributes : NaSerializable
    {
        public long? OwnerId { get; set; }
        public string OwnerName { get; set; }
        public string HomeName { get; set; }
    }

    public class AggrRaidAttributes : NaSerializable
    {
        public long? DiskCount { get; set; }
        public bool? HasLocalRoot { get; set; }
        public bool? HasPartnerRoot { get; set; }
        public string RaidStatus { get; set; }
        public string RaidType { get; set; }
        public long? RaidSize { get; set; }
        public string State { get; set; }
    }

    public class AggrSpaceAttributes : NaSerializable
    {
        public long? SizeTotal { get; set; }
        public long? SizeAvailable { get; set; }
        public long? SizeUsed { get; set; }
        public long? HybridCacheSizeTotal { get; set; }
    }

    /// <summary>A disk named in a create call.</summary>
    public class DiskInfo : NaSerializable
    {
        public string Name { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.StorageDisk810
{
    public class StorageDiskGetIter : NcGetIter<StorageDiskInfo, StorageDiskGetIterResult> { }
    public class StorageDiskGetIterResult : NcGetIterResult<StorageDiskInfo> { }
}

namespace GaldaLor.Ontapi.Filer.C.Disk810
{
    public class DiskSanownAssign : NaApi<DiskSanownAssignResult>
    {
        public string Disk { get; set; }
        public string Owner { get; set; }
        public bool? Force { get; set; }
    }
    public class DiskSanownAssignResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.C.Aggr820
{
    public class AggrGetIter : NcGetIter<AggrAttributes, AggrGetIterResult> { }
    public class AggrGetIterResult : NcGetIterResult<AggrAttributes> { }

    public class AggrCreate : NaApi<AggrCreateResult>
    {
        public string Aggregate { get; set; }
        public int? RaidSize { get; set; }
        public DiskInfo[] Disks { get; set; }
        public long? DiskSize { get; set; }
        public string DiskType { get; set; }
        public int? DiskCount { get; set; }
        public string[] Nodes { get; set; }
        public string RaidType { get; set; }
    }
    public class AggrCreateResult : ApiResult { }

    public class AggrAdd : NaApi<AggrAddResult>
    {
        public string Aggregate { get; set; }
        public string DiskType { get; set; }
        public int? DiskCount { get; set; }
        public long? DiskSize { get; set; }
        public string GroupSelectionMode { get; set; }
        public string CacheRaidType { get; set; }
    }
    public class AggrAddResult : ApiResult { }

    public class AggrSetOption : NaApi<AggrSetOptionResult>
    {
        public string Aggregate { get; set; }
        public string OptionName { get; set; }
        public string OptionValue { get; set; }
    }
    public class AggrSetOptionResult : ApiResult { }

    public class AggrModifyRaidType : NaApi<AggrModifyRaidTypeResult>
    {
        public string Aggregate { get; set; }
        public string DiskType { get; set; }
        public string RaidType { get; set; }
    }
    public class AggrModifyRaidTypeResult : ApiResult { }
}
