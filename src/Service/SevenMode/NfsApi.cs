/*
 * Sends NFS enable, status and export requests through the controller. Both host-based AddExport
 * paths lead into the rules overload, which appends one persistent rule for the path. The two
 * static builders each return a single rule that grants read-write and root access either to the
 * named hosts or to all hosts, with nosuid set.
 */
using System.Collections.Generic;
using System.Linq;
using DataONTAP.Types.Nfs;
using GaldaLor.Ontapi.Filer.Nfs73;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class NfsApi : INfsApi
    {
        private IStorageController _controller;

        public NfsApi(IStorageController controller)
        {
            _controller = controller;
        }

        public void Enable()
        {
            var api = new NfsEnable();
            _controller.Invoke(api);
        }

        public bool IsEnabled()
        {
            var api = new NfsStatus();
            var result = _controller.Invoke(api);
            // A null IsEnabled in the result counts as disabled.
            return result.IsEnabled == true;
        }

        public void AddExport(string path, IList<string> hostnames)
        {
            AddExport(path, CreateFullControlRulesForHostNames(hostnames));
        }

        public void AddExport(string path, SecurityRuleInfo[] rules)
        {
            // The rules are appended to the path's existing rules and marked persistent.
            var api = new NfsExportfsAppendRules2()
            {
                Persistent = true,
                Rules =
                    new[]
                    {
                        new ExportsRuleInfo2()
                        {
                            Pathname = path,
                            SecurityRules = rules
                        }
                    }
            };
            _controller.Invoke(api);
        }

        public void AddUnsecuredExport(string path)
        {
            AddExport(path, CreateFullControlRulesForAllHosts());
        }

        /// <summary>
        /// Creates a full control export rule.
        /// </summary>
        public static SecurityRuleInfo[] CreateFullControlRulesForHostNames(IList<string> hostnames)
        {
            // The same host array backs both ReadWrite and Root. An empty list gives a rule with
            // no hosts, and a null list makes Select throw ArgumentNullException.
            var hostinfo = hostnames.Select(h => new ExportsHostnameInfo() { Name = h }).ToArray();
            var rule = new SecurityRuleInfo()
            {
                ReadWrite = hostinfo,
                Root = hostinfo,
                Nosuid = true
            };

            return new[] {rule};
        }

        public static SecurityRuleInfo[] CreateFullControlRulesForAllHosts()
        {
            // Uses the AllHosts flag instead of naming hosts.
            var hostinfo = new[] { new ExportsHostnameInfo() { AllHosts = true } };
            var rule = new SecurityRuleInfo()
            {
                ReadWrite = hostinfo,
                Root = hostinfo,
                Nosuid = true
            };

            return new[] { rule };
        }

    }
}
