/*
 * Creates, destroys, starts and stops the iSCSI service of a vserver, each by invoking one command
 * in that vserver's context.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using GaldaLor.Ontapi.Filer.C.Iscsi811;

    public class IscsiApi : IIscsiApi
    {
        private readonly IClusteredController _controller;

        public IscsiApi(IClusteredController controller)
        {
            this._controller = controller;
        }

        /// <summary>
        /// Returns the NodeName field of the create reply.
        /// </summary>
        public string CreateService(string vserver)
        {
            var iscsiServiceCreate = new IscsiServiceCreate();
            IscsiServiceCreateResult result = this._controller.InvokeOnVServer(vserver, iscsiServiceCreate);
            return result.NodeName;
        }

        public void DestroyService(string vserver)
        {
            var iscsiServiceDestroy = new IscsiServiceDestroy();
            this._controller.InvokeOnVServer(vserver, iscsiServiceDestroy);
        }

        public void StopService(string vserver)
        {
            var iscsiServiceStop = new IscsiServiceStop();
            this._controller.InvokeOnVServer(vserver, iscsiServiceStop);
        }

        public void StartService(string vserver)
        {
            var iscsiServiceStart = new IscsiServiceStart();
            this._controller.InvokeOnVServer(vserver, iscsiServiceStart);
        }
    }
}
