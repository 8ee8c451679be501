/*
 * Reads and adds controller licenses with the older license calls. The licensed service names are
 * returned as strings, and IsLicensed compares them with Feature names.
 */
using System.Collections.Generic;
using System.Linq;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.License;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class LicenseApi : ILicenseApi {

        private IStorageController _controller;

        public LicenseApi(IStorageController controller) {
            _controller = controller;
        }

        public IList<string> GetActiveLicenses() {
            var api = new LicenseListInfo();

            var apiResult = _controller.Invoke<LicenseListInfoResult>(api);
            // A reply with no license list gives an empty list instead of null.
            if ( apiResult.Licenses == null ) {
                return new List<string>();
            }
            var activeLicenses = apiResult
                .Licenses
                .Where(lic => lic.IsLicensed.GetValueOrDefault())
                .Select(lic => lic.Service);

            return activeLicenses.ToList();
        }

        public void AddLicense(string code) {
            var api = new LicenseAdd { Code = code };
            _controller.Invoke<LicenseAddResult>(api);
        }

        public bool IsLicensed(Feature feature) {
            // The feature name is lowercased first, then compared case-sensitively with the
            // returned service names.
            return GetActiveLicenses().Contains(feature.GetName().ToLower());
        }

        public bool IsLicenseServiceReady() {
            // Always reports ready and makes no controller call, unlike LicenseV2Api.
            return true;
        }
    }
}
