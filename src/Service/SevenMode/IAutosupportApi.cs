using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.C.Autosupport820;
using log4net;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    /// <summary>
    /// AutoSupport checks for each node.
    /// </summary>
    public interface IAutosupportApi
    {
        bool CheckTestMessage(string nodeName);
    }
}
