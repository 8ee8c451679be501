/*
 * Checks and starts the iSCSI service on a controller through the injected IStorageController.
 */
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.Iscsi;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class IscsiApi : IiscsiApi {
        
        private IStorageController _controller;

        public IscsiApi(IStorageController controller) {
            _controller = controller;
        }

        public bool IsAvailable() {
            var status = _controller. Invoke<IscsiServiceStatusResult>(new IscsiServiceStatus());
            var result = status.IsAvailable;
            // An unknown availability (null) counts as not available.
            return result.HasValue && result.Value;
        }

        public void Start() {
            var cmd = new IscsiServiceStart();
            _controller.Invoke<IscsiServiceStartResult>(cmd);
        }
    }
}
