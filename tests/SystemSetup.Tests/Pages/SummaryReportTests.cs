/*
 * Renders the 7-mode and cluster summary templates to HTML strings and checks that settings placed
 * in the model show up in the text. The 7-mode report takes a SevenModeSystem in its constructor.
 * The cluster report reads its ClusterContext from a Session dictionary under the key "Cluster",
 * and Initialize is called before TransformText. The asserts are substring checks, so they pin
 * what is shown but not where it appears on the page.
 */
using System.Collections.Generic;
using System.Net;
using DataONTAP.C.Types.LicenseV2;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.ClusterMode;
using Xunit;
using static DataONTAP.SystemSetup.Tests.Pages.SevenModeSystems;

namespace DataONTAP.SystemSetup.Tests.Pages
{
    /// <summary>
    /// The HTML reports the summary pages write next to the log, from the settings as the pages
    /// left them in the wizard model.
    /// </summary>
    public class SummaryReportTests
    {
        /// <summary>
        /// Both controllers share one discovery address. The configured interface e0a, with its
        /// data address, subnet and gateway, carries the values the report is checked for.
        /// </summary>
        private static ControllerContext Configured(string serialNumber, string name, string address)
        {
            var controller = Controller(serialNumber, "127.9.1.1");
            controller.Config.SystemName = name;
            controller.Config.DnsDomainName = "example.com";
            controller.Config.ConfiguredInterface = "e0a";
            controller.Config.DataAddress["e0a"] = IPAddress.Parse(address);
            controller.Config.DataSubnet["e0a"] = IPAddress.Parse("255.255.255.0");
            controller.Config.DataDefaultGateway = IPAddress.Parse("127.9.1.254");
            return controller;
        }

        [Fact]
        public void TheSevenModeReportHoldsBothControllersAndTheShare()
        {
            var system = new SevenModeSystem();
            var primary = Configured("700001", "filer1", "127.9.1.11");
            // Only the primary gets a CIFS share, so the UNC path in the report is built from its
            // data address and share name.
            primary.Config.EnableCifs = true;
            primary.Config.CifsShareName = "share1";
            system.Add(primary);
            system.Add(Configured("700002", "filer2", "127.9.1.12"));
            system.AutoSupportIsEnabled = true;
            system.AutoSupportTestState = AutoSupportTestState.Tested;

            var html = new SummaryReportTemplate(system).TransformText();

            // Each system name and the DNS domain appear joined as a fully qualified name.
            Assert.Contains("filer1.example.com", html);
            Assert.Contains("filer2.example.com", html);
            Assert.Contains("700002", html);
            Assert.Contains("127.9.1.12", html);
            Assert.Contains("255.255.255.0", html);
            Assert.Contains("127.9.1.254", html);
            Assert.Contains(@"\\127.9.1.11\share1", html);
            // This exact markup ties the AutoSupport row to showing Enabled when AutoSupport is
            // enabled and tested.
            Assert.Contains("<td>AutoSupport</td><td><strong>Enabled</strong>", html);
        }

        [Fact]
        public void TheClusterReportHoldsTheClusterAndItsNodes()
        {
            // LicenseStatuses gets an empty list, so no license is listed in this report.
            var cluster = new ClusterContext { TimeZone = "GMT", LicenseStatuses = new List<LicenseV2StatusInfo>() };
            cluster.Config.ClusterName = "cluster1";
            cluster.Config.ClusterMgmtAddress = IPAddress.Parse("127.9.2.10");
            cluster.Config.MgmtSubnetMask = IPAddress.Parse("255.255.255.0");
            cluster.Config.MgmtDefaultGateway = IPAddress.Parse("127.9.2.254");
            cluster.Config.DnsDomainName = "example.com";
            cluster.Config.DnsServers.Add(IPAddress.Parse("127.9.2.53"));
            cluster.Config.VserverName = "svm1";
            cluster.Config.VserverPrimaryAddress = IPAddress.Parse("127.9.2.20");
            cluster.Config.EnableNfs = true;
            cluster.Config.NfsExportName = "export1";
            // String concatenation gives node names cluster1-01 and cluster1-02, and management
            // addresses ending in 11 and 12.
            foreach (var node in new[] { "1", "2" })
            {
                var context = new ClusterNodeContext { Info = new ControllerInfo() };
                context.Config.NodeName = "cluster1-0" + node;
                context.Config.NodeMgmtAddress = IPAddress.Parse("127.9.2.1" + node);
                cluster.Add(context);
            }
            // Initialize runs after Session is set, because the template takes its cluster from
            // the session.
            var report = new ClusterSummaryReportTemplate { Session = new Dictionary<string, object> { { "Cluster", cluster } } };
            report.Initialize();

            var html = report.TransformText();

            Assert.Contains("cluster1", html);
            Assert.Contains("127.9.2.10", html);
            Assert.Contains("cluster1-02", html);
            Assert.Contains("127.9.2.12", html);
            Assert.Contains("127.9.2.53", html);
            Assert.Contains("svm1", html);
            // With no CIFS server to name it, the export is reached by the data address.
            Assert.Contains("127.9.2.20:/export1", html);
        }
    }
}
