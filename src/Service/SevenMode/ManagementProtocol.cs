// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// Auto is 0x10, so it stays separate from the real transports HTTP=0 and HTTPS=1.
    /// </summary>
    public enum ManagementProtocol { HTTP, HTTPS, Auto = 0x10 }
}
