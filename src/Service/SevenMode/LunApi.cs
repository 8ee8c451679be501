/*
 * Maps LUNs to initiator groups and lists LUNs and their mappings on a controller, with each
 * method sending one request through the injected IStorageController.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.Types.Lun;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.Lun73;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class LunApi : ILunApi {
        
        private IStorageController _controller;

        public LunApi(IStorageController controller) {
            _controller = controller;
        }

        public long Map(string lunPath, string iGroup) {
            var api = new LunMap { 
                Path = lunPath,
                InitiatorGroup = iGroup,
            };
            var apiResult = _controller.Invoke<LunMapResult>(api);
            // Returns the LUN id the controller assigned; reading .Value throws
            // InvalidOperationException when the reply carries no id.
            return apiResult.LunIdAssigned.Value;
        }

        /// <summary>
        /// GetLunsByVolume goes through this virtual method, so an override also changes its input.
        /// </summary>
        public virtual IList<LunInfo> GetLuns() {
            var api = new LunListInfo();
            var apiResult = _controller.Invoke<LunListInfoResult>(api);

            return apiResult.Luns;
        }

        public IList<LunInfo> GetLunsByVolume(string volume) {
            var luns = GetLuns();
            // Fetches every LUN, then keeps those whose Volume() equals the given name by ordinal,
            // case-sensitive string comparison.
            return luns.Where(l => l.Volume() == volume).ToList();
        }

        public IList<InitiatorGroupInfo> GetMappedIgroups(string path) {
            // Lists the initiator groups that the LUN at this one path is mapped to.
            var api = new LunMapListInfo { Path = path };
            var apiResult = _controller.Invoke<LunMapListInfoResult>(api);
            return apiResult.InitiatorGroups;
        }
    }
}
