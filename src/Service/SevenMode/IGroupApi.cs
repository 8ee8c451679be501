/*
 * Lists the initiator groups defined on a controller by sending one list request through the
 * injected IStorageController.
 */
using System.Collections.Generic;
using DataONTAP.Types.Lun;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.Igroup;

namespace DataONTAP.SystemSetup.Service.SevenMode {
    public class IGroupApi : IIGroupApi {
        
        private IStorageController _controller;

        public IGroupApi(IStorageController controller) {
            _controller = controller;
        }

        public IList<InitiatorGroupInfo> GetIGroups() {
            var api = new IgroupListInfo();
            var apiResult = _controller.Invoke<IgroupListInfoResult>(api);
            // The result list is returned as the API gives it, with no filtering.
            return apiResult.InitiatorGroups;
        }
    }
}
