/*
 * Declares LUN calls: map a path to an initiator group and get back a long, list LUNs overall or
 * by volume, and list the groups mapped to a path.
 */
using GaldaLor.Ontapi;
using System.Collections.Generic;
using DataONTAP.Types.Lun;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface ILunApi
    {
        long Map(string lunPath, string iGroup);
        IList<LunInfo> GetLuns();

        IList<LunInfo> GetLunsByVolume(string volume);

        IList<InitiatorGroupInfo> GetMappedIgroups(string path);
    }
}
