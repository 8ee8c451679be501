/*
 * Declares export calls scoped to a vserver: list policies or rules, create a policy and get back
 * an array of ExportPolicyInfo, and add a rule to a named policy with a client match and access
 * styles.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.Exports;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IPolicyApi
    {
        IList<ExportPolicyInfo> GetExportPolicies(string vserver);

        IList<ExportRuleInfo> GetExportRules(string vserver);

        ExportPolicyInfo[] CreateExportPolicy(string vserver, string policyName);

        void CreateExportRule(string vserver, string policyName, string clientMatch, string roStyle,
            string rwStyle, string superUserStyle);
    }
}
