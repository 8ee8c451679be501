/*
 * Declares NFS calls: enable the service, check whether it is enabled, and add an export
 * restricted to given host names or one with no host list.
 */
using System.Collections.Generic;
using GaldaLor.Ontapi;
using DataONTAP.SystemSetup.Service.SevenMode.ConfigFile;
using DataONTAP.SystemSetup.Service.SevenMode;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface INfsApi
    {
        void Enable();
        void AddExport(string path, IList<string> hostnames);
        void AddUnsecuredExport(string path);
        bool IsEnabled();
    }
}
