using GaldaLor.Ontapi.Filer.C.CfControlDiag800;
using GaldaLor.Ontapi.Filer.C.CfControlStatus830;
using GaldaLor.Ontapi.Filer.C.CfOpCtlr;


namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// Checks and enables controller failover.
    /// </summary>
    public interface IFailoverService
    {
        bool IsFailoverEnabled();
        void EnableFailover();
    }
}
