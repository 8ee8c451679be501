using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Lun800;
using System.Collections.Generic;
using GaldaLor.Ontapi.Filer.C.Lun810;
using DataONTAP.Types.Lun;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// LUN listing and igroup mapping.
    /// </summary>
    public interface ILunApi
    {
        /// <summary>
        /// Map returns a long value reported by the controller.
        /// </summary>
        long Map(string lunPath, string iGroup);
        IList<LunInfo> GetLuns();

        IList<LunInfo> GetLunsByVolume(string volume);

        IList<InitiatorGroupInfo> GetMappedIgroups(string path);
    }
}
