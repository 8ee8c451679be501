/*
 * Wraps four license operations behind ILicenseApi, each building a request object, sending it
 * through the injected controller's generic Invoke, and returning either the typed result or one
 * array taken from it. The class holds no state beyond the controller.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.C.Types.LicenseV2;
using GaldaLor.Ontapi.Filer.C.LicenseV2820;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class LicenseApi : ILicenseApi
    {
        private readonly IClusteredController _controller;

        public LicenseApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public LicenseV2Info[] GetLicenses()
        {
            var licenseListInfo = new LicenseV2ListInfo();
            var licenseListInfoResult = _controller.Invoke<LicenseV2ListInfoResult>(licenseListInfo);
            return licenseListInfoResult.Licenses;
        }

        public LicenseV2Result[] AddLicense(IList<string> licenseKeys)
        {
            // ToArray copies the caller's keys into the request; a null list throws
            // ArgumentNullException before anything is sent.
            var licenseAdd = new LicenseV2Add() {Codes = licenseKeys.ToArray()};
            var licenseAddResult = _controller.Invoke<LicenseV2AddResult>(licenseAdd);
            // Only the failure list is returned, so the caller checks it to see which keys were
            // rejected.
            return licenseAddResult.LicenseV2FailureList;
        }

        public LicenseV2DeleteResult DeleteLicense(string package, string serialNumber)
        {
            var licenseDelete = new LicenseV2Delete() {Package = package, SerialNumber = serialNumber};
            // Unlike the other methods, this returns the whole result object.
            return _controller.Invoke<LicenseV2DeleteResult>(licenseDelete);
        }

        public LicenseV2StatusInfo[] GetLicenseStatuses()
        {
            var licenseStatusList = new LicenseV2StatusListInfo();
            var licenseStatusListResult = _controller.Invoke<LicenseV2StatusListInfoResult>(licenseStatusList);
            return licenseStatusListResult.LicenseV2Status;
        }
    }
}
