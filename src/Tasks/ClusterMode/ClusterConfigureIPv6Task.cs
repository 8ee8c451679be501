/*
 * Decides whether the cluster needs IPv6 turned on, and turns it on if so. Run first asks the
 * cluster whether IPv6 is already enabled and stops there if it is. Otherwise it scans the
 * configuration for an IPv6 subnet, DNS server or NTP server, and enables IPv6 only when one is
 * found. NTP entries may be host names, so that check can do a DNS lookup from the machine running
 * the setup. Every path that returns reports success.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamNetworksPageView), typeof(ClusterConfigureIPv6Task))]
    public class ClusterConfigureIPv6Task : Task, ITask<ClusterContext>
    {
        public string Description { get { return TaskDescription; } }

        public TaskResult Run(ClusterContext context)
        {
            // A null answer from the cluster is treated as disabled, so the configuration scan
            // below still runs.
            var ipv6enabled = context.Service.Net.IsIPv6Enabled() ?? false;
            _log.InfoFormat("IPv6 is {0} on cluster.", ipv6enabled ? "enabled" : "disabled");
            if (ipv6enabled) { return TaskResult.Success(); }

            // Check subnet families
            var hasIpv6 = CheckSubnets(context) ||
                          CheckDnsServers(context) || CheckNtpServers(context);

            if (!hasIpv6)
            {
                _log.InfoFormat("Found no IPv6 Addresses.");
                return TaskResult.Success();
            }

            _log.InfoFormat("Enabling IPv6 on cluster");
            context.Service.Net.SetIPv6State(true);
            return TaskResult.Success();
        }

        private bool CheckSubnets(ClusterContext context)
        {
            var subnet = context.Config.Subnets.FirstOrDefault(
                s => s.AddressFamily == AddressFamily.InterNetworkV6);
            if (subnet == null) { return false; }

            _log.InfoFormat("Subnet {0} has an IPv6 address family.", subnet.Name);
            return true;
        }

        private bool CheckDnsServers(ClusterContext context)
        {
            // TakeWhile stops at the first null entry, so a server listed after an empty slot is
            // never examined.
            var ip = context.Config.DnsServers.TakeWhile(dns => dns != null).FirstOrDefault(
                dns => dns.AddressFamily == AddressFamily.InterNetworkV6);
            if (ip == null) { return false; }
            
            // The label is Primary only when the match is the first list entry; any later match is
            // reported as Secondary.
            _log.InfoFormat("{0} Dns server has an IPv6 address : {1}",
                        context.Config.DnsServers[0].Equals(ip) ? "Primary" : "Secondary", ip);
            return true;
        }

        private bool CheckNtpServers(ClusterContext context)
        {
            var servers = new[] { context.Config.NtpServerMain, context.Config.NtpServerAlternate };

            // An entry counts when it parses as an IPv6 literal, or when it is not an IPv4 literal
            // and resolves to an IPv6 address. Because of TakeWhile, an empty main server means
            // the alternate is never checked.
            var ntpServer = servers.TakeWhile(ntp => !string.IsNullOrEmpty(ntp)).FirstOrDefault(
                ip => IsIpv6IP(ip) || (!IsIPv4IP(ip) && IsIPv6Host(ip)));
            if (ntpServer == null) { return false; }

            _log.InfoFormat("{0} NTP server {1} : {2}",
                context.Config.NtpServerMain == ntpServer ? "Primary" : "Secondary",
                IsIpv6IP(ntpServer) ? "has an IPv6 address" : "resolves to an IPv6 address", ntpServer);
            return true;
        }

        private bool IsIpv6IP(string ip)
        {
            IPAddress ipAddress = null;
            return IPAddress.TryParse(ip, out ipAddress) &&
                   ipAddress.AddressFamily == AddressFamily.InterNetworkV6;
        }

        private bool IsIPv4IP(string ip)
        {
            IPAddress ipAddress = null;
            return IPAddress.TryParse(ip, out ipAddress) &&
                   ipAddress.AddressFamily == AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Returns false rather than throwing when resolution fails, so an unresolvable NTP name
        /// just counts as not IPv6.
        /// </summary>
        private bool IsIPv6Host(string host)
        {
            try
            {
                var addresses = Dns.GetHostAddresses(host);
                addresses?.ToList().ForEach(ip => _log.InfoFormat("{0} resolves to {1}", host, ip));
                return addresses != null && addresses.Any(ip => ip.AddressFamily == AddressFamily.InterNetworkV6);
            }
            catch (Exception e)
            {
                _log.Error(string.Format("Unable to resolve host : {0}", host), e);
            }
            return false;
        }

        public event StatusUpdateHandler StatusUpdated;

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(10);
        }

        private const string TaskDescription = "Configuring IPv6 on cluster.";

        private ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
