/*
 * Declares vserver calls to list, create, rename and find the root of a vserver.
 */
using System.Collections.Generic;
using DataONTAP.C.Types.Vserver;
using GaldaLor.Ontapi.Filer.C.Vserver810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IVserverApi
    {
        IList<VserverInfo> GetVservers();

        VserverInfo CreateVserver(string name, string rootVolumeName, string rootAggr, string securityStyle, string comment,
            string[] nameSwitchServers);

        /// <summary>
        /// This overload of CreateVserver takes no security style and no name-switch servers.
        /// </summary>
        VserverInfo CreateVserver(string name, string rootVolumeName, string rootAggr, string comment);

        void RenameVserver(string oldname, string newname);
        string GetVserverRoot(string vserver);
    }
}
