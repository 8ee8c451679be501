/*
 * Per-node autosupport operations: set the transport, enable or query the enabled state, send a
 * test message and poll its outcome as an AutoSupportTestState.
 */
using GaldaLor.Ontapi;

using log4net;
using DataONTAP.C;

namespace DataONTAP.SystemSetup.Service.ClusterMode {
    public enum AutoSupportTestState { None, Initiated, InProgress, Tested, Failed }

    public interface IAutosupportApi {
        void AutosupportModify(string nodeName, string transport);
        void EnableAutosupport(string nodeName, bool enable);
        bool IsAutosupportEnabled(string nodeName);
        void SendTestMessage(string nodeName);

        AutoSupportTestState CheckTestMessage(string nodeName);
    }
}
