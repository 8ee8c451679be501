// Stand-in for the Windows Firewall (a host service) and the parts of its COM interop types
// (NetFwTypeLib) that FirewallService uses. The firewall's rules live in this process's memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NetFwTypeLib
{
    public enum NET_FW_IP_PROTOCOL_
    {
        NET_FW_IP_PROTOCOL_TCP = 6,
        NET_FW_IP_PROTOCOL_UDP = 17,
        NET_FW_IP_PROTOCOL_ANY = 256
    }

    public enum NET_FW_IP_VERSION_
    {
        NET_FW_IP_VERSION_V4 = 0,
        NET_FW_IP_VERSION_V6 = 1,
        NET_FW_IP_VERSION_ANY = 2
    }

    public enum NET_FW_RULE_DIRECTION_
    {
        NET_FW_RULE_DIR_IN = 1,
        NET_FW_RULE_DIR_OUT = 2
    }

    public enum NET_FW_ACTION_
    {
        NET_FW_ACTION_BLOCK = 0,
        NET_FW_ACTION_ALLOW = 1
    }

    public enum NET_FW_PROFILE_TYPE2_
    {
        NET_FW_PROFILE2_DOMAIN = 1,
        NET_FW_PROFILE2_PRIVATE = 2,
        NET_FW_PROFILE2_PUBLIC = 4,
        NET_FW_PROFILE2_ALL = 0x7fffffff
    }

    public interface INetFwRule
    {
        string Name { get; set; }
        string ApplicationName { get; set; }
        int Protocol { get; set; }
        string LocalPorts { get; set; }
        NET_FW_RULE_DIRECTION_ Direction { get; set; }
        NET_FW_ACTION_ Action { get; set; }
        int Profiles { get; set; }
        bool Enabled { get; set; }
    }

    public interface INetFwRules : IEnumerable
    {
        int Count { get; }
        void Add(INetFwRule rule);
        void Remove(string name);
    }

    public interface INetFwPolicy2
    {
        INetFwRules Rules { get; }
    }

    public interface INetFwMgr
    {
        void IsPortAllowed(string imageFileName, NET_FW_IP_VERSION_ ipVersion, int portNumber, string localAddress,
                           NET_FW_IP_PROTOCOL_ ipProtocol, out object allowed, out object restricted);
    }

    public class NetFwRule : INetFwRule
    {
        public NetFwRule()
        {
            Protocol = (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY;
            LocalPorts = "*";
            Direction = NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN;
            Action = NET_FW_ACTION_.NET_FW_ACTION_ALLOW;
            Profiles = (int)NET_FW_PROFILE_TYPE2_.NET_FW_PROFILE2_ALL;
        }

        public string Name { get; set; }
        public string ApplicationName { get; set; }
        public int Protocol { get; set; }
        public string LocalPorts { get; set; }
        public NET_FW_RULE_DIRECTION_ Direction { get; set; }
        public NET_FW_ACTION_ Action { get; set; }
        public int Profiles { get; set; }
        public bool Enabled { get; set; }
    }

    /// <summary>The machine's rule table; Remove takes out every rule of that name.</summary>
    public class NetFwRules : INetFwRules
    {
        internal static readonly List<INetFwRule> All = new List<INetFwRule>();

        public int Count
        {
            get { lock (All) return All.Count; }
        }

        public void Add(INetFwRule rule)
        {
            lock (All) All.Add(rule);
        }

        public void Remove(string name)
        {
            lock (All) All.RemoveAll(r => r.Name == name);
        }

        public IEnumerator GetEnumerator()
        {
            lock (All) return All.ToList().GetEnumerator();
        }
    }

    public class NetFwPolicy2 : INetFwPolicy2
    {
        public INetFwRules Rules
        {
            get { return new NetFwRules(); }
        }
    }

    /// <summary>
    /// A port is allowed when an enabled inbound allow rule covers its protocol and port and is
    /// not tied to another program than the one asked about.
    /// </summary>
    public class NetFwMgr : INetFwMgr
    {
        public void IsPortAllowed(string imageFileName, NET_FW_IP_VERSION_ ipVersion, int portNumber, string localAddress,
                                  NET_FW_IP_PROTOCOL_ ipProtocol, out object allowed, out object restricted)
        {
            List<INetFwRule> rules;
            lock (NetFwRules.All) rules = NetFwRules.All.ToList();
            // Unlike the Windows firewall, this check ignores ipVersion and localAddress, so a
            // rule matches whatever IP version or local address is asked about.
            allowed = rules.Any(r => r.Enabled
                                     && r.Direction == NET_FW_RULE_DIRECTION_.NET_FW_RULE_DIR_IN
                                     && r.Action == NET_FW_ACTION_.NET_FW_ACTION_ALLOW
                                     && (r.Protocol == (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_ANY || r.Protocol == (int)ipProtocol)
                                     && CoversPort(r.LocalPorts, portNumber)
                                     && (r.ApplicationName == null || string.Equals(r.ApplicationName, imageFileName, StringComparison.OrdinalIgnoreCase)));
            // This stub always reports restricted as false, whereas Windows sets it when the port
            // is open only to some remote addresses.
            restricted = false;
        }

        private static bool CoversPort(string ports, int port)
        {
            if (string.IsNullOrEmpty(ports) || ports == "*")
            {
                return true;
            }
            foreach (string part in ports.Split(','))
            {
                string[] range = part.Trim().Split('-');
                int low, high;
                if (int.TryParse(range[0], out low) && int.TryParse(range[range.Length - 1], out high) && low <= port && port <= high)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
