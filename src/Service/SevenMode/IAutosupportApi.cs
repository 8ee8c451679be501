/*
 * Declares one call that checks the autosupport test message for a node and returns a bool.
 */
using GaldaLor.Ontapi;
using log4net;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IAutosupportApi
    {
        bool CheckTestMessage(string nodeName);
    }
}
