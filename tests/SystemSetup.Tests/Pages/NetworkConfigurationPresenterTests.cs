/*
 * Drives the presenter of the 7-mode network page with a recording view and a recording timer.
 * Tests put controllers built by the SevenModeSystems helpers into the model, type values into the
 * view, then call WizardNext, SetActive or the address check and read back the controller configs,
 * the view fields and the timer's start and stop counts. The timer runs the port refresh: a
 * successful Next stops it once, a failed run starts it again, and activation starts it.
 */
using System.Linq;
using System.Net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using Xunit;
using static DataONTAP.SystemSetup.Tests.Pages.SevenModeSystems;

namespace DataONTAP.SystemSetup.Tests.Pages
{
    /// <summary>
    /// The 7-mode network page through its presenter (SetActive fills the port lists, which pumps
    /// WinForms messages: run under xvfb-run).
    /// </summary>
    public class NetworkConfigurationPresenterTests
    {
        private readonly SystemSetupWizardModel _model = new SystemSetupWizardModel();
        private readonly RecordingNetworkView _view = new RecordingNetworkView();
        private readonly RecordingTimer _timer = new RecordingTimer();
        private readonly NetworkConfigurationPresenter _presenter;

        public NetworkConfigurationPresenterTests()
        {
            _presenter = new NetworkConfigurationPresenter(_model, _view, _timer);
        }

        /// <summary>
        /// Fills the view as a user would for an HA pair; the first controller gets its second
        /// port, e0b, and the second its first, e0a, so the saved configs show which port each node
        /// chose.
        /// </summary>
        private void EnterHaPairSettings()
        {
            _view.System1Name = "filer1";
            _view.System2Name = "filer2";
            _view.DomainName = "example.com";
            _view.Password = "secret12";
            _view.ConfirmPassword = "secret12";
            _view.System1DataAddress = IPAddress.Parse("127.9.1.11");
            _view.System2DataAddress = IPAddress.Parse("127.9.1.12");
            _view.DataSubnetMask = IPAddress.Parse("255.255.255.0");
            _view.DataDefaultGateway = IPAddress.Parse("127.9.1.254");
            _view.PrimaryDns = IPAddress.Parse("127.9.1.53");
            _view.System1SelectedInterface = _model.SevenModeControllers.Nodes[0].Info.Interfaces[1];
            _view.System2SelectedInterface = _model.SevenModeControllers.Nodes[1].Info.Interfaces[0];
        }

        [Fact]
        public void NextSavesTheEnteredSettingsIntoBothControllersAndRunsTheNetworkingFlow()
        {
            // Two controllers in the 7-mode context make an HA pair, with the first added as
            // primary.
            _model.SevenModeControllers.Add(Controller("700001", "127.9.1.1", Port("e0a", true), Port("e0b", true)));
            _model.SevenModeControllers.Add(Controller("700002", "127.9.1.2", Port("e0a", true)));
            EnterHaPairSettings();

            Assert.True(_presenter.WizardNext());

            var primary = _model.SevenModeControllers.Nodes[0].Config;
            var secondary = _model.SevenModeControllers.Nodes[1].Config;
            Assert.Equal("filer1", primary.SystemName);
            Assert.Equal("filer2", secondary.SystemName);
            Assert.Equal("example.com", secondary.DnsDomainName);
            Assert.Equal("secret12", secondary.NewPassword);
            Assert.Equal("e0b", primary.ConfiguredInterface);
            // Data address and mask are keyed by the chosen port name.
            Assert.Equal(IPAddress.Parse("127.9.1.11"), primary.DataAddress["e0b"]);
            Assert.Equal(IPAddress.Parse("255.255.255.0"), primary.DataSubnet["e0b"]);
            Assert.Equal(IPAddress.Parse("127.9.1.254"), primary.DataDefaultGateway);
            Assert.Equal("e0a", secondary.ConfiguredInterface);
            // The secondary's management address is the data address entered for system 2.
            Assert.Equal(IPAddress.Parse("127.9.1.12"), secondary.MgmtAddress);
            // Each takes over the other's address on its own port.
            Assert.Equal(IPAddress.Parse("127.9.1.12"), primary.PartnerDataAddress["e0b"]);
            Assert.Equal(IPAddress.Parse("127.9.1.11"), secondary.PartnerDataAddress["e0a"]);
            // Only the primary DNS server was entered, so the list holds one address.
            Assert.Equal(new[] { IPAddress.Parse("127.9.1.53") }, primary.DnsServers.ToArray());

            Assert.Equal("Network Configuration", _view.RunTitle);
            Assert.Same(_model.SevenModeControllers, _view.RunContext);
            // The refresh stops once for the run and is not restarted after it succeeds.
            Assert.Equal(1, _timer.Stops);
            Assert.Equal(0, _timer.Starts);
        }

