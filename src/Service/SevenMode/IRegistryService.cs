/*
 * Stores and reads string values by key, and records usage per product subkey by incrementing it
 * or setting it.
 */
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IRegistryService
    {
        void Set(string key, string value);
        string Get(string key);
        void IncrementUsage(string productSubKey);
        void SetUsage(string productSubKey, int value);
    }
}
