/*
 * Discovers storage systems on a wizard page, either by running a DHCP server on a chosen network
 * interface or by scanning an IPv4 range, and lists what it finds in a grid. The view model raises
 * ControllerFound and DiscoveryComplete, which feed AddController and UpdateControlState. Most
 * public methods can be called off the UI thread and re-enter themselves through Invoke.
 * UpdateControlState is the one place that derives button, panel and spinner state from the radio
 * choice, the running flag and the selected interface, and most handlers end by calling it.
 * Selecting exactly one grid row pushes the chosen controller IPs into the model and enables Next.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.Wizard;
using log4net;
using DataONTAP.SystemSetup.Properties;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Wizard.UI;
using IPAddressControlLib;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.UI
{
    public partial class ControllerDiscoveryWizardPage : WizardPage, IControllerDiscoveryWizardPage
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(ControllerDiscoveryWizardPage));
        /// <summary>
        /// Polls the interface list while the selected interface lacks a usable address; started
        /// and stopped by interfacesBox_SelectedIndexChanged and stopped again on a successful
        /// Next.
        /// </summary>
        private readonly System.Windows.Forms.Timer _refreshNicsTimer = new System.Windows.Forms.Timer();

        internal ControllerDiscoveryViewModel _model;
        internal PowerOnForm PowerOnDialog;
        internal MessageBoxWithLogin MessageBoxWithLogin;

        public override string Description { get { return "Discovery"; } }

        public ControllerDiscoveryWizardPage(ControllerDiscoveryViewModel model)
            : base()
        {
            _model = model;
            InitializeComponent();
        }

        // Do initialization work, and bind event handlers to view model once
        // there is a guarantee the model is complete and won't be reinitialized
        private bool _init;  // _init avoids repeated initialization calls
        /// <summary>
        /// Runs from SetActive, which fires each time the page is shown, so the _init guard keeps
        /// the model events from being subscribed more than once; a second subscription would run
        /// AddController twice per controller.
        /// </summary>
        private void Initialize()
        {
            if (_init) return;
            _init = true;

            // Loading the interface list here may select the default interface, which raises
            // SelectedIndexChanged before the model handlers below are attached.
            SetInitialValues();
            _model.ControllerFound += AddController;
            _model.DiscoveryComplete += (sender, args) => UpdateControlState();
            statusLabel.Text = string.Empty;

            PowerOnDialog = null;
            MessageBoxWithLogin = null;
            // 5000 ms, so an interface that is waiting for an address is rechecked every five
            // seconds.
            _refreshNicsTimer.Interval = 5000;
            _refreshNicsTimer.Tick += (s, a) => RefreshNics();
        }

        public NetworkInterface SelectedInterface
        {
            get
            {
                if (InvokeRequired)
                {
                    // ComboBox state must be read on the UI thread, so a call from a worker thread
                    // re-enters this getter through Invoke and returns its result.
                    return (NetworkInterface)Invoke((Func<NetworkInterface>)(() => SelectedInterface));
                }
                else
                {
                    // Null when nothing is selected, for example after RefreshNics finds that the
                    // old interface is gone.
                    return SelectedInterfaceItem == null ? null : SelectedInterfaceItem.Interface;
                }
            }
        }

        internal NetworkInterfaceItem SelectedInterfaceItem
        {
            // Reads the combo directly with no thread marshalling, so only UI-thread code should
            // use it.
            get { return (NetworkInterfaceItem)interfacesBox.SelectedItem; }
        }

        internal void SetSelectedInterfaceItem(NetworkInterfaceItem item)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => SetSelectedInterfaceItem(item)));
            }
            else
            {
                interfacesBox.SelectedItem = item;
            }
        }

        public void SetDiscoveryRange(IPAddress startAddress, IPAddress endAddress)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => SetDiscoveryRange(startAddress, endAddress)));
                return;
            }

            // Only fills the two controls; the model's range properties are written by the Leave
            // handlers, not here.
            minIpControl.SetAddressBytes(startAddress.GetAddressBytes());
            maxIpControl.SetAddressBytes(endAddress.GetAddressBytes());
            UpdateControlState();
        }

        public void SelectSnmpDiscovery()
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => SelectSnmpDiscovery()));
                return;
            }

            radioButtonNoDhcp.Checked = true;
            UpdateControlState();
        }

        public bool PromptDiscoverExistingDhcp()
        {
            if (InvokeRequired)
            {
                return (bool)Invoke((Func<bool>)(() => PromptDiscoverExistingDhcp()));
            }

            var result = MessageBox.Show(this, "Automatic address assignment is not possible because an existing DHCP server is detected on this network. \r\n\r\nWould you like to discover existing controllers instead?", "Existing DHCP Server Detected", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            // Cancel and closing the box both give false.
            return (result == DialogResult.OK);
        }

        internal void ShowPowerOnMessage()
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => ShowPowerOnMessage()));
                return;
            }

            try
            {
                PowerOnDialog = new PowerOnForm();
                // Modal, so the caller, StartDiscovery, does not start the DHCP server until the
                // user dismisses it.
                PowerOnDialog.ShowDialog();
            }
            finally
            {
                // The field holds the dialog only while it is open, and is reset even if
                // ShowDialog throws.
                PowerOnDialog = null;
            }
        }

        public void UpdateStatus(string text)
        {
            if (InvokeRequired)
            {
                // Marshals the call to the UI thread by passing the text as an argument to Invoke.
                Invoke((Action<string>)UpdateStatus, text);
                return;
            }

            statusLabel.Text = text;
        }

        private void ControllerDiscoveryWizardPage_SetActive(object sender, CancelEventArgs e)
        {
            // Disable back button since during discovery we can't support "re-run" (back button effectively means ignore)
            SetWizardButtons(WizardButtons.Next | WizardButtons.Cancel);

            // Must come before UpdateControlState, which reads the interface selection that
            // Initialize sets up.
            Initialize();

            // Forced on, then UpdateControlState immediately recomputes it from the current mode
            // and interface.
            discoverButton.Enabled = true;
            UpdateControlState();
        }

        private void SetInitialValues()
        {
            LoadNics();
            // With no interfaces the combo is left with no selection, so the discover button stays
            // disabled in DHCP mode.
            if (interfacesBox.Items.Count > 0)
            {
                SelectDefaultInterface();
            }
        }

        private void LoadNics()
        {
            interfacesBox.Items.Clear();
            // Each reload builds new NetworkInterfaceItem objects, so any earlier selection must
            // be matched again by interface Id, as RefreshNics does.
            var nicItems = _model.GetAvailableNetworkInterfaces()
                                 .Select(nic => new NetworkInterfaceItem(nic))
                                 .OrderBy(nic => nic.ToString())
                                 .ToArray();
            interfacesBox.Items.AddRange(nicItems);
        }

        private void SelectDefaultInterface()
        {
            var nic = _model.GetDefaultInterfaceForDhcpServer();
            // The model's default NIC is a separate object from the listed items, so it is matched
            // by physical (MAC) address; if no item matches, the selection is left as it is.
            var physicalAddress = nic.GetPhysicalAddress();
            foreach (NetworkInterfaceItem item in interfacesBox.Items)
            {
                if (physicalAddress.Equals(item.Interface.GetPhysicalAddress()))
                {
                    _log.InfoFormat("Selected '{0}' as the default interface for the DHCP server", item.Interface.Name);
                    // Setting the selection raises SelectedIndexChanged, which updates the scan
                    // range and the refresh timer.
                    interfacesBox.SelectedItem = item;
                    break;
                }
            }
        }

        public void AddController(ControllerInfo controller)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => AddController(controller)));
                return;
            }

            // Rows whose Tag equals the controller's chassis id are treated as the same chassis,
            // so a second controller in one chassis is merged into the existing row instead of
            // adding a new one.
            var existingRow = discoveredControllersGrid.Rows.OfType<DataGridViewRow>()
                .FirstOrDefault(r => controller.ChassisId != null && controller.ChassisId.Equals(r.Tag)) ;

            if (existingRow != null)
            {
                // Appends each field of the new controller as an extra line in the row's cells;
                // SelectionChanged later splits those lines on CRLF.
                ControllerItem.Concatenate(existingRow, controller);

                // If it's the row currently selected, need to reselect it to trigger state change
                if (discoveredControllersGrid.SelectedRows.Count > 0 && existingRow == discoveredControllersGrid.SelectedRows[0])
                {
                    // Clearing and reselecting raises SelectionChanged, so the model picks up the
                    // newly added controller IP for the row that is already selected.
                    discoveredControllersGrid.ClearSelection();
                    existingRow.Selected = true;
                }
            }
            else
            {
                var newController = new ControllerItem(controller);
                discoveredControllersGrid.Rows.Add(newController.ToRow(discoveredControllersGrid));
            }
        }

        internal void discoverButton_Click(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => discoverButton_Click(sender, e)));
                return;
            }

            // either begin or cancel discovery
            _log.InfoFormat("User action: {0} clicked", discoverButton.Name);
            // One button both starts and stops discovery; UpdateControlState sets its caption to
            // match the running flag.
            if (_model.IsDiscoveryRunning)
            {
                StopDiscovery();
                UpdateStatus("Discovery canceled");
            }
            else
            {
                StartDiscovery();
            }
        }

        internal void StartDiscovery()
        {
            // Clears the previous results first; otherwise AddController would merge new finds
            // into rows left over from an earlier run.
            _model.ClearDiscoveredControllers();
            discoveredControllersGrid.Rows.Clear();

            if (radioButtonUseDhcp.Checked)
            {
                // Refresh connectivity/address state so it's current, show message if connected but need address
                RefreshNics();
                if (SelectedInterfaceItem == null)
                {
                    DisplayError("The interface you selected is no longer available. It may have been disabled.");
                    UpdateControlState();
                    return;
                }

                // Only a connected interface without a valid address is stopped here; an interface
                // that is down passes this check and goes on to the power-on prompt.
                if (SelectedInterfaceItem.IsConnected && !SelectedInterfaceItem.HasValidAddress)
                {
                    DisplayError("The selected network interface does not have a valid IP address. You may need to assign a static IPv4 address using Windows Control Panel.");
                    return;
                }

                // Show power-on prompt
                ShowPowerOnMessage();

                _model.ConfigureAndStartDhcpServer();
            }
            else
            {
                // The SNMP scan uses the range the model already holds, which the IP controls
                // write on Leave.
                _model.StartSnmpDiscovery(false);
            }

            UpdateControlState();
        }

        private void StopDiscovery()
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => StopDiscovery()));
                return;
            }

            // Safe to call when idle: the model is stopped and the status is set only if discovery
            // is running, but the controls are always refreshed.
            if (_model.IsDiscoveryRunning)
            {
                _model.StopDiscovery();
                UpdateStatus("Discovery canceled");
            }

            UpdateControlState();
        }

        private void interfacesBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _log.InfoFormat("User action: {0} selected in {1}", interfacesBox.SelectedItem, interfacesBox.Name);

            UpdateControlState();
            LogInterfaceState();

            // A valid interface refreshes the model's scan range and stops polling; any other
            // state starts the five-second poll so the list picks up an address once one is
            // assigned.
            if (IsSelectedInterfaceValid)
            {
                _model.UpdateScanRange();
                _refreshNicsTimer.Stop();
            }
            else
            {
                _refreshNicsTimer.Start();
            }
        }

        private void LogInterfaceState()
        {
            // Reads SelectedInterface, which is null when nothing is selected.
            var address = SelectedInterface.GetIPv4Address();
            if (address != null)
            {
                var value = address.Address;
                var mask = address.IPv4Mask;
                var prefix = address.PrefixOrigin;
                var suffix = address.SuffixOrigin;
                _log.DebugFormat("Selected interface {0}: status={1}, address={2}, mask={3}, prefix={4}, suffix={5}",
                    SelectedInterface.Name, SelectedInterface.OperationalStatus, value, mask, prefix, suffix);
            }
            else
            {
                _log.DebugFormat("Selected interface {0}: status = {1}, no address",
                        SelectedInterface.Name, SelectedInterface.OperationalStatus);
            }
        }

        /// <summary>
        /// Valid means connected and HasValidAddress; a null selection fails the connected check
        /// first, so HasValidAddress is never read on null.
        /// </summary>
        private bool IsSelectedInterfaceValid { get { return IsSelectedInterfaceConnected && SelectedInterfaceItem.HasValidAddress; } }
        private bool IsSelectedInterfaceConnected { get { return SelectedInterfaceItem != null && SelectedInterfaceItem.IsConnected; } }

        private void radioButtonUseDhcp_CheckedChanged(object sender, EventArgs e)
        {
            // Switching modes raises CheckedChanged on both radio buttons, so UpdateControlState
            // runs twice per switch.
            _log.InfoFormat("User action: {0} {1}", radioButtonUseDhcp.Name, radioButtonUseDhcp.Checked ? "selected" : "deselected");
            UpdateControlState();
        }

        private void radioButtonNoDhcp_CheckedChanged(object sender, EventArgs e)
        {
            _log.InfoFormat("User action: {0} {1}", radioButtonNoDhcp.Name, radioButtonNoDhcp.Checked ? "selected" : "deselected");
            UpdateControlState();
        }

        private void minIpControl_Leave(object sender, EventArgs e)
        {
            // The model's range start changes only when focus leaves the control, not on each
            // keystroke.
            _model.ScanIpRangeStart = new IPAddress(minIpControl.GetAddressBytes());
        }

        private void maxIpControl_Leave(object sender, EventArgs e)
        {
            _model.ScanIpRangeEnd = new IPAddress(maxIpControl.GetAddressBytes());
        }

        private void discoveredControllersGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Tell model user selection, and update selected IP in model, if any
            if (discoveredControllersGrid.SelectedRows.Count == 1)
            {
                // Column 1 holds one IP per line; a merged row from AddController has two lines,
                // and the first is taken as the primary controller.
                var rootIps = ((string)discoveredControllersGrid.SelectedRows[0].Cells[1].Value).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                _model.PrimaryControllerIp = IPAddress.Parse(rootIps[0]);

                // Reads column 4, which ControllerItem.ToArray fills with the serial number.
                var names = ((string)discoveredControllersGrid.SelectedRows[0].Cells[4].Value).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (rootIps.Length > 1 && names.Length > 1)
                {
                    _log.InfoFormat("User action: selected controllers {0} ({1}) and {2} ({3})", names[0], rootIps[0], names[1], rootIps[1]);
                }
                else
                {
                    _log.InfoFormat("User action: selected controller {0} ({1})", names[0], rootIps[0]);
                }
            }
            // Runs on every selection change, including when the selection is cleared, so the
            // model and the clustered flag always follow the grid.
            _model.SelectControllers();
            // A static call, so the clustered flag is shared by the whole wizard rather than kept
            // on this page.
            SystemSetupWizardViewModel.SetClustered(_model.IsClusterSelected);
            UpdateControlState();
        }

        private void ControllerDiscoveryWizardPage_WizardNext(object sender, WizardPageEventArgs e)
        {
            // Discovery is stopped before the selection is read, so no further ControllerFound
            // events change the grid during validation.
            StopDiscovery();
            _model.SelectControllers();

            // Short-circuits: the model's WizardNext runs only after validation passes; setting
            // Cancel keeps the wizard on this page.
            if (ValidateFields() && _model.WizardNext())
            {
                _refreshNicsTimer.Stop();
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        public bool Run<T>(TaskRunner<T> taskRunner, T storageSystem) where T : ITaskState
        {
            // Uses the base class overload with a fixed title for the task run.
            return Run(taskRunner, storageSystem, "Storage System Validation");
        }

        private bool ValidateFields()
        {
            // The reconfigure prompt is shown only when the selected systems are not factory
            // fresh.
            return _model.AreSelectedSystemsFactoryFresh() || DoYouWantToReconfigureThisSystem();
        }

         private bool DoYouWantToReconfigureThisSystem()
         {
             // The dialog is given the model's password check as a callback; the password it
             // collects is passed on only when the user answers Yes.
             MessageBoxWithLogin = new MessageBoxWithLogin(_model.CheckPassword);
             try 
             {
                 MessageBoxWithLogin.ShowDialog();
                 DialogResult result = MessageBoxWithLogin.Result;

                 if (result == DialogResult.Yes)
                 {
                     _model.EnableReconfigurationUsingExistingPassword(MessageBoxWithLogin.GetPassword());
                     return true;
                 }
                 else
                 {
                     return false;
                 }
             }
             finally
             {
                 // As with PowerOnDialog, the field holds the dialog only while it is open.
                 MessageBoxWithLogin = null;
             }
         }

        private void UpdateControlState()
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => UpdateControlState()));
                return;
            }

            var running = _model.IsDiscoveryRunning;

            // Exactly one of the two panels is shown, chosen by the DHCP radio button.
            discoverPanel.Visible = radioButtonUseDhcp.Checked;
            scanPanel.Visible = !discoverPanel.Visible;
            discoverButton.Text = running ? "&Stop" : "&Discover";

            // Enable controls for proper way for user to configure based on radio button selection
            if (radioButtonUseDhcp.Checked)
            {
                interfacesBox.Enabled = !running;

                minIpControl.Enabled = false;
                maxIpControl.Enabled = false;
                // While running the button stays enabled so it can act as Stop; when idle it needs
                // a connected interface with a valid address.
                discoverButton.Enabled = running || IsSelectedInterfaceValid;
                // The Control Panel hint appears only for an interface that is up but has no
                // usable address.
                InvalidAddressPanel.Visible = IsSelectedInterfaceConnected && !IsSelectedInterfaceValid;
            }
            else if (radioButtonNoDhcp.Checked)
            {
                interfacesBox.Enabled = false;

                minIpControl.Enabled = !running;
                maxIpControl.Enabled = !running;
                // The same range checks as the Validating handler decide whether scanning may
                // start.
                discoverButton.Enabled = running || AreIPsValid();
            }

            runningSpinner.Visible = running;
            runningSpinner.Enabled = running;
            // The mode cannot be switched during a run, so the visible panel always matches the
            // running discovery.
            radioButtonUseDhcp.Enabled = !running;
            radioButtonNoDhcp.Enabled = !running;

            // Next is allowed only when exactly one grid row is selected, regardless of whether
            // discovery is still running.
            WizardViewModel.EnableNextButton(discoveredControllersGrid.SelectedRows.Count == 1);
        }

        public void DisplayError(string message)
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => DisplayError(message)));
                return;
            }

            MessageBox.Show(this, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void RefreshButton_Click(object sender, EventArgs e)
        {
            RefreshNics();
        }

        private void RefreshNics()
        {
            // Don't refresh while discovering, or if the user opens the dropdown list, because it messes up the UI.
            if (_model.IsDiscoveryRunning || interfacesBox.DroppedDown) return;

            // Captured before LoadNics clears the combo and replaces its items.
            var selectedItem = SelectedInterfaceItem;
            LoadNics();
			if (selectedItem == null) return;
            foreach (NetworkInterfaceItem item in interfacesBox.Items)
            {
                // Matched by Id because the reloaded items are new objects; if the interface has
                // disappeared nothing is selected, and StartDiscovery reports that case.
                if (item.Interface.Id == selectedItem.Interface.Id)
                {
                    interfacesBox.SelectedItem = item;
                    break;
                }
            }
        }

        private void ipControls_Validated(object sender, EventArgs e)
        {
            discoverButton.Enabled = true;
            // Errors are always shown on maxIpControl, whichever control was validated.
            ErrorProvider.SetError(maxIpControl, string.Empty);
        }

        private void ipControls_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Also called from the FieldChangedEvent handlers with a throwaway CancelEventArgs, so
            // there it only updates the button and error icon; from Validating, Cancel keeps focus
            // in the control.
            var errorMessage = GetIPValidationErrorMessage();
            if (!errorMessage.Equals(string.Empty))
            {
                e.Cancel = true;
            }

            discoverButton.Enabled = !e.Cancel;
            // An empty message clears the error icon.
            ErrorProvider.SetError(maxIpControl, errorMessage);
        }

        private bool AreIPsValid()
        {
            return (GetIPValidationErrorMessage().Equals(string.Empty));
        }

        private string GetIPValidationErrorMessage()
        {
            // Both ends are built before the blank checks, so the ordering below depends on the
            // blank checks running first to give a clearer message.
            var start = new IPAddress(minIpControl.GetAddressBytes());
            var end = new IPAddress(maxIpControl.GetAddressBytes());
            var upperBound = WinDHCP.Library.IPAddressUtils.Add(start, 1023);

            var errorMessage = string.Empty;
            // Checks run in order and only the first failure is reported: blank start, blank end,
            // reversed range, then oversize range.
            if (minIpControl.AnyBlank)
            {
                errorMessage = "starting IP address is incomplete";
            }
            else if (maxIpControl.AnyBlank)
            {
                errorMessage = "ending IP address is incomplete";
            }
            else if (IPAddressUtils.Compare(start, end) > 0)
            {
                errorMessage = "starting IP address must be less than or equal to ending IP address";
            }
            else if (IPAddressUtils.Compare(end, upperBound) > 0)
            {
                errorMessage = string.Format("range must not include more than 1024 addresses ({0} - {1})", start, upperBound);
            }
            return errorMessage;
        }

        private void ControllerDiscoveryWizardPage_QueryCancel(object sender, CancelEventArgs e)
        {
            // Stops any running discovery before the wizard closes; StopDiscovery does nothing to
            // the model when idle.
            StopDiscovery();
        }

        public void ShowDiscoverTimeout()
        {
            if (InvokeRequired)
            {
                Invoke((Action)(() => ShowDiscoverTimeout()));
                return;
            }

            MessageBox.Show(this, ResourceStrings.ControllerDiscoveryWizardPage_DiscoverTimeoutMessage(), "Discovery Timed Out", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void minIpControl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            // Validates on every field edit, so the button and error icon follow typing rather
            // than waiting for focus to leave.
            ipControls_Validating(sender, new CancelEventArgs());
        }

        private void maxIpControl_FieldChangedEvent(object sender, FieldChangedEventArgs e)
        {
            ipControls_Validating(sender, new CancelEventArgs());
        }

        private void ControlPanelLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Launch Control Panel "Network Connections" page
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo {FileName = "control.exe", Arguments = "ncpa.cpl"});
        }

        public void ShowDhcpError(Exception exception)
        {
            // This should only be called when DHCP server is running, e.g. discovery in progress,
            // so we know we're not in main thread. But for safety, we check anyway.
            if (InvokeRequired)
            {
                Invoke((Action<Exception>)(ShowDhcpError), exception);
                return;
            }
            // Only the exception message is shown; the text tells the user discovery has stopped.
            var message = string.Format("There was an unexpected error serving DHCP addresses: {0}\r\n\r\nDiscovery has been stopped.", exception.Message);
            MessageBox.Show(this, message, "DHCP Address Assignment Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Wraps a NIC for the combo so that ToString gives the display text, which is also the
        /// sort key in LoadNics.
        /// </summary>
        internal class NetworkInterfaceItem
        {
            public NetworkInterface Interface;

            public NetworkInterfaceItem(NetworkInterface nic)
            {
                Interface = nic;
            }

            public bool IsConnected
            {
                // Only OperationalStatus.Up counts; every other status shows as "Not connected".
                get { return Interface.OperationalStatus == OperationalStatus.Up; }
            }

            public bool HasValidAddress
            {
                get
                {
                    var address = Interface.GetIPv4Address();
                    // An IPv4 address whose suffix came from the link-layer address or was random
                    // does not count as valid, and neither does no address at all.
                    return address != null && address.SuffixOrigin != SuffixOrigin.LinkLayerAddress && address.SuffixOrigin != SuffixOrigin.Random;
                }
            }

            public override string ToString()
            {
                var message = "";
                if (IsConnected)
                {
                    message = HasValidAddress ? Interface.GetIPv4Address().Address.ToString() : "No address";
                }
                else
                {
                    message = "Not connected";
                }

                return String.Format("{0} ({1})", Interface.Name, message);
            }
        }

        /// <summary>
        /// Shown in the name column when a controller reports a null or empty name.
        /// </summary>
        private const string NO_NAME_TEXT = "(not set)";
        private class ControllerItem
        {
            public ControllerItem(ControllerInfo controller)
            {
                Controller = controller;
            }

            public ControllerInfo Controller { get; private set; }

            public DataGridViewRow ToRow(DataGridView grid)
            {
                var row = new DataGridViewRow();
                row.CreateCells(grid, ToArray());
                // The Tag is the key AddController matches against the chassis id; when the
                // chassis id is null the serial number is used instead.
                row.Tag = Controller.ChassisId ?? Controller.SerialNumber;
                return row;
            }

            public object[] ToArray()
            {
                var name = string.IsNullOrEmpty(Controller.Name) ? NO_NAME_TEXT : Controller.Name;
                // The order must match the grid columns: name, IP, model, version, serial;
                // SelectionChanged reads IPs from index 1.
                return new object[] { name, Controller.Address.ToString(), Controller.Model, Controller.Version.AsShortString(), Controller.SerialNumber };
            }

            internal static void Concatenate(DataGridViewRow existingRow, ControllerInfo controller)
            {
                // The cell indexes follow the same column order as ToArray.
                AddCellData(existingRow.Cells[0], string.IsNullOrEmpty(controller.Name) ? NO_NAME_TEXT : controller.Name);
                AddCellData(existingRow.Cells[1], controller.Address);
                AddCellData(existingRow.Cells[2], controller.Model);
                AddCellData(existingRow.Cells[3], controller.Version.AsShortString());
                AddCellData(existingRow.Cells[4], controller.SerialNumber);
            }

            internal static void AddCellData(DataGridViewCell cell, object text)
            {
                string str = cell.Value.ToString();
                str = str + "\r\n" + text.ToString();
                cell.Value = str;
            }
        }
    }
}
