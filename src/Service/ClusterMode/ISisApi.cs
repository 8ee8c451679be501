// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface ISisApi
    {
        /// <summary>
        /// CreatePolicy and ModifyPolicy take the same arguments, and the comment is optional on
        /// both.
        /// </summary>
        void CreatePolicy(string vserver, string policyName, string scheduleName, string comment = "");

        void ModifyPolicy(string vserver, string policyName, string scheduleName, string comment = "");

        bool PolicyExists(string vserver, string policyName);

        bool PolicyHasSchedule(string vserver, string policyName, string scheduleName);

        /// <summary>
        /// PolicySetOnVolume takes a path, while SetPolicyOnVolume takes a volume name.
        /// </summary>
        bool PolicySetOnVolume(string vserver, string policyName, string path);

        void SetPolicyOnVolume(string vserver, string policyName, string volume);
    }
}
