/*
 * Declares cluster license calls: list licenses and their statuses, add several keys in one call
 * and get a result array, or delete one license by package and serial number.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.LicenseV2;
using GaldaLor.Ontapi.Filer.C.LicenseV2820;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface ILicenseApi
    {
        LicenseV2Info[] GetLicenses();
        LicenseV2Result[] AddLicense(IList<string> licenseKeys);
        LicenseV2DeleteResult DeleteLicense(string package, string serialNumber);

        LicenseV2StatusInfo[] GetLicenseStatuses();
    }
}
