/*
 * Combines several discovery engines into one: they are tried in the order given, and the result
 * is the first non-null ControllerInfo, or null if every engine returns null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Properties;

namespace DataONTAP.SystemSetup.Service {
    public class MultipleDiscoveryEngine : IControllerDiscoveryEngine {
        private readonly IList<IControllerDiscoveryEngine> _engines;

        public MultipleDiscoveryEngine(params IControllerDiscoveryEngine[] engines) {
            _engines = engines;
        }

        public ControllerInfo DiscoverController(IPAddress address) {
            // Select is lazy, so FirstOrDefault stops at the first engine that finds the
            // controller and later engines are not called; with no engines the result is null.
            var controllersDiscovered = _engines.Select(e => e.DiscoverController(address));
            return controllersDiscovered.FirstOrDefault(c => c != null);
        }

        public static IControllerDiscoveryEngine HttpAndSnmpDiscoveryEngine() {

            // In cluster mode SNMP is tried before HTTP; otherwise SNMP is the only engine.
            return Settings.Default.ClusterMode
                    ? new MultipleDiscoveryEngine(new SnmpControllerDiscoveryEngine(), new HttpDiscoveryEngine())
                    : new SnmpControllerDiscoveryEngine();
        }
    }
}
