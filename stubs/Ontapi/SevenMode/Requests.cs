// Stands in for the controller client library's 7-mode requests and answers (GaldaLor.Ontapi.Filer.*,
// not available here): each request is handed to the simulated controller, which answers from its state.
using DataONTAP.Types.Aggr;
using DataONTAP.Types.Disk;
using DataONTAP.Types.Lun;
using DataONTAP.Types.Net;
using DataONTAP.Types.Nfs;
using DataONTAP.Types.Options;
using DataONTAP.Types.Ses;
using DataONTAP.Types.System;
using DataONTAP.Types.Useradmin;
using DataONTAP.Types.Vfiler;
using DataONTAP.Types.Volume;

namespace GaldaLor.Ontapi.Filer.Aggr801
{
    public class AggrListInfo : NaApi<AggrListInfoResult> { public string Aggregate { get; set; } }
    public class AggrListInfoResult : ApiResult { public AggrInfo[] Aggregates { get; set; } }
    public class AggrAdd : NaApi<AggrAddResult> { public string Aggregate { get; set; } public int? DiskCount { get; set; } }
    public class AggrAddResult : ApiResult { }
    public class AggrSetOption : NaApi<AggrSetOptionResult>
    {
        public string Aggregate { get; set; }
        public string OptionName { get; set; }
        public string OptionValue { get; set; }
    }
    public class AggrSetOptionResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.System801
{
    /// <summary>Runs one command line on the controller.</summary>
    public class SystemCli : NaApi<SystemCliResult> { public string[] Args { get; set; } }
    public class SystemCliResult : ApiResult
    {
        public string CliOutput { get; set; }
        public int? CliResultValue { get; set; }
    }
    public class SystemGetInfo : NaApi<SystemGetInfoResult> { }
    public class SystemGetInfoResult : ApiResult { public SystemInfo SystemInfo { get; set; } }
    public class SystemGetVersion : NaApi<SystemGetVersionResult> { }
    public class SystemGetVersionResult : ApiResult { public string Version { get; set; } }
}

namespace GaldaLor.Ontapi.Filer.Cifs733
{
    public class CifsSetupCreateGroupFile : NaApi<CifsSetupCreateGroupFileResult> { }
    public class CifsSetupCreateGroupFileResult : ApiResult { }
    public class CifsSetup : NaApi<CifsSetupResult>
    {
        /// <summary>"ad" or "workgroup".</summary>
        public string AuthType { get; set; }
        public string SecurityStyle { get; set; }
        public string DomainName { get; set; }
        public string LoginUser { get; set; }
        public string LoginPassword { get; set; }
        public string ServerName { get; set; }
    }
    public class CifsSetupResult : ApiResult { }
    public class CifsShareAdd : NaApi<CifsShareAddResult> { public string ShareName { get; set; } public string Path { get; set; } }
    public class CifsShareAddResult : ApiResult { }
    public class CifsStatus : NaApi<CifsStatusResult> { }
    public class CifsStatusResult : ApiResult { public string Status { get; set; } }
    public class CifsListConfig : NaApi<CifsListConfigResult> { }
    public class CifsListConfigResult : ApiResult
    {
        public string AuthType { get; set; }
        public string DomainName { get; set; }
        public string ServerName { get; set; }
    }
    public class CifsStop : NaApi<CifsStopResult> { }
    public class CifsStopResult : ApiResult { }
    public class CifsStart : NaApi<CifsStartResult> { }
    public class CifsStartResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Clock73
{
    /// <summary>Time is in seconds since 1970-01-01 UTC.</summary>
    public class ClockSetClock : NaApi<ClockSetClockResult> { public int? Time { get; set; } public bool? IsUtcClock { get; set; } }
    public class ClockSetClockResult : ApiResult { }
    public class ClockGetClock : NaApi<ClockGetClockResult> { }
    public class ClockGetClockResult : ApiResult { public long? LocalTime { get; set; } public long? UtcTime { get; set; } }
    public class ClockSetTimezone : NaApi<ClockSetTimezoneResult> { public string Timezone { get; set; } }
    public class ClockSetTimezoneResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.File
{
    /// <summary>Data is the bytes in hexadecimal, two digits a byte.</summary>
    public class FileWriteFile : NaApi<FileWriteFileResult>
    {
        public string Path { get; set; }
        public string Data { get; set; }
        public long? Offset { get; set; }
    }
    public class FileWriteFileResult : ApiResult { public int? Length { get; set; } }
    public class FileTruncateFile : NaApi<FileTruncateFileResult> { public string Path { get; set; } }
    public class FileTruncateFileResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Disk
{
    public class DiskListInfo : NaApi<DiskListInfoResult> { }
    public class DiskListInfoResult : ApiResult { public DiskDetailInfo[] DiskDetails { get; set; } }
    public class DiskSanownListInfo : NaApi<DiskSanownListInfoResult> { }
    public class DiskSanownListInfoResult : ApiResult { public DiskSanownDetailInfo[] DiskSanownDetails { get; set; } }
    public class DiskSanownAssign : NaApi<DiskSanownAssignResult>
    {
        public string Disk { get; set; }
        public string Owner { get; set; }
        public bool? Force { get; set; }
    }
    public class DiskSanownAssignResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Ems
{
    public class EmsAutosupportLog : NaApi<EmsAutosupportLogResult>
    {
        public string AppVersion { get; set; }
        public bool? AutoSupport { get; set; }
        public string Category { get; set; }
        public string ComputerName { get; set; }
        public string EventDescription { get; set; }
        public int? EventId { get; set; }
        public string EventSource { get; set; }
        public int? LogLevel { get; set; }
    }
    public class EmsAutosupportLogResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Cf
{
    public class CfStatus : NaApi<CfStatusResult> { }
    public class CfStatusResult : ApiResult
    {
        public bool? IsEnabled { get; set; }
        public string PartnerName { get; set; }
        public string PartnerId { get; set; }
    }
    public class CfServiceEnable : NaApi<CfServiceEnableResult> { }
    public class CfServiceEnableResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Igroup
{
    public class IgroupListInfo : NaApi<IgroupListInfoResult> { }
    public class IgroupListInfoResult : ApiResult { public InitiatorGroupInfo[] InitiatorGroups { get; set; } }
}

namespace GaldaLor.Ontapi.Filer.Iscsi
{
    public class IscsiServiceStatus : NaApi<IscsiServiceStatusResult> { }
    public class IscsiServiceStatusResult : ApiResult { public bool? IsAvailable { get; set; } }
    public class IscsiServiceStart : NaApi<IscsiServiceStartResult> { }
    public class IscsiServiceStartResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.License
{
    public class LicenseListInfo : NaApi<LicenseListInfoResult> { }
    public class LicenseListInfoResult : ApiResult { public LicenseInfo[] Licenses { get; set; } }
    public class LicenseInfo : NaSerializable
    {
        public string Service { get; set; }
        public bool? IsLicensed { get; set; }
    }
    public class LicenseAdd : NaApi<LicenseAddResult> { public string Code { get; set; } }
    public class LicenseAddResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.LicenseV2820
{
    public class LicenseV2ListInfo : NaApi<LicenseV2ListInfoResult> { }
    public class LicenseV2ListInfoResult : ApiResult { public LicenseV2Info[] Licenses { get; set; } }
    public class LicenseV2Info : NaSerializable { public string Package { get; set; } }
    public class LicenseV2Add : NaApi<LicenseV2AddResult> { public string[] Codes { get; set; } }
    public class LicenseV2AddResult : ApiResult { public LicenseV2FailureInfo[] LicenseV2FailureList { get; set; } }
    public class LicenseV2FailureInfo : NaSerializable
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.Lun73
{
    public class LunMap : NaApi<LunMapResult> { public string Path { get; set; } public string InitiatorGroup { get; set; } }
    public class LunMapResult : ApiResult { public long? LunIdAssigned { get; set; } }
    public class LunListInfo : NaApi<LunListInfoResult> { }
    public class LunListInfoResult : ApiResult { public LunInfo[] Luns { get; set; } }
    public class LunMapListInfo : NaApi<LunMapListInfoResult> { public string Path { get; set; } }
    public class LunMapListInfoResult : ApiResult { public InitiatorGroupInfo[] InitiatorGroups { get; set; } }
}

namespace GaldaLor.Ontapi.Filer.Net802
{
    /// <summary>Sets one interface; address 0.0.0.0 takes its address away.</summary>
    public class NetIfconfigSet : NaApi<NetIfconfigSetResult> { public InterfaceConfigInfo InterfaceConfigInfo { get; set; } }
    public class NetIfconfigSetResult : ApiResult { }
    public class NetIfconfigGet : NaApi<NetIfconfigGetResult> { }
    public class NetIfconfigGetResult : ApiResult { public InterfaceConfigInfo[] InterfaceConfigInfo { get; set; } }
    public class NetConfigGetActive : NaApi<NetConfigGetActiveResult> { }
    public class NetConfigGetActiveResult : ApiResult { public NetConfigInfo NetConfigInfo { get; set; } }
    public class NetConfigSetPersistent : NaApi<NetConfigSetPersistentResult> { public NetConfigInfo NetConfigInfo { get; set; } }
    public class NetConfigSetPersistentResult : ApiResult { }
    public class NetPingInfo : NaApi<NetPingInfoResult>
    {
        public string HostNameOrIpAddress { get; set; }
        public int? PingCount { get; set; }
    }
    public class NetPingInfoResult : ApiResult
    {
        public int? PacketsTransmitted { get; set; }
        public int? PacketsReceived { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.Nfs73
{
    public class NfsEnable : NaApi<NfsEnableResult> { }
    public class NfsEnableResult : ApiResult { }
    public class NfsStatus : NaApi<NfsStatusResult> { }
    public class NfsStatusResult : ApiResult { public bool? IsEnabled { get; set; } }
    public class NfsExportfsAppendRules2 : NaApi<NfsExportfsAppendRules2Result>
    {
        public bool? Persistent { get; set; }
        public ExportsRuleInfo2[] Rules { get; set; }
    }
    public class NfsExportfsAppendRules2Result : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Options
{
    public class OptionsGet : NaApi<OptionsGetResult> { public string Name { get; set; } }
    public class OptionsGetResult : ApiResult { public string Value { get; set; } }
    public class OptionsSet : NaApi<OptionsSetResult> { public string Name { get; set; } public string Value { get; set; } }
    public class OptionsSetResult : ApiResult { }
    public class OptionsListInfo : NaApi<OptionsListInfoResult> { }
    public class OptionsListInfoResult : ApiResult { public OptionInfo[] Options { get; set; } }
}

namespace GaldaLor.Ontapi.Filer.Sis810
{
    public class SisEnable : NaApi<SisEnableResult> { public string Path { get; set; } }
    public class SisEnableResult : ApiResult { }
    public class SisDisable : NaApi<SisDisableResult> { public string Path { get; set; } }
    public class SisDisableResult : ApiResult { }
    public class SisSetConfig : NaApi<SisSetConfigResult> { public string Path { get; set; } public string Schedule { get; set; } }
    public class SisSetConfigResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Snapshot73
{
    public class SnapshotSetReserve : NaApi<SnapshotSetReserveResult> { public string Volume { get; set; } public long? Percentage { get; set; } }
    public class SnapshotSetReserveResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Volume
{
    /// <summary>Size is a number of bytes, or a number with k, m, g or t.</summary>
    public class VolumeCreate : NaApi<VolumeCreateResult>
    {
        public string Volume { get; set; }
        public string ContainingAggrName { get; set; }
        public string Size { get; set; }
        public string SpaceReserve { get; set; }
    }
    public class VolumeCreateResult : ApiResult { }
    /// <summary>All volumes, or the one named.</summary>
    public class VolumeListInfo : NaApi<VolumeListInfoResult> { public string Volume { get; set; } }
    public class VolumeListInfoResult : ApiResult { public VolumeInfo[] Volumes { get; set; } }
    public class VolumeRestrict : NaApi<VolumeRestrictResult> { public string Name { get; set; } }
    public class VolumeRestrictResult : ApiResult { }
    public class VolumeOffline : NaApi<VolumeOfflineResult> { public string Name { get; set; } }
    public class VolumeOfflineResult : ApiResult { }
    public class VolumeDestroy : NaApi<VolumeDestroyResult> { public string Name { get; set; } }
    public class VolumeDestroyResult : ApiResult { }
    public class VolumeSetOption : NaApi<VolumeSetOptionResult>
    {
        public string Volume { get; set; }
        public string OptionName { get; set; }
        public string OptionValue { get; set; }
    }
    public class VolumeSetOptionResult : ApiResult { }
    public class VolumeGetRootName : NaApi<VolumeGetRootNameResult> { }
    public class VolumeGetRootNameResult : ApiResult { public string Volume { get; set; } }
    public class VolumeAutosizeSet : NaApi<VolumeAutosizeSetResult> { public string Volume { get; set; } public bool? IsEnabled { get; set; } }
    public class VolumeAutosizeSetResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Useradmin
{
    public class UseradminUserList : NaApi<UseradminUserListResult> { public string UserName { get; set; } }
    public class UseradminUserListResult : ApiResult { public UseradminUserInfo[] Useradminusers { get; set; } }
    public class UseradminUserModifyPassword : NaApi<UseradminUserModifyPasswordResult>
    {
        public string UserName { get; set; }
        public string NewPassword { get; set; }
    }
    public class UseradminUserModifyPasswordResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Vfiler
{
    public class VfilerListInfo : NaApi<VfilerListInfoResult> { public string Vfiler { get; set; } }
    public class VfilerListInfoResult : ApiResult { public VfilerInfo[] Vfilers { get; set; } }
    public class VfilerAddStorage : NaApi<VfilerAddStorageResult> { public string Vfiler { get; set; } public string StoragePath { get; set; } }
    public class VfilerAddStorageResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.Ses
{
    public class SesShelfListInfo : NaApi<SesShelfListInfoResult> { }
    public class SesShelfListInfoResult : ApiResult { public ShelfInfo[] Shelves { get; set; } }
}
