/*
 * Collects the 7-mode network settings for one controller or an HA pair, and passes page events to
 * the presenter. The presenter reads and writes fields through the view properties, which turn
 * address controls into IPAddress values and read a blank entry as null. Each field's Validating
 * handler marks or clears its own error on ErrorProvider. On Next, ValidateChildren runs those
 * handlers for every enabled, visible control, and then ValidateAddresses runs the checks that
 * span several fields. The port lists are checked again whenever a selection or a data address
 * changes, not only when focus leaves them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DataONTAP.SystemSetup.Model.Validation;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Wizard.UI;
using IPAddressControlLib;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// 7-mode network page: names, domain, root password, the data address of each controller on
    /// the port chosen for it, and the mask, gateway and DNS servers they share.
    /// </summary>
    public class NetworkConfigurationWizardPage : WizardPage, INetworkConfigurationView
    {
        /// <summary>
        /// Receives every page event, and supplies the validators and the port check used by the
        /// Validating handlers.
        /// </summary>
        private readonly NetworkConfigurationPresenter _presenter;

        /// <summary>
        /// Owns ErrorProvider, which is created with it, so disposing this container in Dispose
        /// also disposes the error provider.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel layoutPanel;
        private Label controller1HeadingLabel;
        private Label controller2HeadingLabel;
        private Label serialNumberLabel;
        private Label system1SerialNumberLabel;
        private Label system2SerialNumberLabel;
        private Label systemNameLabel;
        private TextBox system1NameTextBox;
        private TextBox system2NameTextBox;
        private Label fqdnLabel;
        private Label system1FqdnLabel;
        private Label system2FqdnLabel;
        private Label dataAddressLabel;
        private IPAddressControl system1DataAddressControl;
        private IPAddressControl system2DataAddressControl;
        private Label dataPortLabel;
        private NetworkInterfaceListBox system1InterfaceListBox;
        private NetworkInterfaceListBox system2InterfaceListBox;
        private Label domainNameLabel;
        private TextBox domainNameTextBox;
        private Label passwordLabel;
        private TextBox passwordTextBox;
        private Label confirmPasswordLabel;
        private TextBox confirmPasswordTextBox;
        private Label subnetMaskLabel;
        private IPAddressControl subnetMaskControl;
        private Label defaultGatewayLabel;
        private IPAddressControl defaultGatewayControl;
        private Label primaryDnsLabel;
        private IPAddressControl primaryDnsControl;
        private Label secondaryDnsLabel;
        private IPAddressControl secondaryDnsControl;
        /// <summary>
        /// Holds one message per control, shared by the field handlers and ValidateAddresses; a
        /// later SetError on the same control replaces the earlier message.
        /// </summary>
        internal ErrorProvider ErrorProvider;

        public override string Description
        {
            get { return "Network"; }
        }

        public NetworkConfigurationWizardPage(NetworkConfigurationPresenter presenter)
        {
            // Assigned before InitializeComponent, which subscribes the handlers that call into
            // the presenter.
            _presenter = presenter;
            InitializeComponent();
        }

        #region INetworkConfigurationView

        /// <summary>
        /// The name and domain getters trim their text; the passwords are returned as typed.
        /// </summary>
        public string System1Name
        {
            get { return system1NameTextBox.Text.Trim(); }
            set { system1NameTextBox.Text = value; }
        }

        public string System2Name
        {
            get { return system2NameTextBox.Text.Trim(); }
            set { system2NameTextBox.Text = value; }
        }

        public string System1SerialNumber
        {
            get { return system1SerialNumberLabel.Text; }
            set { system1SerialNumberLabel.Text = value; }
        }

        public string System2SerialNumber
        {
            get { return system2SerialNumberLabel.Text; }
            set { system2SerialNumberLabel.Text = value; }
        }

        public string DomainName
        {
            get { return domainNameTextBox.Text.Trim(); }
            set { domainNameTextBox.Text = value; }
        }

        public string Password
        {
            get { return passwordTextBox.Text; }
            set { passwordTextBox.Text = value; }
        }

        public string ConfirmPassword
        {
            get { return confirmPasswordTextBox.Text; }
            set { confirmPasswordTextBox.Text = value; }
        }

        public IPAddress System1DataAddress
        {
            // A partly typed address reads as null here, as if the field were empty.
            get { return GetAddress(system1DataAddressControl); }
            set { SetAddress(system1DataAddressControl, value); }
        }

        public IPAddress System2DataAddress
        {
            get { return GetAddress(system2DataAddressControl); }
            set { SetAddress(system2DataAddressControl, value); }
        }

        public IPAddress DataSubnetMask
        {
            get { return GetAddress(subnetMaskControl); }
            set { SetAddress(subnetMaskControl, value); }
        }

        public IPAddress DataDefaultGateway
        {
            get { return GetAddress(defaultGatewayControl); }
            set { SetAddress(defaultGatewayControl, value); }
        }

        public IPAddress PrimaryDns
        {
            get { return GetAddress(primaryDnsControl); }
            set { SetAddress(primaryDnsControl, value); }
        }

        public IPAddress SecondaryDns
        {
            get { return GetAddress(secondaryDnsControl); }
            set { SetAddress(secondaryDnsControl, value); }
        }

        /// <summary>
        /// A null selection is reported by ValidatePortSelection as no data port connection.
        /// </summary>
        public SimpleInterface System1SelectedInterface
        {
            get { return system1InterfaceListBox.SelectedInterface; }
            set { system1InterfaceListBox.SelectedInterface = value; }
        }

        public SimpleInterface System2SelectedInterface
        {
            get { return system2InterfaceListBox.SelectedInterface; }
            set { system2InterfaceListBox.SelectedInterface = value; }
        }

        public INetworkInterfaceViewList System1NetworkInterfaces
        {
            get { return system1InterfaceListBox.Interfaces; }
        }

        public INetworkInterfaceViewList System2NetworkInterfaces
        {
            get { return system2InterfaceListBox.Interfaces; }
        }

        public string System1Fqdn
        {
            get { return system1FqdnLabel.Text; }
            set { system1FqdnLabel.Text = value; }
        }

        public string System2Fqdn
        {
            get { return system2FqdnLabel.Text; }
            set { system2FqdnLabel.Text = value; }
        }

        /// <summary>
        /// Hidden controls are left out of ValidateChildren, so a single controller is never held
        /// up by the second controller's column.
        /// </summary>
        public void ShowOrHideHaPairControls(bool isHaConfig)
        {
            // ValidateAddresses also checks system2DataAddressControl.Visible, so hiding it also
            // drops controller 2's address from the duplicate and subnet checks.
            foreach (var control in new Control[]
                {
                    controller2HeadingLabel, system2SerialNumberLabel, system2NameTextBox, system2FqdnLabel,
                    system2DataAddressControl, system2InterfaceListBox
                })
            {
                control.Visible = isHaConfig;
            }
        }

        #endregion

        /// <summary>
        /// A blank or partly blank address control reads as no address.
        /// </summary>
        private static IPAddress GetAddress(IPAddressControl control)
        {
            return control.AnyBlank ? null : new IPAddress(control.GetAddressBytes());
        }

        private static void SetAddress(IPAddressControl control, IPAddress address)
        {
            // An empty Text blanks every field, so the getter reads null again and null survives a
            // set and a get.
            if (address == null)
            {
                control.Text = string.Empty;
            }
            else
            {
                control.SetAddressBytes(address.GetAddressBytes());
            }
        }

        #region Event Handlers

        private void NetworkConfigurationWizardPage_SetActive(object sender, CancelEventArgs e)
        {
            // The presenter gets the CancelEventArgs and may set Cancel, but the buttons and the
            // focus below are set whatever it decides.
            _presenter.SetActive(e);

            SetWizardButtons(WizardButtons.Back | WizardButtons.Next | WizardButtons.Cancel);

            system1NameTextBox.Focus();
        }

        private void NetworkConfigurationWizardPage_WizardNext(object sender, WizardPageEventArgs e)
        {
            // The page-wide checks run even when a field already failed, so every error is marked
            // at once. The settings are applied only when all of them pass, and a failed run keeps
            // the wizard on this page.
            var fieldsValid = ValidateChildren(ValidationConstraints.Enabled | ValidationConstraints.Visible);
            var addressesValid = ValidateAddresses();
            if (fieldsValid && addressesValid)
            {
                // Settings count as accepted only when the presenter returns true; false cancels
                // the move and keeps the wizard on this page.
                e.Cancel = !_presenter.WizardNext();
            }
            else
            {
                OnValidationError(EventArgs.Empty);
                MessageBox.Show(this, "Correct errors before continuing.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.Cancel = true;
            }
        }

        private void NetworkConfigurationWizardPage_WizardBack(object sender, WizardPageEventArgs e)
        {
            // Back neither validates nor cancels, so the user can leave the page while fields are
            // still marked as invalid.
            _presenter.WizardBack();
        }

        private void NetworkConfigurationWizardPage_QueryCancel(object sender, CancelEventArgs e)
        {
            SystemSetupWizardViewModel.QueryCancel(e, this);
        }

        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            // Both system name boxes and the domain box share this handler, so each keystroke in
            // any of them calls UpdateNameInfo.
            _presenter.UpdateNameInfo();
        }

        private void systemNameTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Both system name boxes share this handler; the sender tells which box is checked.
            ValidateTextBox(sender, _presenter.HostNameValidator, e);
        }

        private void domainNameTextBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateTextBox(sender, _presenter.DomainNameValidator, e);
        }

        private void passwordTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Checks the password untrimmed, the same as the Password getter, so spaces at either
            // end are part of it.
            var result = _presenter.OntapPasswordValidator.Validate(Password);
            SetError(passwordTextBox, result.Success ? null : result.FailureString, e);
        }

        private void confirmPasswordTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Uses exact, case-sensitive equality. Editing only the first password does not check
            // this box again; that happens on Next, through ValidateChildren.
            SetError(confirmPasswordTextBox, Password == ConfirmPassword ? null : ValidationErrors.PasswordsNotUnique, e);
        }

        /// <summary>
        /// Every address but the second DNS server must be given.
        /// </summary>
        private void requiredAddressControl_Validating(object sender, CancelEventArgs e)
        {
            var control = (IPAddressControl)sender;
            // Checks only that all four fields are filled; a partial entry is marked the same as
            // an empty one.
            SetError(control, control.AnyBlank ? ResourceStrings.NotEmptyRule_MustNotBeEmpty() : null, e);
        }

        private void secondaryDnsControl_Validating(object sender, CancelEventArgs e)
        {
            // Clears the mark and never cancels, so this server may be blank. A partial entry is
            // accepted here and reads as null.
            SetError(secondaryDnsControl, null, e);
        }

        private void system1Port_Validating(object sender, CancelEventArgs e)
        {
            // The controller index passed on is 0 for controller 1 and 1 for controller 2.
            ValidatePortSelection(system1InterfaceListBox, System1SelectedInterface, System1DataAddress, 0, e);
        }

        private void system2Port_Validating(object sender, CancelEventArgs e)
        {
            ValidatePortSelection(system2InterfaceListBox, System2SelectedInterface, System2DataAddress, 1, e);
        }

        private void system1Port_Changed(object sender, EventArgs e)
        {
            // Gets a fresh CancelEventArgs whose Cancel is discarded, so the mark is updated at
            // once but focus is never held. This handler also runs on the data address's
            // FieldChangedEvent, so the port list's mark follows edits to the address.
            system1Port_Validating(sender, new CancelEventArgs());
        }

        private void system2Port_Changed(object sender, EventArgs e)
        {
            system2Port_Validating(sender, new CancelEventArgs());
        }

        #endregion

        #region Validation

        private void ValidateTextBox(object sender, TextValidator validator, CancelEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Validates the trimmed text, which is what the name and domain getters return to the
            // presenter.
            var result = validator.Validate(textBox.Text.Trim());
            SetError(textBox, result.Success ? null : result.FailureString, e);
        }

        /// <summary>
        /// A controller needs a connected port, and the port must not carry another address nor
        /// the address be in use on another port.
        /// </summary>
        private void ValidatePortSelection(Control listBox, SimpleInterface selectedInterface, IPAddress address,
                                           int controllerIndex, CancelEventArgs e)
        {
            // The presenter's result is used as an error text: null or empty clears the mark, and
            // any other text marks the list box.
            var error = selectedInterface == null
                            ? ResourceStrings.NoDataPortConnections()
                            : _presenter.ValidateAddressAndPortSelection(selectedInterface, address, controllerIndex);
            SetError(listBox, error, e);
        }

        /// <summary>
        /// The data addresses and the gateway must differ from each other and lie in the subnet of
        /// the first data address. Blank addresses are left to their own field checks.
        /// </summary>
        private bool ValidateAddresses()
        {
            // The keys only name the entries; each duplicate group is marked on the controls it
            // contains.
            var addressControls = new Dictionary<string, IPAddressControl>
                {
                    { "System1DataAddress", system1DataAddressControl },
                    { "DataDefaultGateway", defaultGatewayControl }
                };
            // When controller 2 is hidden, its address takes part in neither the duplicate check
            // nor the subnet check.
            if (system2DataAddressControl.Visible)
            {
                addressControls.Add("System2DataAddress", system2DataAddressControl);
            }

            var valid = true;
            // Only groups with more than one entry are treated as duplicates, and every control in
            // such a group is marked. Any such group makes the whole result false.
            foreach (var duplicates in addressControls.NotUnique().Values.Where(list => list.Count > 1))
            {
                foreach (var pair in duplicates)
                {
                    ErrorProvider.SetError(pair.Value, ResourceStrings.NetworkConfigurationWizardPage_NotUnique());
                }
                valid = false;
            }

            // Runs only when the mask and the first data address are both complete; otherwise the
            // required-field handlers have already marked the blanks.
            var mask = DataSubnetMask;
            var first = System1DataAddress;
            if (mask != null && first != null)
            {
                foreach (var control in addressControls.Values.Where(c => !c.AnyBlank))
                {
                    if (!IsSameSubnet(first, GetAddress(control), mask))
                    {
                        ErrorProvider.SetError(control, ResourceStrings.NetworkConfigurationWizardPage_NotSameSubnet());
                        valid = false;
                    }
                }
            }
            return valid;
        }

        private static bool IsSameSubnet(IPAddress address1, IPAddress address2, IPAddress mask)
        {
            var bytes1 = address1.GetAddressBytes();
            var bytes2 = address2.GetAddressBytes();
            var maskBytes = mask.GetAddressBytes();
            return !maskBytes.Where((b, i) => (bytes1[i] & b) != (bytes2[i] & b)).Any();
        }

        /// <summary>
        /// A null error clears the control's mark; any other text marks it and cancels the event.
        /// </summary>
        private void SetError(Control control, string error, CancelEventArgs e)
        {
            // An empty error string clears the mark just as null does, which is how the port
            // check's result is read.
            if (string.IsNullOrEmpty(error))
            {
                ErrorProvider.SetError(control, string.Empty);
            }
            else
            {
                ErrorProvider.SetError(control, error);
                // Sets Cancel to true but never back to false, so a cancel set earlier on the same
                // event stays.
                e.Cancel = true;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns ErrorProvider, together with the error provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AddRow appends one row per call, so the order of these calls is the order of rows on
        /// screen. The row added at 100 percent after them takes up any extra height.
        /// AutoValidate.EnableAllowFocusChange runs Validating whenever focus leaves a control, but
        /// still lets focus move on from an invalid field.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            layoutPanel = new TableLayoutPanel();
            controller1HeadingLabel = new Label();
            controller2HeadingLabel = new Label();
            serialNumberLabel = new Label();
            system1SerialNumberLabel = new Label();
            system2SerialNumberLabel = new Label();
            systemNameLabel = new Label();
            system1NameTextBox = new TextBox();
            system2NameTextBox = new TextBox();
            fqdnLabel = new Label();
            system1FqdnLabel = new Label();
            system2FqdnLabel = new Label();
            dataAddressLabel = new Label();
            system1DataAddressControl = new IPAddressControl();
            system2DataAddressControl = new IPAddressControl();
            dataPortLabel = new Label();
            system1InterfaceListBox = new NetworkInterfaceListBox();
            system2InterfaceListBox = new NetworkInterfaceListBox();
            domainNameLabel = new Label();
            domainNameTextBox = new TextBox();
            passwordLabel = new Label();
            passwordTextBox = new TextBox();
            confirmPasswordLabel = new Label();
            confirmPasswordTextBox = new TextBox();
            subnetMaskLabel = new Label();
            subnetMaskControl = new IPAddressControl();
            defaultGatewayLabel = new Label();
            defaultGatewayControl = new IPAddressControl();
            primaryDnsLabel = new Label();
            primaryDnsControl = new IPAddressControl();
            secondaryDnsLabel = new Label();
            secondaryDnsControl = new IPAddressControl();
            ErrorProvider = new ErrorProvider(components);
            layoutPanel.SuspendLayout();
            ((ISupportInitialize)ErrorProvider).BeginInit();
            SuspendLayout();
            // 
            // layoutPanel: a label column and one column per controller
            // 
            layoutPanel.ColumnCount = 3;
            layoutPanel.ColumnStyles.Add(new ColumnStyle());
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 230F));
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 230F));
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.Name = "layoutPanel";
            layoutPanel.Padding = new Padding(20);
            AddRow(null, controller1HeadingLabel, controller2HeadingLabel);
            AddRow(serialNumberLabel, system1SerialNumberLabel, system2SerialNumberLabel);
            AddRow(systemNameLabel, system1NameTextBox, system2NameTextBox);
            AddRow(fqdnLabel, system1FqdnLabel, system2FqdnLabel);
            AddRow(dataAddressLabel, system1DataAddressControl, system2DataAddressControl);
            AddRow(dataPortLabel, system1InterfaceListBox, system2InterfaceListBox);
            AddRow(domainNameLabel, domainNameTextBox, null);
            AddRow(passwordLabel, passwordTextBox, null);
            AddRow(confirmPasswordLabel, confirmPasswordTextBox, null);
            AddRow(subnetMaskLabel, subnetMaskControl, null);
            AddRow(defaultGatewayLabel, defaultGatewayControl, null);
            AddRow(primaryDnsLabel, primaryDnsControl, null);
            AddRow(secondaryDnsLabel, secondaryDnsControl, null);
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layoutPanel.RowCount = layoutPanel.RowStyles.Count;
            // 
            // labels
            // 
            controller1HeadingLabel.Text = "Controller 1";
            controller2HeadingLabel.Text = "Controller 2";
            serialNumberLabel.Text = "Serial number:";
            systemNameLabel.Text = "System name:";
            fqdnLabel.Text = "Full name:";
            dataAddressLabel.Text = "IP address:";
            dataPortLabel.Text = "Data port:";
            domainNameLabel.Text = "DNS domain:";
            passwordLabel.Text = "New root password:";
            confirmPasswordLabel.Text = "Confirm password:";
            subnetMaskLabel.Text = "Subnet mask:";
            defaultGatewayLabel.Text = "Default gateway:";
            primaryDnsLabel.Text = "Primary DNS server:";
            secondaryDnsLabel.Text = "Secondary DNS server:";
            // 
            // text boxes
            // 
            system1NameTextBox.Name = "system1NameTextBox";
            system1NameTextBox.MaxLength = 63;
            system1NameTextBox.TextChanged += nameTextBox_TextChanged;
            system1NameTextBox.Validating += systemNameTextBox_Validating;
            system2NameTextBox.Name = "system2NameTextBox";
            system2NameTextBox.MaxLength = 63;
            system2NameTextBox.TextChanged += nameTextBox_TextChanged;
            system2NameTextBox.Validating += systemNameTextBox_Validating;
            domainNameTextBox.Name = "domainNameTextBox";
            domainNameTextBox.MaxLength = 255;
            domainNameTextBox.TextChanged += nameTextBox_TextChanged;
            domainNameTextBox.Validating += domainNameTextBox_Validating;
            passwordTextBox.Name = "passwordTextBox";
            passwordTextBox.UseSystemPasswordChar = true;
            passwordTextBox.Validating += passwordTextBox_Validating;
            confirmPasswordTextBox.Name = "confirmPasswordTextBox";
            confirmPasswordTextBox.UseSystemPasswordChar = true;
            confirmPasswordTextBox.Validating += confirmPasswordTextBox_Validating;
            // 
            // address controls
            // 
            system1DataAddressControl.Name = "system1DataAddressControl";
            system1DataAddressControl.Validating += requiredAddressControl_Validating;
            system1DataAddressControl.FieldChangedEvent += system1Port_Changed;
            system2DataAddressControl.Name = "system2DataAddressControl";
            system2DataAddressControl.Validating += requiredAddressControl_Validating;
            system2DataAddressControl.FieldChangedEvent += system2Port_Changed;
            subnetMaskControl.Name = "subnetMaskControl";
            subnetMaskControl.Validating += requiredAddressControl_Validating;
            defaultGatewayControl.Name = "defaultGatewayControl";
            defaultGatewayControl.Validating += requiredAddressControl_Validating;
            primaryDnsControl.Name = "primaryDnsControl";
            primaryDnsControl.Validating += requiredAddressControl_Validating;
            secondaryDnsControl.Name = "secondaryDnsControl";
            secondaryDnsControl.Validating += secondaryDnsControl_Validating;
            // 
            // port lists
            // 
            system1InterfaceListBox.Name = "system1InterfaceListBox";
            system1InterfaceListBox.Size = new Size(200, 80);
            system1InterfaceListBox.SelectionChanged += system1Port_Changed;
            system1InterfaceListBox.Validating += system1Port_Validating;
            system2InterfaceListBox.Name = "system2InterfaceListBox";
            system2InterfaceListBox.Size = new Size(200, 80);
            system2InterfaceListBox.SelectionChanged += system2Port_Changed;
            system2InterfaceListBox.Validating += system2Port_Validating;
            // 
            // ErrorProvider
            // 
            ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            ErrorProvider.ContainerControl = this;
            // 
            // NetworkConfigurationWizardPage
            // 
            AutoScaleDimensions = new SizeF(6F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoValidate = AutoValidate.EnableAllowFocusChange;
            Controls.Add(layoutPanel);
            Font = new Font("Arial", 8.25F);
            ForeColor = Color.FromArgb(51, 51, 51);
            Name = "NetworkConfigurationWizardPage";
            Size = new Size(806, 500);
            SetActive += NetworkConfigurationWizardPage_SetActive;
            WizardNext += NetworkConfigurationWizardPage_WizardNext;
            WizardBack += NetworkConfigurationWizardPage_WizardBack;
            QueryCancel += NetworkConfigurationWizardPage_QueryCancel;
            layoutPanel.ResumeLayout(false);
            layoutPanel.PerformLayout();
            ((ISupportInitialize)ErrorProvider).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Adds one row of the layout: a label, then the controls of controller 1 and controller 2.
        /// </summary>
        private void AddRow(Label label, Control controller1Control, Control controller2Control)
        {
            // RowStyles.Add returns the index of the new style, and that index is used as the row
            // number. This works because each call adds exactly one style, and RowCount is later
            // set from RowStyles.Count.
            var row = layoutPanel.RowStyles.Add(new RowStyle());
            // The heading row passes null, which leaves the label column empty.
            if (label != null)
            {
                label.AutoSize = true;
                label.Anchor = AnchorStyles.Right;
                layoutPanel.Controls.Add(label, 0, row);
            }
            foreach (var control in new[] { controller1Control, controller2Control })
            {
                // Shared settings such as the domain, the passwords and the addresses pass null
                // here, which leaves controller 2's column empty in those rows.
                if (control == null)
                {
                    continue;
                }
                if (control is Label)
                {
                    ((Label)control).AutoSize = true;
                }
                control.Anchor = AnchorStyles.Left;
                // The column is chosen by comparing references: column 1 for the controller 1
                // control and column 2 for the other.
                layoutPanel.Controls.Add(control, control == controller1Control ? 1 : 2, row);
            }
        }
    }
}
