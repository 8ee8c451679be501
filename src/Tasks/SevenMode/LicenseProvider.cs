using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.SevenMode;

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Licence codes are issued for each controller by the vendor; the wizard holds none, so it has
    /// no code to give and a feature that is not already licensed stays unlicensed.
    /// </summary>
    public class LicenseProvider : ILicenseProvider
    {
        public string GetLicenseFor(Feature feature, string model, GaldalorVersion version)
        {
            return null;
        }
    }
}
