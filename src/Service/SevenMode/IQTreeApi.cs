using DataONTAP.Security;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Qtree800;

// ReSharper disable once CheckNamespace

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// Security style of a volume.
    /// </summary>
    public interface IQTreeApi
    {
        void SetVolumeSecurity(string volume, SecurityStyle security);
    }
}
