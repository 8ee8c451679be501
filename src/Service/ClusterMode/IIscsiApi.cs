// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IIscsiApi
    {
        /// <summary>
        /// CreateService returns a string, while the other three calls return nothing; each call
        /// takes only the vserver name.
        /// </summary>
        string CreateService(string vserver);
        void DestroyService(string vserver);
        void StopService(string vserver);
        void StartService(string vserver);
    }
}
