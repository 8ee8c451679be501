/*
 * Lowercase address-family names, inet and inet6, for entries in config files.
 */
namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    public enum AddressFamily
    {
        inet,
        inet6
    }
}
