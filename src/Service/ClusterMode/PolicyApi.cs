/*
 * Reads and creates NFS export policies and their rules on a vserver. Reads go through the
 * controller's iterator helper, which takes the request, item and result types as type arguments.
 * Writes build one request object and send it with InvokeOnVServer.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.Exports;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class PolicyApi : IPolicyApi
    {
        private readonly IClusteredController _controller;

        public PolicyApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public IList<ExportPolicyInfo> GetExportPolicies(string vserver)
        {
            var result = _controller.Iterator.GetItemsForVserver<GaldaLor.Ontapi.Filer.C.Exports810.ExportPolicyGetIter,
                ExportPolicyInfo, GaldaLor.Ontapi.Filer.C.Exports810.ExportPolicyGetIterResult>(vserver);

            return result;
        }

        public IList<ExportRuleInfo> GetExportRules(string vserver)
        {
            var result = _controller.Iterator.GetItemsForVserver<GaldaLor.Ontapi.Filer.C.Exports810.ExportRuleGetIter,
                ExportRuleInfo, GaldaLor.Ontapi.Filer.C.Exports810.ExportRuleGetIterResult>(vserver);

            return result;
        }

        public ExportPolicyInfo[] CreateExportPolicy(string vserver, string policyName)
        {
            var api = new GaldaLor.Ontapi.Filer.C.Exports810.ExportPolicyCreate
            {
                PolicyName = policyName
            };

            // The typed overload returns the parsed create result, and its Result array is handed
            // back to the caller as is.
            var response = this._controller.InvokeOnVServer<GaldaLor.Ontapi.Filer.C.Exports810.ExportPolicyCreateResult>(vserver, api);

            return response.Result;
        }

        public void CreateExportRule(string vserver, string policyName, string clientMatch, string roStyle, string rwStyle, string superUserStyle)
        {
            // Each of the three style strings becomes a one-element array, so a rule carries
            // exactly one read-only, one read-write and one superuser setting, while setuid and
            // device access are always allowed.
            var api = new GaldaLor.Ontapi.Filer.C.Exports810.ExportRuleCreate
            {
                PolicyName = policyName,
                ClientMatch = clientMatch,
                RoRule = new[]
                {
                    roStyle
                },
                RwRule = new[]
                {
                    rwStyle
                },
                IsAllowSetUidEnabled = true,
                IsAllowDevIsEnabled = true,
                SuperUserSecurity = new[]
                {
                    superUserStyle
                }

            };

            this._controller.InvokeOnVServer(vserver, api);
        }
    }
}
