using System.Collections.Generic;
using GaldaLor.Ontapi.Filer.C.Igroup710;
using DataONTAP.Types.Lun;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// Initiator groups that LUNs are mapped to.
    /// </summary>
    public interface IIGroupApi
    {
        IList<InitiatorGroupInfo> GetIGroups();
    }
}
