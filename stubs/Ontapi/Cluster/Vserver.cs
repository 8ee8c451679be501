// Stands in for the controller client library's cluster-mode vserver, volume, qtree, export policy, NFS,
// CIFS, iSCSI, dedup (sis) and job schedule calls and records (GaldaLor.Ontapi, not available here).
using GaldaLor.Ontapi;
using DataONTAP.C.Types.Vserver;
using DataONTAP.C.Types.Volume;
using DataONTAP.C.Types.Cifs;
using DataONTAP.C.Types.Nfs;
using DataONTAP.C.Types.Exports;
using DataONTAP.C.Types.Sis;
using DataONTAP.C.Types.Job;

namespace DataONTAP.C.Types.Vserver
{
    public class VserverInfo : NaSerializable
    {
        public string VserverName { get; set; }
        public string VserverType { get; set; }
        public string RootVolume { get; set; }
        public string RootVolumeAggregate { get; set; }
        public string RootVolumeSecurityStyle { get; set; }
        public string[] NameServerSwitch { get; set; }
        public string Comment { get; set; }
        public string State { get; set; }
        public string[] AllowedProtocols { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Vserver810
{
    public class VserverGetIter : NcGetIter<VserverInfo, VserverGetIterResult> { }
    public class VserverGetIterResult : NcGetIterResult<VserverInfo> { }

    public class VserverCreate : NaApi<VserverCreateResult>
    {
        public string VserverName { get; set; }
        public string RootVolume { get; set; }
        public string RootVolumeAggregate { get; set; }
        public string RootVolumeSecurityStyle { get; set; }
        public string[] NameServerSwitch { get; set; }
        public string Comment { get; set; }
        public bool? ReturnRecord { get; set; }
    }
    public class VserverCreateResult : ApiResult
    {
        public VserverInfo Result { get; set; }
    }

    public class VserverRename : NaApi<VserverRenameResult>
    {
        public string VserverName { get; set; }
        public string NewName { get; set; }
    }
    public class VserverRenameResult : ApiResult { }
}

namespace DataONTAP.C.Types.Volume
{
    public class VolumeAttributes : NaSerializable
    {
        public string Name { get; set; }
        public string Vserver { get; set; }
        public string ContainingAggregateName { get; set; }
        public string JunctionPath { get; set; }
        public long? Size { get; set; }
        public string SecurityStyle { get; set; }
        public string Comment { get; set; }
        public VolumeExportAttributes VolumeExportAttributes { get; set; }
    }

    /// <summary>A volume as get-iter lists it.</summary>
    public class VolumeInfo : VolumeAttributes
    {
    }

    public class VolumeExportAttributes : NaSerializable
    {
        public string Policy { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Volume820
{
    public class VolumeGetIter : NcGetIter<VolumeAttributes, VolumeGetIterResult> { }
    public class VolumeGetIterResult : NcGetIterResult<VolumeInfo> { }

    public class VolumeCreate : NaApi<VolumeCreateResult>
    {
        public string Volume { get; set; }
        public string ContainingAggrName { get; set; }
        public string Size { get; set; }
        public string JunctionPath { get; set; }
        public string VolumeSecurityStyle { get; set; }
        public string VolumeComment { get; set; }
    }
    public class VolumeCreateResult : ApiResult { }

    public class VolumeRenameAsync : NaApi<VolumeRenameAsyncResult>
    {
        public string VolumeName { get; set; }
        public string NewVolumeName { get; set; }
    }
    public class VolumeRenameAsyncResult : ApiResult
    {
        public decimal? ResultJobid { get; set; }
        public string ResultStatus { get; set; }
    }

    public class VolumeModifyIter : NaApi<VolumeModifyIterResult>
    {
        public VolumeAttributes[] Query { get; set; }
        public VolumeAttributes[] Attributes { get; set; }
    }
    public class VolumeModifyIterResult : ApiResult
    {
        public long? NumSucceeded { get; set; }
        public long? NumFailed { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Qtree820
{
    public class QtreeModify : NaApi<QtreeModifyResult>
    {
        public string Volume { get; set; }
        public string Qtree { get; set; }
        public string SecurityStyle { get; set; }
    }
    public class QtreeModifyResult : ApiResult { }
}

namespace DataONTAP.C.Types.Cifs
{
    public class CifsServerConfig : NaSerializable
    {
        public string Vserver { get; set; }
        public string CifsServer { get; set; }
        public string Domain { get; set; }
        public string AdministrativeStatus { get; set; }
    }

    public class CifsShare : NaSerializable
    {
        public string Vserver { get; set; }
        public string ShareName { get; set; }
        public string Path { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Cifs820
{
    public class CifsServerCreate : NaApi<CifsServerCreateResult>
    {
        public string CifsServer { get; set; }
        public string Domain { get; set; }
        public string AdminUsername { get; set; }
        public string AdminPassword { get; set; }
        public string AdministrativeStatus { get; set; }
        public bool? ForceAccountOverwrite { get; set; }
    }
    public class CifsServerCreateResult : ApiResult { }

    public class CifsServerDelete : NaApi<CifsServerDeleteResult>
    {
        public string AdminUsername { get; set; }
        public string AdminPassword { get; set; }
    }
    public class CifsServerDeleteResult : ApiResult { }

    public class CifsServerGetIter : NcGetIter<CifsServerConfig, CifsServerGetIterResult> { }
    public class CifsServerGetIterResult : NcGetIterResult<CifsServerConfig> { }

    public class CifsShareGetIter : NcGetIter<CifsShare, CifsShareGetIterResult> { }
    public class CifsShareGetIterResult : NcGetIterResult<CifsShare> { }

    public class CifsShareCreate : NaApi<CifsShareCreateResult>
    {
        public string ShareName { get; set; }
        public string Path { get; set; }
        public bool? ReturnRecord { get; set; }
    }
    public class CifsShareCreateResult : ApiResult
    {
        public CifsShare Result { get; set; }
    }
}

namespace DataONTAP.C.Types.Nfs
{
    public class NfsInfo : NaSerializable
    {
        public string Vserver { get; set; }
        public bool? IsNfsAccessEnabled { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Nfs820
{
    public class NfsServiceCreate : NaApi<NfsServiceCreateResult>
    {
        public bool? IsNfsAccessEnabled { get; set; }
    }
    public class NfsServiceCreateResult : ApiResult { }

    public class NfsServiceDestroy : NaApi<NfsServiceDestroyResult> { }
    public class NfsServiceDestroyResult : ApiResult { }

    public class NfsServiceGetIter : NcGetIter<NfsInfo, NfsServiceGetIterResult> { }
    public class NfsServiceGetIterResult : NcGetIterResult<NfsInfo> { }
}

namespace DataONTAP.C.Types.Exports
{
    public class ExportPolicyInfo : NaSerializable
    {
        public string Vserver { get; set; }
        public string PolicyName { get; set; }
    }

    public class ExportRuleInfo : NaSerializable
    {
        public string Vserver { get; set; }
        public string PolicyName { get; set; }
        public string ClientMatch { get; set; }
        public string[] RoRule { get; set; }
        public string[] RwRule { get; set; }
        public string[] SuperUserSecurity { get; set; }
        public bool? IsAllowSetUidEnabled { get; set; }
        public bool? IsAllowDevIsEnabled { get; set; }
        public long? RuleIndex { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Exports810
{
    public class ExportPolicyGetIter : NcGetIter<ExportPolicyInfo, ExportPolicyGetIterResult> { }
    public class ExportPolicyGetIterResult : NcGetIterResult<ExportPolicyInfo> { }

    public class ExportRuleGetIter : NcGetIter<ExportRuleInfo, ExportRuleGetIterResult> { }
    public class ExportRuleGetIterResult : NcGetIterResult<ExportRuleInfo> { }

    public class ExportPolicyCreate : NaApi<ExportPolicyCreateResult>
    {
        public string PolicyName { get; set; }
        public bool? ReturnRecord { get; set; }
    }
    public class ExportPolicyCreateResult : ApiResult
    {
        public ExportPolicyInfo[] Result { get; set; }
    }

    public class ExportRuleCreate : NaApi<ExportRuleCreateResult>
    {
        public string PolicyName { get; set; }
        public string ClientMatch { get; set; }
        public string[] RoRule { get; set; }
        public string[] RwRule { get; set; }
        public string[] SuperUserSecurity { get; set; }
        public bool? IsAllowSetUidEnabled { get; set; }
        public bool? IsAllowDevIsEnabled { get; set; }
    }
    public class ExportRuleCreateResult : ApiResult { }
}

namespace GaldaLor.Ontapi.Filer.C.Iscsi811
{
    public class IscsiServiceCreate : NaApi<IscsiServiceCreateResult> { }
    public class IscsiServiceCreateResult : ApiResult
    {
        /// <summary>The iSCSI target node name (iqn).</summary>
        public string NodeName { get; set; }
    }
    public class IscsiServiceDestroy : NaApi<IscsiServiceDestroyResult> { }
    public class IscsiServiceDestroyResult : ApiResult { }
    public class IscsiServiceStart : NaApi<IscsiServiceStartResult> { }
    public class IscsiServiceStartResult : ApiResult { }
    public class IscsiServiceStop : NaApi<IscsiServiceStopResult> { }
    public class IscsiServiceStopResult : ApiResult { }
}

namespace DataONTAP.C.Types.Sis
{
    public class SisPolicyInfo : NaSerializable
    {
        public string Vserver { get; set; }
        public string PolicyName { get; set; }
        public string Schedule { get; set; }
        public string Duration { get; set; }
        public string QosPolicy { get; set; }
        public string Comment { get; set; }
    }

    public class SisStatusInfo : NaSerializable
    {
        public string Vserver { get; set; }
        public string Path { get; set; }
        public string Policy { get; set; }
        /// <summary>Enabled or Disabled.</summary>
        public string State { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Sis820
{
    public class SisPolicyCreate : NaApi<SisPolicyCreateResult>
    {
        public string PolicyName { get; set; }
        public string Schedule { get; set; }
        public string Duration { get; set; }
        public string QosPolicy { get; set; }
        public string Comment { get; set; }
    }
    public class SisPolicyCreateResult : ApiResult { }

    public class SisPolicyModify : NaApi<SisPolicyModifyResult>
    {
        public string PolicyName { get; set; }
        public string Schedule { get; set; }
        public string Comment { get; set; }
    }
    public class SisPolicyModifyResult : ApiResult { }

    public class SisPolicyGetIter : NcGetIter<SisPolicyInfo, SisPolicyGetIterResult> { }
    public class SisPolicyGetIterResult : NcGetIterResult<SisPolicyInfo> { }

    public class SisGetIter : NcGetIter<SisStatusInfo, SisGetIterResult> { }
    public class SisGetIterResult : NcGetIterResult<SisStatusInfo> { }

    public class SisSetConfig : NaApi<SisSetConfigResult>
    {
        public string PolicyName { get; set; }
        public string Path { get; set; }
    }
    public class SisSetConfigResult : ApiResult { }

    public class SisEnable : NaApi<SisEnableResult>
    {
        public string Path { get; set; }
    }
    public class SisEnableResult : ApiResult { }

    public class SisDisable : NaApi<SisDisableResult>
    {
        public string Path { get; set; }
    }
    public class SisDisableResult : ApiResult { }

    public class SisStatus : NaApi<SisStatusResult>
    {
        public string Path { get; set; }
    }
    public class SisStatusResult : ApiResult
    {
        public SisStatusInfo[] SisObject { get; set; }
    }
}

namespace DataONTAP.C.Types.Job
{
    public class JobScheduleCronInfo : NaSerializable
    {
        public string JobScheduleName { get; set; }
        public long[] JobScheduleCronHour { get; set; }
        public long[] JobScheduleCronMinute { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Job810
{
    public class JobScheduleCronCreate : NaApi<JobScheduleCronCreateResult>
    {
        public string JobScheduleName { get; set; }
        public long[] JobScheduleCronHour { get; set; }
        public long[] JobScheduleCronMinute { get; set; }
    }
    public class JobScheduleCronCreateResult : ApiResult { }

    public class JobScheduleCronGetIter : NcGetIter<JobScheduleCronInfo, JobScheduleCronGetIterResult> { }
    public class JobScheduleCronGetIterResult : NcGetIterResult<JobScheduleCronInfo> { }
}
