/*
 * Reads and adds licenses through the license-v2 calls and meets the same ILicenseApi contract as
 * LicenseApi. Package names are lowercased so that IsLicensed can match them against
 * Feature.GetName. IsLicenseServiceReady probes the list call to see whether the license service
 * answers yet.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.LicenseV2820;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class LicenseV2Api : ILicenseApi {
        private readonly IStorageController _controller;

        public LicenseV2Api(IStorageController controller) {
            _controller = controller;
        }

        public virtual IList<string> GetActiveLicenses() {
            var api = new LicenseV2ListInfo();
            var result = _controller.Invoke<LicenseV2ListInfoResult>(api);
            // Every listed package counts as active, with no licensed-flag check; names are
            // lowercased invariantly, e.g. "NFS" becomes "nfs".
            return result.Licenses.Select(li => li.Package.ToLowerInvariant()).ToArray();
        }

        public virtual void AddLicense(string code) {
            var api = new LicenseV2Add { Codes = new[] { code } };
            var result = _controller.Invoke<LicenseV2AddResult>(api);
            
            // Failures come back inside the result rather than as an error, so the first failure's
            // description is raised as an NaException and any further failures are not reported.
            if (result.LicenseV2FailureList != null && result.LicenseV2FailureList.Any()) {
                throw new NaException(result.LicenseV2FailureList[0].Description);
            }
        }

        public virtual bool IsLicensed(Feature feature) {
            return GetActiveLicenses().Contains(feature.GetName());
        }

        [DebuggerNonUserCode]
        public bool IsLicenseServiceReady() {
            try {
                var api = new LicenseV2ListInfo();
                _controller.Invoke<LicenseV2ListInfoResult>(api);
                return true;
            } catch(GaldaLor.Ontapi.ErrnoException.EINTERNALERROR) {
                return false;
            }
        }
    }
}
