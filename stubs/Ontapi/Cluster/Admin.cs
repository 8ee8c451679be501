// Stands in for the controller client library's cluster-mode security login, licence (v2) and
// AutoSupport calls and records (GaldaLor.Ontapi, not available here).
using System;
using GaldaLor.Ontapi;
using DataONTAP.C.Types.LicenseV2;
using DataONTAP.C.Types.Autosupport;

namespace GaldaLor.Ontapi.Filer.C.Security810
{
    public class SecurityLoginModifyPassword : NaApi<SecurityLoginModifyPasswordResult>
    {
        public string UserName { get; set; }
        public string NewPassword { get; set; }
    }
    public class SecurityLoginModifyPasswordResult : ApiResult { }

    public class SecurityLoginUnlock : NaApi<SecurityLoginUnlockResult>
    {
        public string Vserver { get; set; }
        public string UserName { get; set; }
    }
    public class SecurityLoginUnlockResult : ApiResult { }

    public class SecurityLoginCreate : NaApi<SecurityLoginCreateResult>
    {
        public string Vserver { get; set; }
        public string UserName { get; set; }
        public string RoleName { get; set; }
        public string Application { get; set; }
        public string AuthenticationMethod { get; set; }
    }
    public class SecurityLoginCreateResult : ApiResult { }
}

namespace DataONTAP.C.Types.LicenseV2
{
    public class LicenseV2Info : NaSerializable
    {
        public string Package { get; set; }
        public string SerialNumber { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        /// <summary>license (cluster-wide), site, demo, ...</summary>
        public string Type { get; set; }
        public DateTime? ExpirationTimeDT { get; set; }
    }

    /// <summary>One key that could not be added.</summary>
    public class LicenseV2Result : NaSerializable
    {
        public string Description { get; set; }
        public string ErrorCode { get; set; }
    }

    public class LicenseV2StatusInfo : NaSerializable
    {
        public string Package { get; set; }
        /// <summary>How the package is licensed: none, license, site, demo, ...</summary>
        public string Method { get; set; }
    }
}

namespace GaldaLor.Ontapi.Filer.C.LicenseV2820
{
    public class LicenseV2ListInfo : NaApi<LicenseV2ListInfoResult> { }
    public class LicenseV2ListInfoResult : ApiResult
    {
        public LicenseV2Info[] Licenses { get; set; }
    }

    public class LicenseV2Add : NaApi<LicenseV2AddResult>
    {
        public string[] Codes { get; set; }
    }
    public class LicenseV2AddResult : ApiResult
    {
        public LicenseV2Result[] LicenseV2FailureList { get; set; }
    }

    public class LicenseV2Delete : NaApi<LicenseV2DeleteResult>
    {
        public string Package { get; set; }
        public string SerialNumber { get; set; }
    }
    public class LicenseV2DeleteResult : ApiResult { }

    public class LicenseV2StatusListInfo : NaApi<LicenseV2StatusListInfoResult> { }
    public class LicenseV2StatusListInfoResult : ApiResult
    {
        public LicenseV2StatusInfo[] LicenseV2Status { get; set; }
    }
}

namespace DataONTAP.C.Types.Autosupport
{
    public class AutosupportConfigInfo : NaSerializable
    {
        public string NodeName { get; set; }
        public bool? IsEnabled { get; set; }
        public string Transport { get; set; }
    }

    public class AutosupportHistoryInfo : NaSerializable
    {
        public string NodeName { get; set; }
        public AsupDestinations Destination { get; set; }
        public string Trigger { get; set; }
        public string Status { get; set; }
        public int? AttemptCount { get; set; }
        public string Subject { get; set; }
        public long? SeqNum { get; set; }
    }

    /// <summary>Where a message goes: smtp, http, noteto, retransmit.</summary>
    public class AsupDestinations
    {
        private readonly string _value;

        public AsupDestinations(string value)
        {
            _value = value;
        }

        public static explicit operator AsupDestinations(string value)
        {
            return value == null ? null : new AsupDestinations(value);
        }

        public override bool Equals(object obj)
        {
            var other = obj as AsupDestinations;
            return other != null && other._value == _value;
        }

        public override int GetHashCode()
        {
            return _value == null ? 0 : _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value;
        }
    }
}

namespace GaldaLor.Ontapi.Filer.C.Autosupport810
{
    public class AutosupportConfigModify : NaApi<AutosupportConfigModifyResult>
    {
        public string NodeName { get; set; }
        public string Transport { get; set; }
        public bool? IsEnabled { get; set; }
    }
    public class AutosupportConfigModifyResult : ApiResult { }

    public class AutosupportConfigGetIter : NcGetIter<AutosupportConfigInfo, AutosupportConfigGetIterResult> { }
    public class AutosupportConfigGetIterResult : NcGetIterResult<AutosupportConfigInfo> { }

    public class AutosupportInvoke : NaApi<AutosupportInvokeResult>
    {
        public string NodeName { get; set; }
        public string Type { get; set; }
        public string Message { get; set; }
        public bool? Force { get; set; }
    }
    public class AutosupportInvokeResult : ApiResult { }

    public class AutosupportHistoryGetIter : NcGetIter<AutosupportHistoryInfo, AutosupportHistoryGetIterResult> { }
    public class AutosupportHistoryGetIterResult : NcGetIterResult<AutosupportHistoryInfo> { }
}
