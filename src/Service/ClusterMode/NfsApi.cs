/*
 * Manages the NFS service of one vserver: each method builds a single ONTAP request object and
 * hands it to the injected controller, scoped to the given vserver.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.Nfs;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class NfsApi : INfsApi
    {
        private readonly IClusteredController _controller;

        public NfsApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void CreateNfsService(string vserver)
        {
            // The service is created with NFS access switched on.
            var api = new GaldaLor.Ontapi.Filer.C.Nfs820.NfsServiceCreate()
            {
                IsNfsAccessEnabled = true
            };
            this._controller.InvokeOnVServer(vserver, api);
        }

        public void DestroyNfsService(string vserver)
        {
            var api = new GaldaLor.Ontapi.Filer.C.Nfs820.NfsServiceDestroy();
            this._controller.InvokeOnVServer(vserver, api);
        }

        public IList<NfsInfo> GetNfsService(string vserver)
        {
            // The three type arguments name the iterator request, the item type collected and the
            // iterator result type.
            var result = _controller.Iterator.GetItemsForVserver<GaldaLor.Ontapi.Filer.C.Nfs820.NfsServiceGetIter,
                NfsInfo, GaldaLor.Ontapi.Filer.C.Nfs820.NfsServiceGetIterResult>(vserver);

            return result;
        }
    }
}
