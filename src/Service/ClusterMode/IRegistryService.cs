// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IRegistryService
    {
        /// <summary>
        /// Set returns a bool and Get returns a string; each of the four calls takes the node name
        /// first.
        /// </summary>
        bool Set(string node, string key, string value);
        string Get(string node, string key);
        void IncrementUsage(string node, string productSubKey);
        void SetUsage(string node, string productSubKey, int value);
    }
}
