// Stands in for the controller client library's cluster-mode cluster identity, node, system-cli, CF/HA
// and clock calls and records (GaldaLor.Ontapi, not available here).
using System;
using GaldaLor.Ontapi;
using DataONTAP.C.Types.Cluster;
using DataONTAP.C.Types.System;

namespace DataONTAP.C.Types.Cluster
{
    public class ClusterIdentityInfo : NaSerializable
    {
        public string ClusterName { get; set; }
        public string ClusterSerialNumber { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Cluster810
{
    public class ClusterIdentityGet : NaApi<ClusterIdentityGetResult> { }
    public class ClusterIdentityGetResult : ApiResult
    {
        public ClusterIdentityInfo[] Attributes { get; set; }
    }

    public class ClusterIdentityModify : NaApi<ClusterIdentityModifyResult>
    {
        public string ClusterName { get; set; }
    }
    public class ClusterIdentityModifyResult : ApiResult { }
}

namespace DataONTAP.C.Types.System
{
    public class NodeDetailsInfo : NaSerializable
    {
        public string Node { get; set; }
        public string NodeSerialNumber { get; set; }
        public string NodeModel { get; set; }
        public string NodeSystemId { get; set; }
        public string ProductVersion { get; set; }
        public bool? IsNodeHealthy { get; set; }
        public bool? IsEpsilonNode { get; set; }
    }

    public class SystemInfo : NaSerializable
    {
        public string SystemName { get; set; }
        public string SystemId { get; set; }
        public string SystemSerialNumber { get; set; }
        public string SystemModel { get; set; }
        public string PartnerSystemName { get; set; }
        public string PartnerSystemId { get; set; }
        public string ControllerAddress { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.System810
{
    public class SystemNodeGetIter : NcGetIter<NodeDetailsInfo, SystemNodeGetIterResult> { }
    public class SystemNodeGetIterResult : NcGetIterResult<NodeDetailsInfo> { }

    public class SystemGetNodeInfoIter : NcGetIter<SystemInfo, SystemGetNodeInfoIterResult> { }
    public class SystemGetNodeInfoIterResult : NcGetIterResult<SystemInfo> { }

    public class SystemNodeRename : NaApi<SystemNodeRenameResult>
    {
        public string Node { get; set; }
        public string NewName { get; set; }
    }
    public class SystemNodeRenameResult : ApiResult { }

    /// <summary>Runs one command line of the controller's shell.</summary>
    public class SystemCli : NaApi<SystemCliResult>
    {
        public string[] Args { get; set; }
        /// <summary>admin, advanced, diagnostic; null: admin.</summary>
        public string Priv { get; set; }
    }
    public class SystemCliResult : ApiResult
    {
        public string CliOutput { get; set; }
        /// <summary>1 when the command succeeded, 0 when it failed.</summary>
        public int? CliResultValue { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Cf810
{
    public class CfServiceEnable : NaApi<CfServiceEnableResult>
    {
        public string Node { get; set; }
    }
    public class CfServiceEnableResult : ApiResult { }

    public class CfServiceDisable : NaApi<CfServiceDisableResult>
    {
        public string Node { get; set; }
    }
    public class CfServiceDisableResult : ApiResult { }

    public class CfStatus : NaApi<CfStatusResult>
    {
        public string Node { get; set; }
    }
    public class CfStatusResult : ApiResult
    {
        public bool? IsEnabled { get; set; }
        public string State { get; set; }
        public string PartnerName { get; set; }
        public string PartnerSysid { get; set; }
        public bool? IsInterconnectUp { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Clock810
{
    public class ClockGetTimezone : NaApi<ClockGetTimezoneResult> { }
    public class ClockGetTimezoneResult : ApiResult
    {
        public string Timezone { get; set; }
    }
}
