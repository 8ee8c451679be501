using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.PowerShell.SDK.Cmdlets.Discovery;
using DataONTAP.PowerShell.Utility;
using System.Reflection;
using log4net;

namespace DataONTAP.SystemSetup.Service
{
    internal class SnmpControllerDiscoveryEngine : IControllerDiscoveryEngine
    {
        private ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        #region IControllerDiscoveryEngine implementation

        /// <summary>
        /// Uses Snmpv1 protocol to detect presence of a Data ONTAP controller at the specified IP address.
        /// </summary>
        /// <param name="address"></param>
        /// <returns>ControllerInfo object if detected, otherwise null.</returns>
        public ControllerInfo DiscoverController(IPAddress address)
        {
            _log.DebugFormat("Attempting SNMP discovery of controller at {0}", address.ToString());

            // Uses a 1000 ms timeout with no community string given, and runs synchronously on the
            // calling thread.
            var engine = new DiscoveryEngine(address, null, 1000, false);
            var status = engine.RunInCurrentThread();

            if (status.Succeeded() && engine.Controller is Controller)
            {
                var controller = engine.Controller as Controller;
                return new ControllerInfo(controller);
            }
            return null;
        }
        #endregion
    }
}
