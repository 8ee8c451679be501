// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IQtreeApi
    {
        /// <summary>
        /// Modify names a qtree inside the volume, while ModifyVolumeQtree takes no qtree name.
        /// </summary>
        void Modify(string vserver, string volume, string qtree, string securitystyle);
        void ModifyVolumeQtree(string vserver, string volume, string securityStyle);
    }
}
