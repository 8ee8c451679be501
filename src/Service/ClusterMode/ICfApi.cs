/*
 * Failover operations that CfApi performs against a clustered controller.
 */
using GaldaLor.Ontapi.Filer.C.Cf810;
using log4net;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
    public interface ICfApi {
        void Enable(string node);
        void Disable(string node);
        CfStatusResult GetStatus(string node);
        void ConfigureHaAndFailover();
    }
}
