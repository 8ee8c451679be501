using System;
using System.Linq;
using System.Net.Sockets;
using NetFwTypeLib;

namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// Asks the Windows firewall whether discovery traffic gets through, and adds or removes the
    /// rules that let this program through.
    /// </summary>
    public class FirewallService
    {
        private readonly INetFwPolicy2 _policy = new NetFwPolicy2();
        private readonly INetFwMgr _manager = new NetFwMgr();

        /// <summary>
        /// The program that the application rules are for: this executable.
        /// </summary>
        public static string ApplicationPath
        {
            get { return typeof(FirewallService).Assembly.Location; }
        }

        /// <summary>
        /// Whether inbound traffic to the port is allowed for this program; null as the local
        /// address means any local address.
        /// </summary>
        public bool IsPortAllowed(int port, ProtocolType protocol, string localAddress)
        {
            object allowed, restricted;
            var fwProtocol = protocol == ProtocolType.Tcp ? NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_TCP : NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP;
            _manager.IsPortAllowed(ApplicationPath, NET_FW_IP_VERSION_.NET_FW_IP_VERSION_ANY, port, localAddress, fwProtocol, out allowed, out restricted);
            return (bool)allowed;
        }

        /// <summary>
        /// Adds an inbound rule named name that allows this program on all profiles.
        /// </summary>
        public void AllowApplication(string name)
        {
            INetFwRule rule = new NetFwRule();
            rule.Name = name;
            rule.ApplicationName = ApplicationPath;
            rule.Protocol = (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
            rule.Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            rule.Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            rule.Profiles = (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_ALL;
            rule.Enabled = true;
            _policy.Rules.Add(rule);
        }

        /// <summary>
        /// Removes every rule that is for this program.
        /// </summary>
        public void RemoveApplicationRules()
        {
            var names = _policy.Rules.Cast<INetFwRule>()
                .Where(r => string.Equals(r.ApplicationName, ApplicationPath, StringComparison.OrdinalIgnoreCase))
                .Select(r => r.Name).Distinct().ToList();
            foreach (string name in names)
            {
                _policy.Rules.Remove(name);
            }
        }
    }
}
