/*
 * Lists the initiator groups on the controller as InitiatorGroupInfo records.
 */
using System.Collections.Generic;
using DataONTAP.Types.Lun;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IIGroupApi
    {
        IList<InitiatorGroupInfo> GetIGroups();
    }
}