        [Fact]
        public void AFailedRunKeepsThePageAndResumesThePortRefresh()
        {
            _model.SevenModeControllers.Add(Controller("700001", "127.9.1.1", Port("e0a", true), Port("e0b", true)));
            _model.SevenModeControllers.Add(Controller("700002", "127.9.1.2", Port("e0a", true)));
            EnterHaPairSettings();
            // A false run result makes WizardNext return false, so the page stays.
            _view.RunResult = false;

            Assert.False(_presenter.WizardNext());

            // The refresh that was stopped for the run is started again.
            Assert.Equal(1, _timer.Starts);
        }

        [Fact]
        public void ActivatingShowsTheSavedSettingsOnAConnectedPort()
        {
            // e0a is built with its flag false, the port without a link; e0b has one.
            var controller = Controller("700001", "127.9.1.1", Port("e0a", false), Port("e0b", true));
            controller.Config.SystemName = "filer1";
            controller.Config.DnsDomainName = "example.com";
            controller.Config.DnsServers.Add(IPAddress.Parse("127.9.1.53"));
            controller.Config.DnsServers.Add(IPAddress.Parse("127.9.1.54"));
            // The port chosen last time has lost its link since.
            controller.Config.ConfiguredInterface = "e0a";
            _model.SevenModeControllers.Add(controller);

            // Activation reads the saved config into the view and starts the port refresh.
            _presenter.SetActive(new System.ComponentModel.CancelEventArgs());

            Assert.Equal("filer1", _view.System1Name);
            // System1Fqdn joins the system name and the domain with a dot.
            Assert.Equal("filer1.example.com", _view.System1Fqdn);
            Assert.Equal("700001", _view.System1SerialNumber);
            // The second saved DNS server goes to the secondary field.
            Assert.Equal(IPAddress.Parse("127.9.1.54"), _view.SecondaryDns);
            // The saved port has no link, so e0b, which has one, is selected.
            Assert.Equal("e0b", _view.System1SelectedInterface.Name);
            // One controller is not an HA pair, so the partner controls stay hidden.
            Assert.False(_view.HaPairControlsShown);
            Assert.Equal(1, _timer.Starts);
        }

        [Fact]
        public void AnAddressThatAnotherPortHoldsIsRefused()
        {
            _model.SevenModeControllers.Add(Controller("700001", "127.9.1.1", Port("e0a", true, "127.9.1.1"), Port("e0b", true)));

            var message = _presenter.ValidateAddressAndPortSelection(
                _model.SevenModeControllers.Nodes[0].Info.Interfaces[1], IPAddress.Parse("127.9.1.1"), 0);

            Assert.Equal("address is already in use by another port", message);
        }

        [Fact]
        public void ThePortThatCarriesTheManagementAddressKeepsIt()
        {
            var managementPort = Port("e0a", true, "127.9.1.1");
            _model.SevenModeControllers.Add(Controller("700001", "127.9.1.1", managementPort, Port("e0b", true)));

            // A port that carries the management address must keep it: another address is refused
            // with a message naming that address, while the same address returns null, meaning no
            // error.
            Assert.Equal("Address 127.9.1.1 is in use on this port. Enter address 127.9.1.1 for this port or select another port.",
                _presenter.ValidateAddressAndPortSelection(managementPort, IPAddress.Parse("127.9.1.11"), 0));
            Assert.Null(_presenter.ValidateAddressAndPortSelection(managementPort, IPAddress.Parse("127.9.1.1"), 0));
        }
    }
}
