/*
 * Declares the Feature values and two contracts: one lists active licenses, adds a code, and
 * checks a feature or whether the license service is ready; the other returns a license string for
 * a feature, model and version.
 */
using System.Collections.Generic;
using log4net;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public enum Feature
    {
        UNKNOWN,
        CF,
        CIFS,
        FCP,
        ISCSI,
        NFS,
    }

    public interface ILicenseApi
    {
        IList<string> GetActiveLicenses();
        void AddLicense(string code);
        bool IsLicensed(Feature feature);
        bool IsLicenseServiceReady();
    }

    public interface ILicenseProvider
    {
        string GetLicenseFor(Feature feature, string model, GaldalorVersion version);
    }
}
