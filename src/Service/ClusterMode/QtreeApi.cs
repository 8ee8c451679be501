/*
 * Changes the security style of qtrees on a vserver by sending a single qtree-modify request
 * through the controller.
 */
using GaldaLor.Ontapi.Filer.C.Qtree820;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class QtreeApi : IQtreeApi
    {
        private readonly IClusteredController _controller;

        public QtreeApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void Modify(string vserver, string volume, string qtree, string securitystyle)
        {
            var qtreeModify = new QtreeModify()
            {
                Volume = volume,
                Qtree = qtree,
                SecurityStyle = securitystyle
            };

            this._controller.InvokeOnVServer(vserver, qtreeModify);
        }
        public void ModifyVolumeQtree(string vserver, string volume, string securityStyle)
        {
            // Reuses Modify with an empty qtree name, so only the volume and the style come from
            // the caller.
            Modify(vserver, volume, string.Empty, securityStyle);
        }
    }
}
