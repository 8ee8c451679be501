/*
 * Runs the 7-mode discovery, networking, storage and support flows of SevenModeSetupWorkflow
 * through MonoRunner against SevenModePair, a simulated HA pair. Each test builds its own pair
 * under a distinct loopback prefix and, where needed, fills its settings with
 * EnterNetworkSettings. After the run it checks the simulated controllers directly: etc files,
 * options, disks, volumes, EMS messages and reboot counts. Later flows depend on earlier ones, so
 * storage tests run networking first, just as the wizard does. Failures are checked by unwrapping
 * the failed task to its type and by comparing the exact resource-string error.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service.SevenMode;
using DataONTAP.SystemSetup.Service.SevenMode.ConfigFile;
using DataONTAP.SystemSetup.Tasks.SevenMode;
using DataONTAP.SystemSetup.UI;
using Stubs.Simulator;
using DataONTAP.SystemSetup.Tests.Tasks;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.SevenMode
{
    /// <summary>
    /// The 7-mode flows of SevenModeSetupWorkflow, run by their TaskRunner against a simulated HA pair.
    /// </summary>
    public class SevenModeFlowTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so no workflow state is shared between
        /// tests.
        /// </summary>
        private readonly SevenModeSetupWorkflow _workflow = new SevenModeSetupWorkflow();

        [Fact]
        public void Discovery_orders_the_pair_by_chassis_slot_and_records_the_start()
        {
            var pair = new SevenModePair("127.7.1.");
            // The slots are crossed so that SimB, in slot A, must become the primary node; sorting
            // by discovery order would pick SimA.
            pair.SimA.ChassisSlot = "B";
            pair.SimB.ChassisSlot = "A";

            var result = MonoRunner.Run(_workflow.CreateDiscoveryFlow(), pair.System);

            Assert.True(result.Successful, string.Join("; ", result.Result.Errors));
            Assert.Equal(pair.SimB.SystemId, pair.System.PrimaryNode.SystemId);
            Assert.Contains(pair.System.PrimaryNode.Info.Interfaces, i => i.Name == "e0a" && i.Up);
            // The start is recorded once: one ConfigStarted EMS event on SimA and the usage
            // registry key set on SimB.
            Assert.Equal((int)SystemSetupEmsEvents.ConfigStarted, pair.SimA.EmsMessages.Single().EventId);
            Assert.Equal("1", pair.SimB.Registry["state.usage.SystemSetup.started"]);
        }

        [Fact]
        public void Discovery_fails_when_the_partner_was_not_found()
        {
            var pair = new SevenModePair("127.7.2.");
            // With the partner removed from the model, CheckPartnerTask is the task that fails;
            // Unwrap gets the real task out of the runner's wrapper.
            pair.System.Nodes.RemoveAt(1);

            var result = MonoRunner.Run(_workflow.CreateDiscoveryFlow(), pair.System);

            Assert.False(result.Successful);
            Assert.IsType<CheckPartnerTask>(MonoRunner.Unwrap(result.FailedTask));
        }

        [Fact]
        public void Networking_writes_rc_hosts_and_resolv_conf_and_reboots()
        {
            var pair = new SevenModePair("127.7.3.");
            // The expected values below come from these settings: .20 for filer-a, .21 for its
            // partner, .1 for the gateway and .53 for DNS.
            pair.EnterNetworkSettings();

            var result = MonoRunner.Run(_workflow.CreateNetworkingTaskRunner(true, false), pair.System);

            Assert.True(result.Successful, string.Join("; ", result.Result.Errors) + result.Exception);
            var rc = pair.SimA.ReadFile("/etc/rc");
            // /etc/rc is checked line by line, each with its trailing newline, so a missing
            // separator fails the test.
            Assert.Contains("hostname filer-a\n", rc);
            Assert.Contains("ifconfig e0a inet 127.7.3.20 netmask 255.255.255.0 mediatype auto flowcontrol full partner 127.7.3.21\n", rc);
            Assert.Contains("route add default 127.7.3.1 1\n", rc);
            Assert.Contains("options dns.domainname example.test\n", rc);
            Assert.Contains("127.7.3.21 filer-b filer-b.example.test filer-b-e0a\n", pair.SimB.ReadFile("/etc/hosts"));
            Assert.Equal("nameserver 127.7.3.53\n", pair.SimA.ReadFile("/etc/resolv.conf"));
            Assert.Equal("Secret-123", pair.SimA.Password);
            // The sourced rc gave the controller its new address and name; then it rebooted.
            Assert.Contains("127.7.3.20", pair.SimA.Addresses);
            // Only e0a is configured, so e0b stays without an address after the rc is sourced.
            Assert.Null(pair.SimA.Interfaces.Single(i => i.Name == "e0b").Address);
            Assert.Equal("filer-a", pair.SimA.Name);
            // Exactly one reboot; a second one would show the flow rebooting twice.
            Assert.Equal(1, pair.SimA.RebootCount);
            Assert.False(pair.A.Info.IsFactoryFresh);
            // The flag is set for the storage flow, which later removes the discovery address on
            // e0M.
            Assert.True(pair.A.Config.ShouldClearE0mIP);
        }

        [Fact]
        public void Rewriting_an_etc_file_leaves_nothing_of_the_longer_old_one()
        {
            var pair = new SevenModePair("127.7.11.");
            // The old file is 48 bytes with two nameservers. The new one is 23 bytes, so without
            // truncation 25 bytes of the old second line would remain after the write.
            pair.SimA.Files[SimSevenModeSystem.EtcPath + "resolv.conf"] = Encoding.ASCII.GetBytes("nameserver 127.7.11.153\nnameserver 127.7.11.154\n");

            pair.A.Service.ConfigFile.WriteEtcFile(new ResolvConfFileBuilder { DnsServers = new[] { IPAddress.Parse("127.7.11.53") } }.ToFile());

            Assert.Equal("nameserver 127.7.11.53\n", pair.SimA.ReadFile("/etc/resolv.conf"));
        }

        [Fact]
        public void Storage_builds_the_root_aggregate_and_the_nfs_iscsi_and_cifs_volumes_with_deduplication_on()
        {
            // The version comes first, then the licences installed on the pair.
            var pair = new SevenModePair("127.7.4.", "8.1.2", "cf", "cifs", "iscsi", "nfs");
            pair.EnterNetworkSettings();
            // Networking runs first, so the storage flow works on renamed, readdressed and
            // rebooted controllers.
            Assert.True(MonoRunner.Run(_workflow.CreateNetworkingTaskRunner(true, false), pair.System).Successful);
            foreach (var config in pair.System.Nodes.Select(n => n.Config))
            {
                config.SetupRootAggr = true;
                config.StorageProvisioningOption = StorageProvisioningOptions.TwoPools;
                config.EnableNfs = true;
                config.NfsExportName = "nfs1";
                config.EnableIscsi = true;
                config.IscsiVolumeName = "iscsi1";
                config.EnableCifs = true;
                config.CifsShareName = "share1";
                config.CifsDomain = null;
            }

            var result = MonoRunner.Run(_workflow.CreateStorageFlow(true), pair.System);

            Assert.True(result.Successful, string.Join("; ", result.Result.Errors) + result.Exception);
            // 3 disks + 5 of the 6 spares; one spare is kept.
            Assert.Equal(8, pair.SimA.Disks.Count(d => d.Aggregate == "aggr0"));
            // SimB keeps one spare too, because the loop configured both nodes.
            Assert.Equal(1, pair.SimB.Disks.Count(d => d.RaidState == "spare"));
            Assert.True(pair.SimA.CfEnabled && pair.SimB.CfEnabled);
            // No NfsExportSize is set, and the volume gets 100L << 30 bytes, which is 100 GiB.
            Assert.Contains(pair.SimA.Volumes, v => v.Name == "nfs1" && v.Size == 100L << 30);
            Assert.Contains(pair.SimA.NfsExports, e => e.Pathname == "/vol/nfs1" && e.SecurityRules[0].ReadWrite[0].AllHosts == true);
            Assert.Contains(pair.SimA.Volumes, v => v.Name == "iscsi1");
            Assert.True(pair.SimA.IscsiRunning);
            Assert.Equal("/vol/share1", pair.SimA.CifsShares["share1"]);
            Assert.Equal("ntfs", pair.SimA.Volumes.Single(v => v.Name == "share1").SecurityStyle);
            Assert.Equal("started", pair.SimA.CifsState);
            Assert.True(pair.SimA.SshEnabled);
            // Storage setup also enables SSH through this exact secureadmin command line.
            Assert.Contains("secureadmin setup -f -q ssh 2048 1920 2048", pair.SimA.CliHistory);
            foreach (var sim in new[] { pair.SimA, pair.SimB })
            {
                // Deduplication is on for all three protocol volumes on each controller, not just
                // the primary.
                Assert.Equal(new[] { "/vol/iscsi1", "/vol/nfs1", "/vol/share1" }, sim.SisPaths.Keys.OrderBy(p => p));
            }
            Assert.Contains(pair.SimB.EmsMessages, m => m.EventId == (int)SystemSetupEmsEvents.StorageConfigComplete);
            // The discovery address on e0M is gone; the wizard talks to the new one.
            Assert.DoesNotContain("127.7.4.10", pair.SimA.Addresses);
            // HostName has moved from the discovery address .10 to .20.
            Assert.Equal("127.7.4.20", pair.A.Service.HostName);
        }

        [Fact]
        public void Storage_fails_when_the_volumes_do_not_fit_the_aggregate()
        {
            var pair = new SevenModePair("127.7.5.", "8.1.2", "cf", "nfs");
            var config = pair.A.Config;
            config.SetupRootAggr = true;
            config.EnableNfs = true;
            config.NfsExportName = "nfs1";
            // 10L << 40 bytes is 10 TiB, more than the aggregate holds, so GetDataAggrTask fails
            // before any volume is created.
            config.NfsExportSize = 10L << 40;

            var result = MonoRunner.Run(_workflow.CreateStorageFlow(false), pair.System);

            Assert.False(result.Successful);
            Assert.IsType<GetDataAggrTask>(MonoRunner.Unwrap(result.FailedTask));
            Assert.DoesNotContain(pair.SimA.Volumes, v => v.Name == "nfs1");
        }

        [Fact]
        public void Support_turns_autosupport_on_after_the_reboot()
        {
            var pair = new SevenModePair("127.7.6.");
            // AutoSupport starts off on the controller while the config asks for it on, so the
            // final "on" must come from the task.
            pair.SimA.Options["autosupport.enable"] = "off";
            pair.A.Config.AutoSupportIsEnabled = true;
            // The support page (a WPF view model) runs these two in its runner; the task's page id
            // names that WPF view, which does not load under Mono, so they are run here directly.
            Assert.True(new WaitForRebootTask().Run(pair.System).Successful);
            Assert.True(new ConfigureAutoSupportTask().Run(pair.System).Successful);

            Assert.Equal("on", pair.SimA.Options["autosupport.enable"]);
            Assert.True(pair.System.AutoSupportIsEnabled);
            // The test message is checked under the new host name, filer-a.
            Assert.True(pair.A.Service.AutosupportApi.CheckTestMessage("filer-a"));
        }

        [Fact]
        public void Networking_stops_at_a_root_password_the_wizard_does_not_know()
        {
            var pair = new SevenModePair("127.7.7.");
            pair.EnterNetworkSettings();
            // The simulated password no longer matches the one the wizard holds, so the flow must
            // stop before writing /etc/rc, rebooting or setting a password.
            pair.SimA.Password = "changed-elsewhere";

            var result = MonoRunner.Run(_workflow.CreateNetworkingTaskRunner(true, false), pair.System);

            Assert.False(result.Successful);
            Assert.Null(pair.SimA.ReadFile("/etc/rc"));
            Assert.Equal(0, pair.SimA.RebootCount);
            Assert.Equal("changed-elsewhere", pair.SimA.Password);
        }

        [Fact]
        public void Storage_fails_when_a_controller_does_not_come_back_from_its_reboot()
        {
            var pair = new SevenModePair("127.7.8.", "8.1.2", "cf");
            pair.EnterNetworkSettings();
            // SimB stays down after the networking reboot.
            pair.SimB.ComesBackAfterReboot = false;
            Assert.True(MonoRunner.Run(_workflow.CreateNetworkingTaskRunner(true, false), pair.System).Successful);
            // As if the wizard had waited past the reboot timeout.
            pair.B.Info.RebootTimeStamp = DateTime.Now - WaitForRebootTask.RebootTimeout - TimeSpan.FromMinutes(1);
            // Only filer-b carries a stamp older than the timeout, and the single error names it.
            pair.A.Info.RebootTimeStamp = DateTime.MinValue;

            var result = MonoRunner.Run(_workflow.CreateStorageFlow(true), pair.System);

            Assert.False(result.Successful);
            Assert.IsType<WaitForRebootTask>(MonoRunner.Unwrap(result.FailedTask));
            Assert.Equal(ResourceStrings.RebootTask_Run_UnableToReboot("filer-b"), result.Result.Errors.Single());
            // CF is never enabled on SimA, so the flow stopped at the reboot wait, before any
            // storage work.
            Assert.False(pair.SimA.CfEnabled);
        }

        [Fact]
        public void A_licence_that_is_not_installed_cannot_be_applied()
        {
            // This pair is given no licences, so applying cf fails for filer-a, and nothing is
            // written to /etc/rc.
            var pair = new SevenModePair("127.7.9.");
            pair.EnterNetworkSettings();

            var result = MonoRunner.Run(_workflow.CreateNetworkingTaskRunner(true, true), pair.System);

            Assert.False(result.Successful);
            Assert.IsType<ApplyLicenseTask>(MonoRunner.Unwrap(result.FailedTask));
            Assert.Equal(ResourceStrings.ApplyLicenseTask_UnableToLicense("cf", "filer-a"), result.Result.Errors.Single());
            Assert.Null(pair.SimA.ReadFile("/etc/rc"));
        }

        [Fact]
        public void A_controller_from_8_2_on_is_checked_against_its_licence_packages()
        {
            // From 8.2 on, the service picks LicenseV2Api; with cf installed, the same licence run
            // that failed above now succeeds.
            var pair = new SevenModePair("127.7.10.", "8.2.1", "cf");
            pair.EnterNetworkSettings();

            Assert.IsType<LicenseV2Api>(pair.A.Service.License);
            Assert.True(MonoRunner.Run(_workflow.CreateNetworkingTaskRunner(true, true), pair.System).Successful);
            // From 8.2 on the HA mode is set too.
            Assert.Equal("ha", pair.SimB.Options["cf.mode"]);
        }
    }
}
