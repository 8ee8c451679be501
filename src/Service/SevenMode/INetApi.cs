/*
 * Declares controller network calls: read interface configs and the active config, set the
 * persistent config, save the active one, clear an interface's address, ping, and list interfaces
 * and port link states.
 */
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Filer.Net802;
using log4net;
using DataONTAP.Types.Net;
using System.Collections.Generic;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface INetApi
    {
        void ClearIPAddress(string interfaceName);
        IList<InterfaceConfigInfo> GetIfConfigs();
        NetConfigInfo GetActiveConfig();
        void SetPersistentConfig(NetConfigInfo config);
        void SaveActiveConfig();
        /// <summary>
        /// pingCount defaults to 3; TryPing returns only a bool.
        /// </summary>
        NetPingInfoResult PingHost(string hostname, int pingCount = 3);
        bool TryPing(string hostname);
        IList<SimpleInterface> GetSimpleInterfaces();
        IList<SimpleInterface> GetDataInterfaces();
        IDictionary<string, bool> GetPortConnectionStatuses();
    }
}
