/*
 * Queries and enables controller failover (cf) through the injected IStorageController, sending
 * one API request per method.
 */
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.Cf;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class FailoverService : IFailoverService {
        private IStorageController _controller;

        // These methods call GaldaLor API which is not mockable
        public FailoverService(IStorageController controller) {
            _controller = controller;
        }

        public bool IsFailoverEnabled() {
            var api = new CfStatus();
            var apiResult = _controller.Invoke<CfStatusResult>(api);            
            // A status reply that has no enabled flag is reported as disabled.
            return apiResult.IsEnabled.GetValueOrDefault();
        }

        public void EnableFailover() {
            var api = new CfServiceEnable();
            _controller.Invoke<CfServiceEnableResult>(api);
        }
    }
}
