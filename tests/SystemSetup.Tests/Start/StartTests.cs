using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DataONTAP.SystemSetup.SoftwareUpdate;
using DataONTAP.SystemSetup.Tests.ClusterMode;
using DataONTAP.SystemSetup.UI;
using NetFwTypeLib;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Start
{
    // The firewall stand-in keeps one rule table for the process: these tests run one at a time.
    [Collection("Firewall")]
    public class FirewallTests
    {
        private static INetFwRule[] Rules()
        {
            return new NetFwPolicy2().Rules.Cast<INetFwRule>().ToArray();
        }

        private static int ProgramRules()
        {
            return Rules().Count(r => r.ApplicationName == FirewallService.ApplicationPath);
        }

        private static void ClearRules()
        {
            foreach (var rule in Rules())
            {
                new NetFwPolicy2().Rules.Remove(rule.Name);
            }
        }

        [Fact]
        public void InitAddsTheProgramsRuleOnceAndUninitRemovesIt()
        {
            ClearRules();
            Program.Main(new[] { "/init" });
            Assert.Equal(1, ProgramRules());
            var rule = Rules().Single();
            Assert.Equal(Program.ApplicationName, rule.Name);
            Assert.True(rule.Enabled);
            Assert.Equal(NET_FW_ACTION_.NET_FW_ACTION_ALLOW, rule.Action);

            Program.Main(new[] { "/INIT" });
            Assert.Equal(1, ProgramRules());

            Program.Main(new[] { "/uninit" });
            Assert.Equal(0, ProgramRules());
        }

        [Fact]
        public void CheckFirewallAddsNoRuleWhenDhcpIsAllowedForTheProgram()
        {
            ClearRules();
            new NetFwPolicy2().Rules.Add(new NetFwRule
            {
                Name = "DHCP server", Protocol = (int)NET_FW_IP_PROTOCOL_.NET_FW_IP_PROTOCOL_UDP, LocalPorts = "67", Enabled = true
            });
            Program.SystemSetupApplicationContext.CheckFirewall(true);
            Assert.Equal(0, ProgramRules());

            // The program's own rule from /init lets it through: a start adds no second rule.
            ClearRules();
            Program.Main(new[] { "/init" });
            Program.SystemSetupApplicationContext.CheckFirewall(true);
            Assert.Equal(1, ProgramRules());
            ClearRules();
        }
    }

    public class UpdateCheckTests
    {
        /// <summary>Serves one text on a loopback port for a single request.</summary>
        private static string Serve(string body)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(() =>
            {
                using (var client = listener.AcceptTcpClient())
                using (var stream = client.GetStream())
                {
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    var bytes = Encoding.ASCII.GetBytes(body);
                    var head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + bytes.Length + "\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
                listener.Stop();
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port + "/updates/system_setup.versions";
        }

        [Fact]
        public void FindsTheHighestVersionOfTheFile()
        {
            var newer = new Version(Program.Version.Major + 1, 0, 0, 0);
            var info = new UpdateInfoRetriever().RetrieveUpdateInfo(Serve("1.0.0.0\n" + newer + "\n" + Program.Version + "\n"), 5000);
            Assert.Equal(newer, info.LatestVersion);
            Assert.True(Program.Version.CompareTo(info.LatestVersion) < 0);

            info = new UpdateInfoRetriever().RetrieveUpdateInfo(Serve(Program.Version + "\n"), 5000);
            Assert.Equal(0, Program.Version.CompareTo(info.LatestVersion));
        }

        /// <summary>
        /// The splash screen's update check has found a newer version listed, so the update dialog
        /// is up; the named button is clicked. Returns the splash screen's result. (The splash's own
        /// timer handler names a WPF dialog, so the splash is not run under Mono; its update check
        /// result is handed to it as its worker hands it on.)
        /// </summary>
        private static DialogResult ClickOnUpdateDialog(string button)
        {
            var info = new UpdateInfoRetriever().RetrieveUpdateInfo(Serve(new Version(Program.Version.Major + 1, 0, 0, 0) + "\n"), 5000);
            using (var splash = new SystemSetupSplashScreen())
            {
                typeof(SystemSetupSplashScreen).GetMethod("HandleSoftwareUpdateInfo", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(splash, new object[] { null, new RunWorkerCompletedEventArgs(info, null, false) });
                var dialog = Application.OpenForms.OfType<SoftwareUpdateDialog>().Single();
                dialog.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
                Assert.Empty(Application.OpenForms.OfType<SoftwareUpdateDialog>());
                return splash.DialogResult;
            }
        }

        // Needs Xvfb: the splash screen and the update dialog are WinForms.
        [Fact]
        public void TheUpdateDialogsButtonsCloseIt()
        {
            Assert.Equal(DialogResult.OK, ClickOnUpdateDialog("Continue"));

            // Download: a result other than OK ends the start.
            var util = Util.Instance;
            Util.Instance = new ServiceTests.NoWaitUtil();
            try
            {
                Assert.Equal(DialogResult.Cancel, ClickOnUpdateDialog("Download"));
            }
            finally
            {
                Util.Instance = util;
            }
        }

        [Fact]
        public void AnUnreachableSiteFails()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Assert.ThrowsAny<Exception>(() => new UpdateInfoRetriever().RetrieveUpdateInfo("http://127.0.0.1:" + port + "/x.versions", 2000));
        }
    }
}
