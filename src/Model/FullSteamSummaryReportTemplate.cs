using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DataONTAP.Api;
using DataONTAP.C.Types.Net;
using net = System.Net;
using System.Web;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.Api.Cluster.Aggr;

namespace DataONTAP.SystemSetup.Model
{
	[GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "11.0.0.0")]
	public class FullSteamSummaryReportTemplate : ClusterSummaryReportTemplateBase
	{
		// We define these here, because the auto-generated code yields warning
		private static readonly StringResource Enabled = "Enabled";
        private static readonly StringResource NotEnabled = "Not enabled";
        private static readonly StringResource NotConfigured = "Not configured";
		private static readonly StringResource WithFlashPoolCache = "with {0} Flash Pool cache";
		private static readonly StringResource UnableToReachSmtpDestination = "Configured AutoSupport, but unable to reach mail server, verify internet connectivity and/or mail server details";
		private static readonly StringResource UnableToReachHttpDestination = "Configured AutoSupport, but unable to reach HTTP destination. Verify internet connectivity.";
		private static readonly StringResource UnableToDetermineAsupStatus = "Configured AutoSupport, but unable to verify configuration. Verify AutoSupport configuration using System Manager.";

		// do not change to readonly, the template service initialization doesn't initialize this as it should
        private ClusterContext _ClusterField;

		private string GetClusterName()
		{
			return Cluster.Config.ClusterName;
		}

		private IEnumerable<ClusterNodeContext> GetNodes()
		{
			return Cluster.Nodes;
		}

		private string GetClusterLifAddress()
		{
			var iface = Cluster.NetInterfaces.FirstOrDefault(
				i => i.InterfaceName == "cluster_mgmt");

			if (iface != null)
			{
				return iface.Address.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		private string GetNodeLifAddress(ClusterNodeContext node)
		{
			if (node.Info != null && node.Info.Address != null)
			{
				return node.Info.Address.ToString();
			}

			return string.Empty;
		}

		private string GetDNSServer(int index)
		{
			if (index < Cluster.Config.DnsServers.Count)
			{
				return Cluster.Config.DnsServers[index].ToString();
			}

			return string.Empty;
		}

		private string ClusterAdministratorUser
		{
			get
			{
				// We enforce username 'admin' for cluster administrator
				return "admin";
			}
		}

		private string VserverAddress
		{
			get
			{
				if (Cluster.Config.VserverPrimaryAddress != null)
				{
					return Cluster.Config.VserverPrimaryAddress.ToString();
				}

				return string.Empty;
			}
		}

		private string VserverNetworkMask
		{
			get
			{
				if (Cluster.Config.VserverNetworkMask != null)
				{
					return Cluster.Config.VserverNetworkMask.ToString();
				}

				return string.Empty;
			}
		}

		private string VserverGateway
		{
			get
			{
				if (Cluster.Config.VserverGateway != null)
				{
					return Cluster.Config.VserverGateway.ToString();
				}

				return string.Empty;
			}
		}

		private string VserverSubnetName
		{
			get
			{
				return Cluster.Config.DefaultDataManagementNetwork.Name;
			}
		}

		private string VserverIscsiSubnets
		{
			get
			{
				if (Cluster.Config.IscsiAccessNetworks != null && Cluster.Config.IscsiAccessNetworks.Count > 0)
				{
					return Cluster.Config.IscsiAccessNetworks.Select(n => n.Name).StringJoin("<br>");
				}
				else
				{
					return "";
				}
			}
		}

		private IEnumerable<Subnet> GetSubnets()
		{
			return Cluster.Config.Subnets;
		}

		private IEnumerable<Subnet> GetSubnets(SubnetType type)
		{
			return Cluster.Config.Subnets.Where(s => (s.Type & type) != 0);
		}

		private bool HasIscsiLifs(Subnet subnet)
		{
			return !subnet.IscsiInterfacesInfo.IsNullEmptyOrDefault();
		}

		private string GetNetmask(Subnet subnet)
		{
			if (subnet == null || subnet.NetmaskOrPrefix == null)
			{
				return string.Empty;
			}

			return subnet.NetmaskOrPrefix.ToString();
		}

		private string GetGateway(Subnet subnet)
		{
			if (subnet == null || subnet.GatewayAddress == null)
			{
				return string.Empty;
			}

			return subnet.GatewayAddress.ToString();
		}

		private IEnumerable<IGrouping<string, NetPortInfo>> GetPortGroups(Subnet subnet)
		{
			var q = from port in subnet.Ports
					group port by port.Node;
			return q;
		}

		private string GetMtu(Subnet subnet)
		{
			return subnet.MtuSize.ToString(CultureInfo.InvariantCulture);
		}

		private string MgmtNetworkMask
		{
			get
			{
				Subnet subnet = GetSubnets(SubnetType.Management).FirstOrDefault();
				return GetNetmask(subnet);
			}
		}

		private bool IsNtpConfigured()
		{
            return Cluster.IsNtpConfigured;
		}

		private string GetPreferredNtpServer()
		{
            return Cluster.NtpServerPreferred ?? string.Empty;
		}

		private string GetAlternateNtpServer()
		{
            return Cluster.NtpServerAlternate ?? string.Empty;
		}

		private bool IsServiceProcessorConfigured()
		{
			return Cluster.Config.ConfigureServiceProcessor ;
		}

		private Dictionary<string, string> GetConfiguredServiceProcessorIPAddress()
		{
			return Cluster.ServiceProcessorConfiguredIpAddresses;
		}

		private string MgmtGateway
		{
			get
			{
				Subnet subnet = GetSubnets(SubnetType.Management).FirstOrDefault();
				return GetGateway(subnet);
			}
		}

        private IList<AggregateReportInfo> GetAggregates()
        {
            var clusterDiskCounts = Cluster.DiskCounts;

			if (clusterDiskCounts == null || clusterDiskCounts.Aggregates == null)
			{
				return new List<AggregateReportInfo>();
            }

            return clusterDiskCounts.GetDataAggregates()
                .Select(a =>
						new AggregateReportInfo
						{
							Name = a.AggregateName,
							Capacity = Convert.ToInt64(a.AggrSpaceAttributes.SizeTotal).FormatDataSize()
                        })
                .ToList();
        }
        
        private string SsdCapacity(string aggrName)
        {
            var aggr = Cluster.DiskCounts.Aggregates
                .First(a => a.AggregateName == aggrName);

            if (aggr != null && aggr.AggrSpaceAttributes.HybridCacheSizeTotal.HasValue)
            {
                var ssdCapacitySize = Convert.ToInt64(aggr.AggrSpaceAttributes.HybridCacheSizeTotal);
                if (ssdCapacitySize > 0)
                {
                    return WithFlashPoolCache.Format(ssdCapacitySize.FormatDataSize());
                }
            }

            return 
                    string.Empty;
		}

		private string ShareName
		{
			get
			{
				if (!Cluster.Config.EnableCifs) {
					return NotEnabled;
				} else {
					if (string.IsNullOrEmpty(Cluster.Config.CifsShareName)) {
						return Enabled;
					} else {
						return string.Format(@"\\{0}\{1}", Cluster.Config.VserverName, Cluster.Config.CifsShareName);
					}
				}
			}
		}

		private string ShareSize
		{
			get
			{
				if (Cluster.Config.EnableCifs && !string.IsNullOrEmpty(Cluster.Config.CifsShareName))
				{
					return Cluster.Config.CifsShareSize.FormatDataSize();
				}
				else
				{
					return string.Empty;
				}
			}
		}

		private string ExportName
		{
			get
			{
				if (!Cluster.Config.EnableNfs) {
					return NotEnabled;
				} else {
					if (string.IsNullOrEmpty(Cluster.Config.NfsExportName)) {
						return Enabled;
					} else {
						// if CIFS not enabled, use server IP in export path
						string export = Cluster.Config.EnableCifs || Cluster.Config.VserverPrimaryAddress == null ? Cluster.Config.VserverName : Cluster.Config.VserverPrimaryAddress.ToString();
						return string.Format(@"{0}:/{1}", export, Cluster.Config.NfsExportName);
					}
				}
			}
		}

		private string ExportSize
		{
			get
			{
				if (Cluster.Config.EnableNfs && !string.IsNullOrEmpty(Cluster.Config.NfsExportName))
				{
					return Cluster.Config.NfsExportSize.FormatDataSize();
				}
				else
				{
					return string.Empty;
				}
			}
		}

		private string VolumeName
		{
			get
			{
				if (!Cluster.Config.EnableIscsi) {
					return NotEnabled;
				} else {
					if (string.IsNullOrEmpty(Cluster.Config.IscsiVolumeName)) {
						return Enabled;
					} else {
						return Cluster.Config.IscsiVolumeName;
					}
				}
			}
		}

		private string VolumeSize
		{
			get
			{
				if (Cluster.Config.EnableIscsi && !string.IsNullOrEmpty(Cluster.Config.IscsiVolumeName))
				{
					return Cluster.Config.IscsiVolumeSize.FormatDataSize();
				}
				else
				{
					return string.Empty;
				}
			}
		}

		private string OnCommandUrl
		{
			get
			{
				return "https://" + GetClusterLifAddress();
			}
		}

		private static NetInterfaceInfo GetIscsiInterfaceBySubnetAndNode(Subnet subnet, ClusterNodeContext node)
		{
			if (subnet.IscsiInterfacesInfo == null) {
				return null;
			}
			var iface = subnet.IscsiInterfacesInfo
									.FirstOrDefault(i => i.CurrentNode == node.Name);

			return iface;
		}

		private static string GetIscsiAddress(NetInterfaceInfo iface)
		{
			return iface == null ? NotConfigured.ToString() : iface.Address;
		}

        private string AutosupportStatus()
        {
            const string enabled = "Enabled";
            const string disabled = "Disabled";
            if (!Cluster.AutoSupportIsEnabled)
            {
                return disabled;
            }
            if (Cluster.AutoSupportValidated)
            {
                return enabled;
            } 
            if (Cluster.AutoSupportTestState == AutoSupportTestState.Tested)
            {
                return enabled;
            }
            if (Cluster.AutoSupportTestState == AutoSupportTestState.Failed)
            {
                var protocol = Cluster.Config.Transport;
                return (protocol == ClusterConfig.AsupTransportProtocols.Smtp)
                    ? UnableToReachSmtpDestination
                    : UnableToReachHttpDestination;
            }

            // Here we are unable to determined the result of the test, configuration could be invalid with/without sending the AutoSupport message.
            return UnableToDetermineAsupStatus;
        }

        private string AutosupportTransport()
        {
            const string email = "Email";
            const string https = "HTTPS";
            var protocol = Cluster.Config.Transport;
            if (protocol == ClusterConfig.AsupTransportProtocols.Smtp)
            {
                return email;
            }
            return https;
        }

        private string EmsNotifyMethod()
        {
            const string email = "Email";
            const string snmp = "SNMP trap";
            const string syslog = "Syslog server";

            switch (Cluster.Config.NotifyMethod)
            {
                case ClusterConfig.EMSNotifyProtocols.Smtp:
                    return email;
                case ClusterConfig.EMSNotifyProtocols.Snmp:
                    return snmp;
                case ClusterConfig.EMSNotifyProtocols.Syslog:
                    return syslog;
                default:
                    return string.Empty;
             }
        }

		private string EmsStatus()
		{
            const string enabled = "Enabled";
            const string disabled = "Disabled";

            return Cluster.EmsIsEnabled ? enabled : disabled;
		}

        public string EmailAddresses()
        {
            return String.Join(",", Cluster.Config.NotifyUsers.ToArray());
        }

        private string GetLicenses()
        {
            if (Cluster.LicenseStatuses != null && Cluster.LicenseStatuses.Count > 0)
            {
				return String.Join(", ", Cluster.LicenseStatuses
												.Where(status => status.Method != "none")
												.Select(status => 
                                                        string.Format("{0}", status.Package))
                                                .ToArray());
            }
            else
            {
                return "No licenses added.";
            }
        }

		private string IPv6PrefixLength
		{
			get { return WinDHCP.Library.IPAddressUtils.IPV6_PREFIX_LENGTH.ToString(); }
		}

		public virtual string TransformText()
		{
			Write("\r\n<!DOCTYPE html>\r\n<html>\r\n\r\n<head>\r\n\r\n<title></title>\r\n\r\n<style>\r\nhtml {\r\n    overflow: auto;\r\n}\r\n\r\nbody {\r\n    font-family: Arial;\r\n    color: #333333;\r\n}\r\n\r\nh1 {\r\n    font-size: 10.25pt;\r\n    font-weight: bold;\r\n    margin-bottom: 1.5em;\r\n}\r\n\r\nh2 {\r\n    font-size: 10.25pt;\r\n    font-weight: normal;\r\n    margin-top: 1em;\r\n    margin-bottom: -.2em;\r\n}\r\n\r\np {\r\n    font-size: 8.25pt;\r\n}\r\n\r\nhr {\r\n    border: 0px;\r\n    color: #cccccc;\r\n    background-color: #cccccc;\r\n    height: 1px;\r\n}\r\n\r\nli {\r\n    font-size: 8.25pt;\r\n}\r\n\r\ntable {\r\n    border-collapse: true;\r\n    margin-left: 35px;\r\n}\r\n\r\ntable.nested {\r\n    margin-left: 0;\r\n}\r\n\r\ntd {\r\n    font-size: 8.25pt;\r\n    padding: 0em 0.1em 0.3em 5em;\r\n    vertical-align: top;\r\n}\r\n\r\ntd:first-child {\r\n    width: 17em;\r\n    max-width: 17em;\r\n    word-wrap: break-word;\r\n    padding: 0em 0.1em 0.3em 0.1em;\r\n}\r\n\r\ntable.nested td, table.nested td:first-child {\r\n    padding: 0em 0.1em 0.3em 0.1em;\r\n}\r\n\r\ntable.nested td {\r\n    min-width: 7em;\r\n}\r\n\r\ntable.nested td:first-child {\r\n    width: 12em;\r\n    max-width: 12em;\r\n    word-wrap: break-word;\r\n}\r\n\r\n#nextSteps td:first-child {\r\n    width: 50%;\r\n}\r\n\r\n.indent {\r\n    padding-left: 1em;\r\n}\r\n\r\n.separator {\r\n    height: 1em;\r\n}\r\n\r\n</style>\r\n\r\n</head>\r\n\r\n<body>\r\n\r\n  <h2>Cluster</h2>\r\n  <hr/>\r\n   <table>\r\n    <tr>\r\n        <td></td>\r\n        <td>Name</td>\r\n        <td>IP address</td>\r\n    </tr>\r\n    <tr>\r\n        <td>Cluster</td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(GetClusterName()));
			Write("</strong></td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(GetClusterLifAddress()));
			Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Node(s)</td>\r\n        ");

			ClusterNodeContext firstNode = GetNodes().First();
			Write("        <td><strong class=\"indent\">");
			Write(ToStringHelper.ToStringWithCulture(firstNode.Name));
			Write("</strong></td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(GetNodeLifAddress(firstNode)));
			Write("</strong></td>\r\n    </tr>\r\n");

			foreach (ClusterNodeContext node in GetNodes().Skip(1))
			{
				Write("    <tr>\r\n        <td></td>\r\n        <td><strong class=\"indent\">");
				Write(ToStringHelper.ToStringWithCulture(node.Name));
				Write("</strong></td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(GetNodeLifAddress(node)));
				Write("</strong></td>\r\n    </tr>\r\n");
			}

			Write("    <tr class=\"separator\"></tr>\r\n\t");
			if (StringExtensionMethods.ToIPAddress(MgmtGateway).AddressFamily == net.Sockets.AddressFamily.InterNetwork)
			{
				Write("    <tr>\r\n        <td>Network mask</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(MgmtNetworkMask));
				Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n\t");
			}
			Write("\t");
			if (StringExtensionMethods.ToIPAddress(MgmtGateway).AddressFamily == net.Sockets.AddressFamily.InterNetworkV6)
			{
				Write("    <tr>\r\n        <td>Prefix length</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(IPv6PrefixLength));
				Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n\t");
			}
			Write("    <tr>\r\n        <td>Gateway</td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(MgmtGateway));
			Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Domain name</td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(Cluster.Config.DnsDomainName));
			Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Preferred DNS server</td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(GetDNSServer(0)));
			Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Alternate DNS server</td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(GetDNSServer(1)));
			Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Cluster administrator user</td>\r\n        <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(ClusterAdministratorUser));
			Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n\t");
			if (IsNtpConfigured())
			{
				Write("\t<tr>\r\n        <td>Preferred NTP server</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(GetPreferredNtpServer()));
				Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n\t<tr>\r\n        <td>Alternate NTP server</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(GetAlternateNtpServer()));
				Write("</strong></td>\r\n        <td></td>\r\n    </tr>\r\n\t");
			}
			Write("   </table>\r\n\r\n  <h2>Networks</h2>\r\n  <hr/>\r\n  <table>\r\n    ");

			foreach (Subnet subnet in GetSubnets())
			{
				Write("        <tr>\r\n            <td>\r\n                <strong>");
				Write(ToStringHelper.ToStringWithCulture(subnet.Name));
				Write("</strong>\r\n            </td>\r\n            <td></td>\r\n            <td></td>\r\n        </tr>\r\n        <tr>\r\n            <td>Roles:</td>\r\n            <td>\r\n                ");
				foreach (string role in EnumExtensionMethods.GetFlagDescriptions(subnet.Type))
				{
					Write("                    <strong>");
					Write(ToStringHelper.ToStringWithCulture(role));
					Write("</strong><br>\r\n                ");
				}
				Write("            </td>\r\n            <td rowspan=\"4\">\r\n                Ports:<br>\r\n                <table class=\"nested subnet-ports\">\r\n                    ");
				foreach (IGrouping<string, NetPortInfo> portGroup in GetPortGroups(subnet))
				{
					Write("                    <tr>\r\n                        <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(portGroup.Key));
					Write("</strong></td>\r\n                        <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(portGroup.Select(p => p.Port).StringJoin(", ")));
					Write("</strong></td>\r\n                    </tr>\r\n                    ");
				}
				Write("                </table>\r\n                <br>\r\n                MTU: <strong>");
				Write(ToStringHelper.ToStringWithCulture(GetMtu(subnet)));
				Write("</strong>\r\n            </td>\r\n        </tr>\r\n        <tr>\r\n            <td>IP address ranges:</td>\r\n            <td>\r\n                ");
				Write(ToStringHelper.ToStringWithCulture(subnet.IpRanges
					.Select(range => "<strong><nobr>" + range.ToOntapString() + "</nobr></strong>")
					.StringJoin("<br>")));
				Write("\r\n            </td>\r\n        </tr>\r\n\t\t");
				if (subnet.AddressFamily == net.Sockets.AddressFamily.InterNetwork)
				{
					Write("        <tr>\r\n            <td>Network mask:</td>\r\n            <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(GetNetmask(subnet)));
					Write("</strong></td>\r\n        </tr>\r\n\t\t");
				}
				Write("\t\t");
				if (subnet.AddressFamily == net.Sockets.AddressFamily.InterNetworkV6)
				{
					Write("        <tr>\r\n            <td>Prefix length:</td>\r\n            <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(IPv6PrefixLength));
					Write("</strong></td>\r\n        </tr>\r\n\t\t");
				}
				Write("        <tr>\r\n            <td>Gateway:</td>\r\n            <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(GetGateway(subnet)));
				Write("</strong></td>\r\n        </tr>\r\n        <!-- if you add or remove rows, make sure to update the ports rowspan -->\r\n        <tr class=\"separator\"></tr>\r\n    ");
			}
			Write("  </table>\r\n\r\n  ");

			if (IsServiceProcessorConfigured())
			{
				Write("  <h2>Service Processor</h2>\r\n  <hr />\r\n  <table>\r\n      <tr>\r\n        <td>Node(s)</td>\r\n\t\t<td>Name</td>\r\n\t\t<td>IPAddress</td>\r\n      </tr>\r\n\t  ");
				foreach (KeyValuePair<string, string> processor in GetConfiguredServiceProcessorIPAddress())
				{
					Write("\t\t  <tr>\r\n\t\t\t<td/>\r\n            <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(processor.Key));
					Write("</strong></td>\r\n\t\t\t<td><strong>");
					Write(ToStringHelper.ToStringWithCulture(processor.Value));
					Write("</strong></td>\r\n\t\t  </tr>\r\n\t\t");
				}
				Write("  </table>\r\n  ");
			}

			Write("\r\n\r\n  <h2>Support</h2>\r\n  <hr />\r\n   <table>\r\n\t\t<tr>\r\n\t\t\t<td><strong>AutoSupport</strong></td><td></td>\r\n\t\t</tr>\r\n\t\t<tr>\r\n\t\t\t<td>Status</td><td><strong>");
			Write(ToStringHelper.ToStringWithCulture(AutosupportStatus()));
			Write("</strong></td>\r\n\t\t</tr>\r\n\t</table>\r\n\t");
			if (Cluster.AutoSupportIsEnabled)
			{
				Write("\t<table>\r\n\t\t<tr>\r\n\t\t\t<td>Connection method</td><td><strong>");
				Write(ToStringHelper.ToStringWithCulture(AutosupportTransport()));
				Write("</strong></td>\r\n\t\t</tr>\r\n   </table>\r\n   ");
				if (Cluster.Config.Transport == ClusterConfig.AsupTransportProtocols.Smtp)
				{
					Write("\t\t<table>\r\n\t\t\t<tr>\r\n\t\t\t\t<td>Mail server</td><td><strong>");
					Write(ToStringHelper.ToStringWithCulture(Cluster.Config.MailHosts[0].Host));
					Write("</strong></td>\r\n\t\t\t</tr>\r\n\t\t</table>\r\n\t\t");
					if (Cluster.Config.MailHosts[0].CredentialsRequired)
					{
						Write("\t\t\t<table>\r\n\t\t\t\t<tr>\r\n\t\t\t\t\t<td>User name</td><td><strong>");
						Write(ToStringHelper.ToStringWithCulture(Cluster.Config.MailHosts[0].UserName));
						Write("</strong></td>\r\n\t\t\t\t</tr>\r\n\t\t\t</table>\r\n\t\t");
					}
					Write("\t");
				}
				else if (Cluster.Config.ProxyEnabled)
				{
					Write("\t\t<table>\r\n\t\t\t<tr>\r\n\t\t\t\t<td>Proxy server</td><td><strong>");
					Write(ToStringHelper.ToStringWithCulture(Cluster.Config.ProxyHost.Host));
					Write("</strong></td>\r\n\t\t\t</tr>\r\n\t\t</table>\r\n\t");
				}
			}
			Write("  <table>\r\n      <tr>\r\n        <td></td><td></td>\r\n      </tr>\r\n      <tr>\r\n        <td>Licensed packages</td><td><strong>");
			Write(ToStringHelper.ToStringWithCulture(GetLicenses()));
			Write("</strong> </td>\r\n      </tr>\r\n  </table>\r\n\r\n  <table>\r\n\t<tr class=\"separator\"></tr>\r\n\t<tr>\r\n\t\t<td><strong>Critical alerts</strong></td><td></td>\r\n\t</tr>\r\n\t<tr>\r\n\t\t<td>Status</td><td><strong>");
			Write(ToStringHelper.ToStringWithCulture(EmsStatus()));
			Write("</strong></td>\r\n\t</tr>\r\n  </table>\t\r\n  \r\n  ");
			if (Cluster.EmsIsEnabled)
			{
				Write("\t\r\n\t  <table>\r\n\t\t<tr>\r\n\t\t\t<td>Notify method</td><td><strong>");
				Write(ToStringHelper.ToStringWithCulture(EmsNotifyMethod()));
				Write("</strong></td>\r\n\t\t</tr>\r\n\t  </table>\r\n  \r\n\t  ");
				if (EmsNotifyMethod() == "Email")
				{
					Write("\t  <table>\r\n\t\t<tr>\r\n\t\t\t<td>Mail server</td><td><strong>");
					Write(ToStringHelper.ToStringWithCulture(Cluster.Config.MailHosts[0].Host));
					Write("</strong></td>\r\n\t\t</tr>\r\n\t\t<tr>\r\n\t\t\t<td>Email addresses</td><td><strong>");
					Write(ToStringHelper.ToStringWithCulture(EmailAddresses()));
					Write("</strong></td>\r\n\t\t</tr>\r\n\t  </table>\r\n\t  ");
				}
				Write("  \r\n\t  ");
				if (EmsNotifyMethod() == "SNMP trap")
				{
					Write("\t  <table>\t\t\r\n\t\t<tr>\r\n\t\t\t<td>SNMP server</td><td><strong>");
					Write(ToStringHelper.ToStringWithCulture(Cluster.Config.SNMPServer.ToString()));
					Write("</strong></td>\r\n\t\t</tr>\r\n\t\t<tr>\r\n\t\t\t<td>SNMP community name</td><td><strong>");
					Write(ToStringHelper.ToStringWithCulture(Cluster.Config.SNMPCommunity));
					Write("</strong></td>\r\n\t\t</tr>\r\n\t  </table>\r\n\t  ");
				}
				Write("\r\n\t  ");
				if (EmsNotifyMethod() == "Syslog server")
				{
					Write("\t  <table>\t\t\r\n\t\t<tr>\r\n\t\t\t<td>Syslog server</td><td><strong>");
					Write(ToStringHelper.ToStringWithCulture(Cluster.Config.SyslogServer.ToString()));
					Write("</strong></td>\r\n\t\t</tr>\r\n\t  </table>\r\n\t  ");
				}
				Write("  ");
			}

			Write("  \r\n  <h2>Storage</h2>\r\n  <hr/>\r\n\r\n    ");
			if (GetAggregates().Count == 0)
			{
				Write("    <table>\r\n        <tr><td>No aggregates created</td> <td></td></tr>\r\n    </table>\r\n  ");
			}
			Write("    ");
			if (GetAggregates().Count != 0)
			{
				Write("  <table>\r\n    <tr><td>Aggregate(s) created </td></tr>\r\n    ");
				foreach (AggregateReportInfo aggregate in GetAggregates())
				{
					Write("        <tr>\r\n            <td>");
					Write(ToStringHelper.ToStringWithCulture(aggregate.Name));
					Write("</td>\r\n            <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(aggregate.Capacity));
					Write("</strong> ");
					Write(ToStringHelper.ToStringWithCulture(SsdCapacity(aggregate.Name)));
					Write("</td>\r\n        </tr>\r\n    ");
				}
				Write("  </table>\r\n  ");
			}

			Write("\r\n  <h2>Virtual Machine</h2>\r\n  <hr/>\r\n\r\n  ");
			if (!Cluster.IsVserverCreated)
			{
				Write("  <table>\r\n    <tr><td>No storage virtual machine created</td></tr>\r\n  </table>\r\n  ");
			}
			Write("\r\n  ");
			if (Cluster.IsVserverCreated)
			{
				Write("  <table>\r\n    <tr>\r\n        <td>Storage virtual machine name</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(Cluster.VserverName));
				Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Storage virtual machine IP address</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(VserverAddress));
				Write("</strong></td>\r\n    </tr>\r\n\t");
				if (StringExtensionMethods.ToIPAddress(VserverAddress).AddressFamily == net.Sockets.AddressFamily.InterNetwork)
				{
					Write("    <tr>\r\n        <td>Network mask</td>\r\n        <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(VserverNetworkMask));
					Write("</strong></td>\r\n    </tr>\r\n\t");
				}
				Write("\t");
				if (StringExtensionMethods.ToIPAddress(VserverAddress).AddressFamily == net.Sockets.AddressFamily.InterNetworkV6)
				{
					Write("    <tr>\r\n        <td>Prefix length</td>\r\n        <td><strong>");
					Write(ToStringHelper.ToStringWithCulture(IPv6PrefixLength));
					Write("</strong></td>\r\n    </tr>\r\n\t");
				}
				Write("    <tr>\r\n        <td>Gateway</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(VserverGateway));
				Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>Storage virtual machine admin user</td>\r\n        <td><strong>vsadmin</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>SVM management and file access network</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(VserverSubnetName));
				Write("</strong></td>\r\n    </tr>\r\n    <tr>\r\n        <td>iSCSI networks</td>\r\n        <td><strong>");
				Write(ToStringHelper.ToStringWithCulture(VserverIscsiSubnets));
				Write("</strong></td>\r\n    </tr>\r\n  </table>\r\n  ");
			}

			Write("\r\n  <h2>Protocols</h2>\r\n  <hr/>\r\n  <table>\r\n      <tr>\r\n          <td>Windows (SMB or CIFS) share</td>\r\n          <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(ShareName));
			Write("</strong></td>\r\n          <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(ShareSize));
			Write("</strong>\r\n");
			if (Cluster.CifsDedupConfigured)
			{
				Write("          (deduplication enabled)\r\n");
			}
			Write("          </td>\r\n      </tr>\r\n      <tr>\r\n          <td>NFS export</td>\r\n          <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(ExportName));
			Write("</strong></td>\r\n          <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(ExportSize));
			Write("</strong>\r\n");
			if (Cluster.NfsDedupConfigured)
			{
				Write("          (deduplication enabled)\r\n");
			}
			Write("          </td>\r\n      </tr>\r\n      <tr>\r\n          <td>iSCSI LUN volume</td>\r\n          <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(VolumeName));
			Write("</strong></td>\r\n          <td><strong>");
			Write(ToStringHelper.ToStringWithCulture(VolumeSize));
			Write("</strong>\r\n");
			if (Cluster.IscsiDedupConfigured)
			{
				Write("          (deduplication enabled)\r\n");
			}
			Write("          </td>\r\n");
			if (Cluster.Config.EnableIscsi)
			{
				Write("    <tr>\r\n        <td>iSCSI addresses</td>\r\n    </tr>\r\n  ");
				foreach (Subnet iscsiSubnet in GetSubnets(SubnetType.IscsiAccess).Where(s => HasIscsiLifs(s)))
				{
					bool isFirstRow = true;
					foreach (ClusterNodeContext node in GetNodes())
					{
						NetInterfaceInfo iface = GetIscsiInterfaceBySubnetAndNode(iscsiSubnet, node);
						if (iface != null)
						{
							Write(" \r\n         <tr>\r\n         <td><span class=\"indent\">");
							Write(ToStringHelper.ToStringWithCulture(isFirstRow ? iscsiSubnet.Name : "&nbsp;"));
							Write("</span></td>\r\n         <td>");
							Write(ToStringHelper.ToStringWithCulture(node.Name));
							Write("\r\n         <td><strong>");
							Write(ToStringHelper.ToStringWithCulture(GetIscsiAddress(iface)));
							Write("</strong></td>\r\n         </tr>\r\n  ");
							isFirstRow = false;
						}
					}
				}
			}

			Write("      </tr>\r\n  </table>\r\n\r\n  <h2>Next Steps</h2>\r\n  <hr />\r\n  <table id=\"nextSteps\">\r\n      <tr>\r\n          <td><a href=\"");
			Write(ToStringHelper.ToStringWithCulture(OemInfo.HelpUrl));
			Write("\" title=\"");
			Write(ToStringHelper.ToStringWithCulture(OemInfo.HelpUrl));
			Write("\" target=\"_blank\" >Register for support</a></td>\r\n      <tr>\r\n      <tr>\r\n          <td>\r\n              <ul>\r\n              <li>Create a support account</li>\r\n              <li>Register your storage system</li>\r\n              <li>Download licenses you ordered</li>\r\n              </ul> \r\n          </td>\r\n      </tr>\r\n\r\n      <tr>\r\n          <td><a href=\"");
			Write(ToStringHelper.ToStringWithCulture(OnCommandUrl));
			Write("\" title=\"");
			Write(ToStringHelper.ToStringWithCulture(OnCommandUrl));
			Write("\" target=\"_blank\" >Launch OnCommand System Manager</a></td>\r\n      </tr>\r\n      <tr>\r\n          <td>\r\n              <ul>\r\n\t\t\t   ");
			if (!IsServiceProcessorConfigured())
			{
				Write("\t\t\t\t\t<li>Set up the Service Processor's network configuration for each node</li>\r\n\t\t\t  ");
			}
			Write("              <li>Provision additional storage</li>\r\n              <li>Set up data protection</li>\r\n              </ul>\r\n          </td> \r\n      </tr>\r\n  </table>\r\n</body>\r\n\r\n</html>");
			return GenerationEnvironment.ToString();
		}

		private ClusterContext Cluster
		{
			get
			{
				return _ClusterField;
			}
		}

		public virtual void Initialize()
		{
			if (Errors.HasErrors)
			{
				return;
			}

			bool clusterAssigned = false;
			if (Session.ContainsKey("Cluster"))
			{
				if (!typeof(ClusterContext).IsAssignableFrom(Session["Cluster"].GetType()))
				{
					Error("The type 'DataONTAP.SystemSetup.Model.ClusterContext' of the parameter 'Cluster' did not match the type of the data passed to the template.");
				}
				else
				{
					_ClusterField = (ClusterContext)Session["Cluster"];
					clusterAssigned = true;
				}
			}

			if (!clusterAssigned)
			{
				object data = System.Runtime.Remoting.Messaging.CallContext.LogicalGetData("Cluster");
				if (data != null)
				{
					if (!typeof(ClusterContext).IsAssignableFrom(data.GetType()))
					{
						Error("The type 'DataONTAP.SystemSetup.Model.ClusterContext' of the parameter 'Cluster' did not match the type of the data passed to the template.");
						return;
					}
					_ClusterField = (ClusterContext)data;
				}
			}
		}
	}
}
