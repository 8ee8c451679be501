/*
 * A wizard page for storage setup. The user chooses how spare disks are pooled (two pools, one
 * pool or none) and which client protocols (CIFS, NFS, iSCSI) to enable, each with a name and a
 * size. The page is a passive view. The presenter pushes disk counts, allowed options and the
 * spare-disk message in through public members, and reads the entered values back. Checkbox,
 * pool-radio and most name-box changes all go through UpdateControlState, which rebuilds enabled
 * state from the current selections. Text and size changes also call the same Validating handlers
 * that WinForms validation uses, so the error icons follow typing. Next needs every enabled,
 * visible child to validate before the presenter commits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataONTAP.SystemSetup.Model.Validation;
using log4net;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Wizard.UI;

namespace DataONTAP.SystemSetup.UI
{
    public class StorageConfigurationWizardPage : WizardPage, IStorageConfigurationWizardPage
    {
        /// <summary>
        /// Supplies every validator used below and receives the lifecycle calls: SetActive,
        /// CommitConfiguration, SaveViewConfig and UpdateDiskView.
        /// </summary>
        private readonly StorageConfigurationPresenter _presenter;
        private readonly ILog _log = LogManager.GetLogger(typeof(StorageConfigurationWizardPage));

        /// <summary>
        /// Each group is switched on or off as a unit in UpdateControlState; single controls inside
        /// a group are then overridden individually.
        /// </summary>
        private readonly ControlGroup _cifsConfigControls;
        private readonly ControlGroup _cifsShareControls;
        private readonly ControlGroup _nfsExportControls;
        private readonly ControlGroup _iscsiControls;

        /// <summary>
        /// Backing values for the provisioning message; each setter reformats the label at once.
        /// </summary>
        private int _availableSpareCount;
        private string _spareDiskSizeFormatted;

        /// <summary>
        /// Holds the designer label text as a format template with {0} for the spare count and {1}
        /// for the disk size.
        /// </summary>
        private string _provisioningMessageFormat;
        /// <summary>
        /// Last point where toolTip2 was shown; reset to (0,0) whenever the pointer leaves the
        /// radios.
        /// </summary>
        Point _previousLocation = new Point(0, 0);

        /// <summary>
        /// Also acts as a marker: ValidateUniqueVolumes clears only errors equal to this exact
        /// text, so errors from the name validators are left alone.
        /// </summary>
        private static string _shareExportAndVolumeNamesMustBeUnique = "Share, export, and volume names must be unique";

        private IContainer components;
        private TextBox cifsShareNameTextBox;
        private Label cifsShareNameLabel;
        private Label stoageSpaceGroupHeadingLabel;
        private Label protocolsGroupHeadingLabel;
        private CheckBoxSeparator enableNfsCheckBox;
        private CheckBoxSeparator enableCifsCheckBox;
        private Label cifsDomainLabel;
        private TextBox cifsDomainTextBox;
        private Label cifsDomainPasswordLabel;
        private TextBox cifsDomainPasswordTextBox;
        private Label cifsDomainAdminLabel;
        private TextBox cifsDomainAdminTextBox;
        private Label nfsExportLabel;
        private TextBox nfsExportNameBox;
        private CheckBoxSeparator enableIscsiCheckBox;
        private SpaceControl cifsShareSizeBox;
        private Label cifsSizeLabel;
        private Label nfsSizeLabel;
        private SpaceControl nfsExportSizeBox;
        private ToolTip toolTip1;
        private ToolTip toolTip2;
        private TextBox iscsiVolumeBox;
        private Label label4;
        private Label label5;
        private SpaceControl iscsiVolumeSizeBox;
        internal System.Windows.Forms.ErrorProvider ErrorProvider;
        private TableLayoutPanel iscsiVolumePanel;
        private TableLayoutPanel storageSpaceLayoutPanel;
        private TableLayoutPanel diskAllocationOptionPanel;
        private RadioButton twoPoolsRadio;
        private Label twoPoolsLabel;
        private RadioButton onePoolRadio;
        private Label onePoolLabel;
        private RadioButton noPoolRadio;
        private Label noPoolLabel;
        private Label parityLabel;
        private Label dataLabel;
        private Label spareLabel;
        private Label controllerLabel1;
        private DiskLayoutBox parityDiskBox1;
        private DiskLayoutBox dataDiskBox1;
        private DiskLayoutBox spareDiskBox1;
        private Label controllerLabel2;
        private DiskLayoutBox dataDiskBox2;
        private DiskLayoutBox parityDiskBox2;
        private DiskLayoutBox spareDiskBox2;
        private Label provisioningMessageLabel;

        public override string Description
        {
            get
            {
                return "Storage";
            }
        }

        /// <summary>
        /// InitializeComponent must run before anything else here, because it creates every control
        /// that the following lines and the control groups refer to.
        /// </summary>
        public StorageConfigurationWizardPage(StorageConfigurationPresenter presenter)
        {
            _presenter = presenter;
            InitializeComponent();

            // Captures the designer template before any AvailableSpareCount or
            // SpareDiskSizeFormatted setter overwrites the label text with a formatted message.
            _provisioningMessageFormat = provisioningMessageLabel.Text;

            // The designer leaves SelectedUnit null on all three size boxes, so gigabytes are
            // chosen here.
            cifsShareSizeBox.SelectedUnit = SpaceControl.GB;
            nfsExportSizeBox.SelectedUnit = SpaceControl.GB;
            iscsiVolumeSizeBox.SelectedUnit = SpaceControl.GB;

            _cifsConfigControls = new ControlGroup
                {
                    cifsDomainAdminLabel,
                    cifsDomainAdminTextBox,
                    cifsDomainLabel,
                    cifsDomainPasswordLabel,
                    cifsDomainPasswordTextBox,
                    cifsDomainTextBox
                };

            _cifsShareControls = new ControlGroup
                {
                    cifsShareNameLabel,
                    cifsShareNameTextBox,
                    cifsShareSizeBox,
                    cifsSizeLabel
                };

            _nfsExportControls = new ControlGroup
                {
                    nfsExportLabel,
                    nfsExportNameBox,
                    nfsExportSizeBox,
                    nfsSizeLabel
                };

            // The iSCSI group holds only the two inputs; the label4 and label5 captions are not in
            // it and keep their own enabled state.
            _iscsiControls = new ControlGroup
                {
                    iscsiVolumeBox,
                    iscsiVolumeSizeBox
                };
        }

        #region Event Handlers

        /// <summary>
        /// The presenter loads its state first, so that UpdateControlState sees the freshly pushed
        /// checkbox and radio values.
        /// </summary>
        private void StorageConfigurationWizardPage_SetActive(object sender, CancelEventArgs e)
        {
            _presenter.SetActive();

            UpdateControlState();

            SetWizardButtons(WizardButtons.Back | WizardButtons.Next | WizardButtons.Cancel);

            enableCifsCheckBox.Focus();
        }

        private void StorageConfigurationWizardPage_WizardNext(object sender, WizardPageEventArgs e)
        {
            // Only enabled and visible controls are validated, so the boxes of an unchecked
            // protocol or of the "No Assignment" option never block Next.
            if (ValidateChildren(ValidationConstraints.Enabled | ValidationConstraints.Visible))
            {
                // The presenter's result decides whether the wizard moves on; false keeps the user
                // on this page.
                e.Cancel = !_presenter.CommitConfiguration();
            }
            else
            {
                OnValidationError(EventArgs.Empty);
                MessageBox.Show(this, "Correct errors before continuing.", "Validation Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                e.Cancel = true;
            }
        }

        private void StorageConfigurationWizardPage_WizardBack(object sender, WizardPageEventArgs e)
        {
            // Going back saves the view's values without validating them.
            _presenter.SaveViewConfig();
        }

        #endregion Event Handlers

        /// <summary>
        /// Checking noPoolRadio raises CheckedChanged, which refreshes the disk view and disables
        /// the share, export and volume groups; the reason is shown later as the hover tooltip over
        /// the radios.
        /// </summary>
        public void DisallowStorageConfiguration(string reason)
        {
            noPoolRadio.Checked = true;
            twoPoolsRadio.Enabled = false;
            onePoolRadio.Enabled = false;

            ReasonForDisablingStorageOptions = reason;
        }

        /// <summary>
        /// The current radio selection is left unchanged, and the reason becomes empty, so hovering
        /// then shows an empty tooltip.
        /// </summary>
        public void AllowStorageConfiguration()
        {
            twoPoolsRadio.Enabled = true;
            onePoolRadio.Enabled = true;
            ReasonForDisablingStorageOptions = String.Empty; 
        }

        public string ReasonForDisablingStorageOptions
        {
            get; set;
        }

        #region Values for GUI to Presenter binding

        /// <summary>
        /// The name getters return trimmed text, while the setters store the value as given.
        /// </summary>
        public string CifsShareName
        {
            get
            {
                return cifsShareNameTextBox.Text.Trim();
            }
            set
            {
                cifsShareNameTextBox.Text = value;
            }
        }

        public string CifsDomain
        {
            get
            {
                return cifsDomainTextBox.Text.Trim();
            }
            set
            {
                cifsDomainTextBox.Text = value;
            }
        }

        public string CifsDomainAdminName
        {
            get
            {
                return cifsDomainAdminTextBox.Text.Trim();
            }
            set
            {
                cifsDomainAdminTextBox.Text = value;
            }
        }

        /// <summary>
        /// Unlike the other text values, the password is returned untrimmed, so leading and
        /// trailing spaces are kept.
        /// </summary>
        public string CifsDomainAdminPassword
        {
            get
            {
                return cifsDomainPasswordTextBox.Text;
            }
            set
            {
                cifsDomainPasswordTextBox.Text = value;
            }
        }

        public bool CifsChecked
        {
            get
            {
                return enableCifsCheckBox.Checked;
            }
            set
            {
                enableCifsCheckBox.Checked = value;
            }
        }

        public bool CifsEnabled
        {
            get
            {
                return enableCifsCheckBox.Enabled;
            }
            set
            {
                enableCifsCheckBox.Enabled = value;
            }
        }

        /// <summary>
        /// Read-only; the value and its unit come from the SpaceControl itself.
        /// </summary>
        public long CifsShareSize
        {
            get
            {
                return cifsShareSizeBox.Value;
            }
        }

        public bool NfsChecked
        {
            get
            {
                return enableNfsCheckBox.Checked;
            }
            set
            {
                enableNfsCheckBox.Checked = value;
            }
        }

        public bool NfsEnabled
        {
            get
            {
                return enableNfsCheckBox.Enabled;
            }
            set
            {
                enableNfsCheckBox.Enabled = value;
            }
        }

        public string NfsExportName
        {
            get
            {
                return nfsExportNameBox.Text.Trim();
            }
            set
            {
                nfsExportNameBox.Text = value;
            }
        }

        public long NfsExportSize
        {
            get
            {
                return nfsExportSizeBox.Value;
            }
        }

        public bool IscsiChecked
        {
            get
            {
                return enableIscsiCheckBox.Checked;
            }
            set
            {
                enableIscsiCheckBox.Checked = value;
            }
        }

        public bool IscsiEnabled
        {
            get
            {
                return enableIscsiCheckBox.Enabled;
            }
            set
            {
                enableIscsiCheckBox.Enabled = value;
            }
        }

        public string IscsiVolumeName
        {
            get
            {
                return iscsiVolumeBox.Text.Trim();
            }
            set
            {
                iscsiVolumeBox.Text = value;
            }
        }

        public long IscsiVolumeSize
        {
            get
            {
                return iscsiVolumeSizeBox.Value;
            }
        }
        #endregion Values for GUI to Presenter binding

        #region Event Handler
        private void HandleCheckedChanged(object sender, EventArgs e)
        {
            UpdateControlState();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Enablement is gated in three layers. For example, with CIFS checked and enabled and "One
        /// large pool" selected, the share group turns on. With an empty share name, the size box
        /// stays off. With a blank domain, the admin and password boxes stay off, even though the
        /// domain group is on.
        /// </summary>
        private void UpdateControlState()
        {
            twoPoolsLabel.Visible = twoPoolsRadio.Checked;
            // The one-pool hint is shown only on two-node systems, that is, when twoPoolsRadio is
            // visible.
            onePoolLabel.Visible = onePoolRadio.Checked && AllowTwoNodeConfiguration;
            noPoolLabel.Visible = noPoolRadio.Checked;

            _cifsShareControls.Enabled = CifsChecked && CifsEnabled && IsStorageConfigurationEnabled();
            _nfsExportControls.Enabled = NfsChecked && NfsEnabled && IsStorageConfigurationEnabled();
            _iscsiControls.Enabled = IscsiChecked && IscsiEnabled && IsStorageConfigurationEnabled();

            // These lines must follow the group assignments above, because they override the
            // group's enabled state for the size box alone.
            cifsShareSizeBox.Enabled = _cifsShareControls.Enabled && CifsShareName.Length > 0;
            nfsExportSizeBox.Enabled = _nfsExportControls.Enabled && NfsExportName.Length > 0;
            iscsiVolumeSizeBox.Enabled = _iscsiControls.Enabled && IscsiVolumeName.Length > 0;

            // Domain settings depend only on the CIFS checkbox, not on the pool choice, so domain
            // fields stay usable under "No Assignment".
            _cifsConfigControls.Enabled = CifsChecked && CifsEnabled;

            // The password box copies the admin box's state, which is computed on the line just
            // before it.
            cifsDomainAdminTextBox.Enabled = _cifsConfigControls.Enabled && CifsDomain.Length > 0;
            cifsDomainPasswordTextBox.Enabled = cifsDomainAdminTextBox.Enabled;
        }

        /// <summary>
        /// Returns false only when "No Assignment" is selected.
        /// </summary>
        public bool IsStorageConfigurationEnabled()
        {
            return !(StorageProvisioningOption == StorageProvisioningOptions.None);
        }

        #endregion private methods

        /// <summary>
        /// Writes the controls directly; the next UpdateControlState call overrides these values.
        /// </summary>
        public bool NfsExportEnabled
        {
            set
            {
                nfsExportLabel.Enabled = value;
                nfsExportNameBox.Enabled = value;
                nfsExportSizeBox.Enabled = value; 
                nfsSizeLabel.Enabled = value;
            }
        }

        /// <summary>
        /// TwoPools is the fallback, so the getter reports it even when no radio is checked.
        /// </summary>
        public StorageProvisioningOptions StorageProvisioningOption
        {
            get
            {
                if (noPoolRadio.Checked)
                {
                    return StorageProvisioningOptions.None;
                }
                else if (onePoolRadio.Checked)
                {
                    return StorageProvisioningOptions.OnePool;
                }

                return StorageProvisioningOptions.TwoPools;
            }
            // Checking a radio raises CheckedChanged and so runs StorageOptionChanged; a value
            // outside the three cases leaves the selection unchanged.
            set
            {
                switch (value)
                {
                    case StorageProvisioningOptions.None:
                        noPoolRadio.Checked = true;
                        break;
                    case StorageProvisioningOptions.OnePool:
                        onePoolRadio.Checked = true;
                        break;
                    case StorageProvisioningOptions.TwoPools:
                        twoPoolsRadio.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The pool radios follow value only while they are currently allowed. Because the Allow
        /// getters read the radio's own Enabled flag, a radio disabled here stays disabled on a
        /// later true until its Allow property is set again.
        /// </summary>
        public bool StorageProvisioningOptionEnabled
        {
            set
            {
                noPoolRadio.Enabled = value;
                onePoolRadio.Enabled = AllowOnePoolOption ? value : false;
                twoPoolsRadio.Enabled = AllowTwoPoolsOption ? value : false;
            }
        }

        /// <summary>
        /// Calls the Validating handler directly with a throwaway CancelEventArgs, so the error
        /// icon updates while typing; the Cancel result is ignored here.
        /// </summary>
        private void cifsDomainTextBox_TextChanged(object sender, EventArgs e)
        {
            cifsDomainTextBox_Validating(sender, new CancelEventArgs());

            UpdateControlState();
        }

        /// <summary>
        /// Nothing depends on the admin name, so this handler does not call UpdateControlState.
        /// </summary>
        private void cifsDomainAdminTextBox_TextChanged(object sender, EventArgs e)
        {
            cifsDomainAdminTextBox_Validating(sender, new CancelEventArgs());
        }

        private void cifsShareNameTextBox_TextChanged(object sender, EventArgs e)
        {
            cifsShareNameTextBox_Validating(sender, new CancelEventArgs());

            UpdateControlState();
        }

        private void cifsShareSizeBox_ValueChanged(object sender, EventArgs e)
        {
            cifsShareSizeBox_Validating(sender, new CancelEventArgs());
        }

        private void nfsExportNameBox_TextChanged(object sender, EventArgs e)
        {
            nfsExportNameBox_Validating(sender, new CancelEventArgs());

            UpdateControlState();
        }

        private void nfsExportSizeBox_ValueChanged(object sender, EventArgs e)
        {
            nfsExportSizeBox_Validating(sender, new CancelEventArgs());
        }

        private void iscsiVolumeBox_TextChanged(object sender, EventArgs e)
        {
            iscsiVolumeBox_Validating(sender, new CancelEventArgs());

            UpdateControlState();
        }

        private void iscsiVolumeSizeBox_ValueChanged(object sender, EventArgs e)
        {
            iscsiVolumeSizeBox_Validating(sender, new CancelEventArgs());
        }

        /// <summary>
        /// WinForms raises Validated only when Validating was not cancelled, so this clears any
        /// leftover error, including a uniqueness error, on a control that passed.
        /// </summary>
        private void control_Validated(object sender, System.EventArgs e)
        {
            ErrorProvider.SetError((Control)sender, string.Empty);
        }

        private void cifsDomainAdminTextBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateTextBox(sender, _presenter.CifsDomainAdminValidator, e);
        }

        private void cifsDomainTextBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateTextBox(sender, _presenter.CifsDomainValidator, e);
        }

        private void cifsShareNameTextBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateTextBox(sender, _presenter.CifsShareNameValidator, e);
            ValidateUniqueVolumes(e);
        }

        private void nfsExportNameBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateTextBox(sender, _presenter.NfsExportNameValidator, e);
            ValidateUniqueVolumes(e);
        }

        private void iscsiVolumeBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateTextBox(sender, _presenter.VolumeNameValidator, e);
            ValidateUniqueVolumes(e);
        }

        /// <summary>
        /// Runs for all three name boxes whatever the sender is. Example: CIFS "vol1", NFS "vol1",
        /// iSCSI "vol2" gives a "vol1" group of two. Both boxes are marked and the event is
        /// cancelled. The iSCSI box loses only a uniqueness error it may have had.
        /// </summary>
        private void ValidateUniqueVolumes(CancelEventArgs e)
        {
            var volumeBoxes = new[]
                {
                    iscsiVolumeBox,
                    cifsShareNameTextBox,
                    nfsExportNameBox
                };

            // Names are compared by their raw Text, so the check is case-sensitive and untrimmed.
            // "vol1" and "vol1 " count as different, even though the name properties trim them.
            // Blank and disabled boxes are left out, so several empty boxes never count as
            // duplicates.
            var duplicatesVolumeBoxes = volumeBoxes
                .Where(box => box.Enabled && !box.Text.IsNullorWhitespace())
                .ToLookup(box => box.Text)
                .Where(match => match.Count() > 1)
                .SelectMany(group => group)
                .ToList();

            foreach (var textBox in duplicatesVolumeBoxes)
            {
                // An error already set by a name validator takes priority and is not replaced by
                // the uniqueness message.
                if (ErrorProvider.GetError(textBox).IsNullorWhitespace())
                {
                    ErrorProvider.SetError(textBox, _shareExportAndVolumeNamesMustBeUnique);
                }
                    
                e.Cancel = true;
            }

            var boxesToClear = volumeBoxes.Except(duplicatesVolumeBoxes);
            foreach (var textBox in boxesToClear)
            {
                // Only the uniqueness message is removed here, so a box that fails its own name
                // validator keeps that error.
                if (ErrorProvider.GetError(textBox) == _shareExportAndVolumeNamesMustBeUnique)
                {
                    ErrorProvider.SetError(textBox, string.Empty);
                }
            }
        }

        /// <summary>
        /// If the sender is not a TextBox, the method does nothing and leaves e unchanged. On
        /// success it clears the box's error; the callers then run ValidateUniqueVolumes, which may
        /// set a duplicate error again.
        /// </summary>
        private void ValidateTextBox(object sender, TextValidator validator, CancelEventArgs e)
        {
            var txtBox = sender as TextBox;

            if (txtBox == null)
            {
                return;
            }

            // Validates the trimmed text, matching what the name properties return to the
            // presenter.
            var result = validator.Validate(txtBox.Text.Trim());

            if (!result.Success)
            {
                e.Cancel = true;
                ErrorProvider.SetError(txtBox, result.FailureString);
            }
            else
            {
                ErrorProvider.SetError(txtBox, string.Empty);
            }
        }

        private void cifsShareSizeBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateSpaceControl(sender, _presenter.VolumeSizeValidator, e);
        }

        private void nfsExportSizeBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateSpaceControl(sender, _presenter.VolumeSizeValidator, e);
        }

        private void iscsiVolumeSizeBox_Validating(object sender, CancelEventArgs e)
        {
            ValidateSpaceControl(sender, _presenter.VolumeSizeValidator, e);
        }

        /// <summary>
        /// The validator receives the whole SpaceControl rather than a number, so it sees both the
        /// value and the selected unit; a non-SpaceControl sender is ignored.
        /// </summary>
        private void ValidateSpaceControl(object sender, SpaceSizeValidator validator, CancelEventArgs e)
        {
            var spaceControl = sender as SpaceControl;

            if (spaceControl == null)
            {
                return;
            }

            var result = validator.Validate(spaceControl);

            if (!result.Success)
            {
                e.Cancel = true;
                ErrorProvider.SetError(spaceControl, result.FailureString);
            }
            else
            {
                ErrorProvider.SetError(spaceControl, string.Empty);
            }
        }

        /// <summary>
        /// Cancel confirmation is delegated to the shared wizard view model, which receives this
        /// page and may set e.Cancel.
        /// </summary>
        private void StorageConfigurationWizardPage_QueryCancel(object sender, CancelEventArgs e)
        {
            SystemSetupWizardViewModel.QueryCancel(e, this);
        }

        #region Disk View

        /// <summary>
        /// The disk-view properties pass straight through to the labels and DiskLayoutBox controls;
        /// the presenter sets them from UpdateDiskView.
        /// </summary>
        public string Controller1Name
        {
            get
            {
                return controllerLabel1.Text;
            }
            set
            {
                controllerLabel1.Text = value;
            }
        }

        public int Controller1ParityDiskCount
        {
            get
            {
               return parityDiskBox1.DiskCount;
            }
            set
            {
                parityDiskBox1.DiskCount = value;
            }
        }

        public int Controller1DataDiskCount
        {
            get
            {
                return dataDiskBox1.DiskCount;
            }
            set
            {
                dataDiskBox1.DiskCount = value;
            }
        }

        public int Controller1SpareDiskCount
        {
            get
            {
                return spareDiskBox1.DiskCount;
            }
            set
            {
                spareDiskBox1.DiskCount = value;
            }
        }

        public string Controller2Name
        {
            get
            {
                return controllerLabel2.Text;
            }
            set
            {
                controllerLabel2.Text = value;
            }
        }

        public int Controller2ParityDiskCount
        {
            get
            {
                return parityDiskBox2.DiskCount;
            }
            set
            {
                parityDiskBox2.DiskCount = value;
            }
        }

        public int Controller2DataDiskCount
        {
            get
            {
                return dataDiskBox2.DiskCount;
            }
            set
            {
                dataDiskBox2.DiskCount = value;
            }
        }

        public int Controller2SpareDiskCount
        {
            get
            {
                return spareDiskBox2.DiskCount;
            }
            set
            {
                spareDiskBox2.DiskCount = value;
            }
        }

        /// <summary>
        /// Each of these two setters reformats the label on its own. After only one of them is set,
        /// the message mixes the new value with the old one, or with null on first use.
        /// </summary>
        public int AvailableSpareCount
        {
            get
            {
                return _availableSpareCount;
            }
            set
            {
                _availableSpareCount = value;

                UpdateProvisioningLabel();
            }
        }
        public string SpareDiskSizeFormatted
        {
            get
            {
                return _spareDiskSizeFormatted;
            }
            set
            {
                _spareDiskSizeFormatted = value;

                UpdateProvisioningLabel();
            }
        }

        /// <summary>
        /// Setting the format does not refresh the label; it takes effect the next time the count
        /// or size is set.
        /// </summary>
        public string ProvisioningMessageFormat
        {
            set
            {
                _provisioningMessageFormat = value;
            }
        }

        /// <summary>
        /// Reports true only while the radio is both visible and enabled; the setter changes only
        /// Enabled.
        /// </summary>
        public bool AllowTwoPoolsOption
        {
            get { return twoPoolsRadio.Visible && twoPoolsRadio.Enabled; }
            set { twoPoolsRadio.Enabled = value; }
        }

        public bool AllowOnePoolOption
        {
            get { return onePoolRadio.Visible && onePoolRadio.Enabled; }
            set { onePoolRadio.Enabled = value; }
        }

        /// <summary>
        /// String.Format with two arguments: a count of 12 and "500 GB" give "You currently have 12
        /// spare disks, 500 GB each. ..." A format that refers to {2} or higher would throw a
        /// FormatException.
        /// </summary>
        private void UpdateProvisioningLabel()
        {
            provisioningMessageLabel.Text = String.Format(_provisioningMessageFormat,
                                                          AvailableSpareCount, SpareDiskSizeFormatted);
        }

        /// <summary>
        /// Two-node mode is defined by twoPoolsRadio's visibility. The setter shows or hides the
        /// second controller's disk row and picks a default pool radio, which raises
        /// StorageOptionChanged.
        /// </summary>
        public bool AllowTwoNodeConfiguration
        {
            get
            {
                return twoPoolsRadio.Visible;
            }
            set
            {
                twoPoolsRadio.Visible = value;

                twoPoolsLabel.Visible = value;
                // onePoolLabel is set visible here, but UpdateControlState then shows it only
                // while onePoolRadio is checked.
                onePoolLabel.Visible = value;

                controllerLabel2.Visible = value;
                parityDiskBox2.Visible = value;
                dataDiskBox2.Visible = value;
                spareDiskBox2.Visible = value;

                if (value)
                {
                    twoPoolsRadio.Checked = true;
                }
                else
                {
                    onePoolRadio.Checked = true;
                }
            }
        }

        /// <summary>
        /// WinForms raises CheckedChanged on both the radio being unchecked and the one being
        /// checked, so switching pools runs this handler twice.
        /// </summary>
        private void StorageOptionChanged(object sender, EventArgs e)
        {
            _presenter.UpdateDiskView();

            UpdateControlState();
        }

        #endregion

        /// <summary>
        /// A disabled control does not receive mouse events, so moving over a disabled name box
        /// reaches this panel; the box bounds and e.Location are both in panel coordinates.
        /// </summary>
        private void storageSpaceLayoutPanel_MouseMove(object sender, MouseEventArgs e)
        {
            bool shareBoxMouseMove = false;

            foreach (var box in new[] { cifsShareNameTextBox, nfsExportNameBox, iscsiVolumeBox })
            {
                if (box.Bounds.Contains(e.Location) && noPoolRadio.Checked)
                {
                    shareBoxMouseMove = true;

                    toolTip1.Show("System Setup does not support\n configuring storage on systems\n with no pool assignment",
                        this, e.Location.UpperLeft());
                }
            }

            if (!shareBoxMouseMove)
            {
                toolTip1.Hide(this);
            }
        }

        /// <summary>
        /// The reason tooltip is shown again only when the pointer position differs from
        /// _previousLocation, so repeated MouseMove events at the same point do not reshow it.
        /// </summary>
        void diskAllocationOptionPanel_MouseMove(object sender, MouseEventArgs e)
        {
            bool storageOptionsMouseMove = false;
            foreach (var option in new[] { noPoolRadio, onePoolRadio, twoPoolsRadio })
            {
                if (option.Bounds.Contains(e.Location))
                {
                    storageOptionsMouseMove = true;

                    if (Math.Abs(e.Location.X - _previousLocation.X) > 0 || Math.Abs(e.Location.Y - _previousLocation.Y) > 0)
                    {
                        toolTip2.Show(ReasonForDisablingStorageOptions, this, e.Location.UpperLeft());

                        _previousLocation = e.Location;
                    }
                }

                // The search stops at the first radio under the pointer.
                if (storageOptionsMouseMove)
                {
                    break;
                }
            }

            if (!storageOptionsMouseMove)
                {
                    toolTip2.Hide(this);

                    _previousLocation = new Point(0, 0);
                }
            }

        /// <summary>
        /// Resetting the stored point lets the tooltip show again when the pointer comes back, even
        /// at the same spot.
        /// </summary>
        private void diskAllocationOptionPanel_MouseLeave(object sender, EventArgs e)
        {
            toolTip2.Hide(this);
            _previousLocation = new Point(0, 0);
        }

        /// <summary>
        /// components owns both tooltips and the ErrorProvider, so disposing it releases them as
        /// well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout and wires the events. Each name and size box gets change, Validating
        /// and Validated handlers; the password box gets none, so it is never validated. All three
        /// pool radios share StorageOptionChanged, and all three checkboxes share
        /// HandleCheckedChanged. AutoValidate.EnableAllowFocusChange lets focus leave an invalid
        /// field, so errors are enforced only by the Next handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            this.toolTip2 = new ToolTip(this.components);
            this.storageSpaceLayoutPanel = new TableLayoutPanel();
            this.iscsiVolumeSizeBox = new SpaceControl();
            this.cifsShareSizeBox = new SpaceControl();
            this.iscsiVolumeBox = new TextBox();
            this.cifsDomainPasswordTextBox = new TextBox();
            this.cifsShareNameTextBox = new TextBox();
            this.label4 = new Label();
            this.stoageSpaceGroupHeadingLabel = new Label();
            this.cifsSizeLabel = new Label();
            this.cifsDomainAdminTextBox = new TextBox();
            this.cifsShareNameLabel = new Label();
            this.cifsDomainTextBox = new TextBox();
            this.protocolsGroupHeadingLabel = new Label();
            this.cifsDomainPasswordLabel = new Label();
            this.cifsDomainAdminLabel = new Label();
            this.cifsDomainLabel = new Label();
            this.iscsiVolumePanel = new TableLayoutPanel();
            this.enableCifsCheckBox = new CheckBoxSeparator();
            this.enableIscsiCheckBox = new CheckBoxSeparator();
            this.enableNfsCheckBox = new CheckBoxSeparator();
            this.diskAllocationOptionPanel = new TableLayoutPanel();
            this.twoPoolsRadio = new RadioButton();
            this.twoPoolsLabel = new Label();
            this.onePoolRadio = new RadioButton();
            this.onePoolLabel = new Label();
            this.noPoolRadio = new RadioButton();
            this.noPoolLabel = new Label();
            this.nfsExportNameBox = new TextBox();
            this.nfsExportLabel = new Label();
            this.nfsSizeLabel = new Label();
            this.nfsExportSizeBox = new SpaceControl();
            this.parityLabel = new Label();
            this.dataLabel = new Label();
            this.spareLabel = new Label();
            this.controllerLabel1 = new Label();
            this.parityDiskBox1 = new DiskLayoutBox();
            this.dataDiskBox1 = new DiskLayoutBox();
            this.spareDiskBox1 = new DiskLayoutBox();
            this.controllerLabel2 = new Label();
            this.label5 = new Label();
            this.dataDiskBox2 = new DiskLayoutBox();
            this.parityDiskBox2 = new DiskLayoutBox();
            this.spareDiskBox2 = new DiskLayoutBox();
            this.provisioningMessageLabel = new Label();
            this.ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.storageSpaceLayoutPanel.SuspendLayout();
            this.diskAllocationOptionPanel.SuspendLayout();
            ((ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // storageSpaceLayoutPanel
            // 
            this.storageSpaceLayoutPanel.ColumnCount = 6;
            this.storageSpaceLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.storageSpaceLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.storageSpaceLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.storageSpaceLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.storageSpaceLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.storageSpaceLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.storageSpaceLayoutPanel.Controls.Add(this.iscsiVolumeSizeBox, 3, 16);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsShareSizeBox, 3, 9);
            this.storageSpaceLayoutPanel.Controls.Add(this.iscsiVolumeBox, 3, 15);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsDomainPasswordTextBox, 1, 10);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsShareNameTextBox, 3, 8);
            this.storageSpaceLayoutPanel.Controls.Add(this.label4, 2, 15);
            this.storageSpaceLayoutPanel.Controls.Add(this.stoageSpaceGroupHeadingLabel, 0, 0);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsSizeLabel, 2, 9);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsDomainAdminTextBox, 1, 9);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsShareNameLabel, 2, 8);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsDomainTextBox, 1, 8);
            this.storageSpaceLayoutPanel.Controls.Add(this.protocolsGroupHeadingLabel, 0, 6);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsDomainPasswordLabel, 0, 10);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsDomainAdminLabel, 0, 9);
            this.storageSpaceLayoutPanel.Controls.Add(this.cifsDomainLabel, 0, 8);
            this.storageSpaceLayoutPanel.Controls.Add(this.iscsiVolumePanel, 1, 15);
            this.storageSpaceLayoutPanel.Controls.Add(this.enableCifsCheckBox, 0, 7);
            this.storageSpaceLayoutPanel.Controls.Add(this.enableIscsiCheckBox, 0, 14);
            this.storageSpaceLayoutPanel.Controls.Add(this.enableNfsCheckBox, 0, 11);
            this.storageSpaceLayoutPanel.Controls.Add(this.diskAllocationOptionPanel, 0, 2);
            this.storageSpaceLayoutPanel.Controls.Add(this.nfsExportNameBox, 3, 12);
            this.storageSpaceLayoutPanel.Controls.Add(this.nfsExportLabel, 2, 12);
            this.storageSpaceLayoutPanel.Controls.Add(this.nfsSizeLabel, 2, 13);
            this.storageSpaceLayoutPanel.Controls.Add(this.nfsExportSizeBox, 3, 13);
            this.storageSpaceLayoutPanel.Controls.Add(this.parityLabel, 3, 2);
            this.storageSpaceLayoutPanel.Controls.Add(this.dataLabel, 4, 2);
            this.storageSpaceLayoutPanel.Controls.Add(this.spareLabel, 5, 2);
            this.storageSpaceLayoutPanel.Controls.Add(this.controllerLabel1, 2, 3);
            this.storageSpaceLayoutPanel.Controls.Add(this.parityDiskBox1, 3, 3);
            this.storageSpaceLayoutPanel.Controls.Add(this.dataDiskBox1, 4, 3);
            this.storageSpaceLayoutPanel.Controls.Add(this.spareDiskBox1, 5, 3);
            this.storageSpaceLayoutPanel.Controls.Add(this.controllerLabel2, 2, 4);
            this.storageSpaceLayoutPanel.Controls.Add(this.label5, 2, 16);
            this.storageSpaceLayoutPanel.Controls.Add(this.dataDiskBox2, 4, 4);
            this.storageSpaceLayoutPanel.Controls.Add(this.parityDiskBox2, 3, 4);
            this.storageSpaceLayoutPanel.Controls.Add(this.spareDiskBox2, 5, 4);
            this.storageSpaceLayoutPanel.Controls.Add(this.provisioningMessageLabel, 0, 1);
            this.storageSpaceLayoutPanel.Dock = DockStyle.Fill;
            this.storageSpaceLayoutPanel.Location = new Point(0, 0);
            this.storageSpaceLayoutPanel.Name = "storageSpaceLayoutPanel";
            this.storageSpaceLayoutPanel.Padding = new Padding(20, 10, 20, 20);
            this.storageSpaceLayoutPanel.RowCount = 18;
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle());
            this.storageSpaceLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.storageSpaceLayoutPanel.Size = new Size(806, 500);
            this.storageSpaceLayoutPanel.TabIndex = 8;
            this.storageSpaceLayoutPanel.MouseMove += new MouseEventHandler(this.storageSpaceLayoutPanel_MouseMove);
            // 
            // iscsiVolumeSizeBox
            // 
            this.iscsiVolumeSizeBox.Anchor = AnchorStyles.Left;
            this.iscsiVolumeSizeBox.BackColor = Color.White;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.iscsiVolumeSizeBox, 3);
            this.iscsiVolumeSizeBox.Location = new Point(472, 470);
            this.iscsiVolumeSizeBox.Margin = new Padding(4);
            this.iscsiVolumeSizeBox.MaximumSize = new Size(0, 26);
            this.iscsiVolumeSizeBox.MinimumSize = new Size(107, 26);
            this.iscsiVolumeSizeBox.Name = "iscsiVolumeSizeBox";
            this.iscsiVolumeSizeBox.SelectedUnit = null;
            this.iscsiVolumeSizeBox.Size = new Size(107, 26);
            this.iscsiVolumeSizeBox.SpaceCoefficient = 100D;
            this.iscsiVolumeSizeBox.TabIndex = 2;
            this.iscsiVolumeSizeBox.ValueChanged += new SpaceControl.ValueChangedHandler(this.iscsiVolumeSizeBox_ValueChanged);
            this.iscsiVolumeSizeBox.Validating += new CancelEventHandler(this.iscsiVolumeSizeBox_Validating);
            this.iscsiVolumeSizeBox.Validated += new EventHandler(this.control_Validated);
            // 
            // cifsShareSizeBox
            // 
            this.cifsShareSizeBox.Anchor = AnchorStyles.Left;
            this.cifsShareSizeBox.BackColor = Color.White;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.cifsShareSizeBox, 3);
            this.cifsShareSizeBox.Location = new Point(471, 257);
            this.cifsShareSizeBox.MaximumSize = new Size(0, 26);
            this.cifsShareSizeBox.MinimumSize = new Size(107, 26);
            this.cifsShareSizeBox.Name = "cifsShareSizeBox";
            this.cifsShareSizeBox.SelectedUnit = null;
            this.cifsShareSizeBox.Size = new Size(107, 26);
            this.cifsShareSizeBox.SpaceCoefficient = 100D;
            this.cifsShareSizeBox.TabIndex = 1;
            this.cifsShareSizeBox.ValueChanged += new SpaceControl.ValueChangedHandler(this.cifsShareSizeBox_ValueChanged);
            this.cifsShareSizeBox.Validating += new CancelEventHandler(this.cifsShareSizeBox_Validating);
            this.cifsShareSizeBox.Validated += new EventHandler(this.control_Validated);
            // 
            // iscsiVolumeBox
            // 
            this.iscsiVolumeBox.Anchor = AnchorStyles.Left;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.iscsiVolumeBox, 3);
            this.iscsiVolumeBox.Location = new Point(471, 443);
            this.iscsiVolumeBox.MaxLength = 60;
            this.iscsiVolumeBox.Name = "iscsiVolumeBox";
            this.iscsiVolumeBox.Size = new Size(173, 20);
            this.iscsiVolumeBox.TabIndex = 1;
            this.iscsiVolumeBox.TextChanged += new EventHandler(this.iscsiVolumeBox_TextChanged);
            this.iscsiVolumeBox.Validating += new CancelEventHandler(this.iscsiVolumeBox_Validating);
            this.iscsiVolumeBox.Validated += new EventHandler(this.control_Validated);
            // 
            // cifsDomainPasswordTextBox
            // 
            this.cifsDomainPasswordTextBox.Anchor = AnchorStyles.Left;
            this.cifsDomainPasswordTextBox.Location = new Point(219, 289);
            this.cifsDomainPasswordTextBox.MaxLength = 40;
            this.cifsDomainPasswordTextBox.Name = "cifsDomainPasswordTextBox";
            this.cifsDomainPasswordTextBox.Size = new Size(117, 20);
            this.cifsDomainPasswordTextBox.TabIndex = 2;
            this.cifsDomainPasswordTextBox.UseSystemPasswordChar = true;
            // 
            // cifsShareNameTextBox
            // 
            this.cifsShareNameTextBox.Anchor = AnchorStyles.Left;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.cifsShareNameTextBox, 3);
            this.cifsShareNameTextBox.Location = new Point(471, 231);
            this.cifsShareNameTextBox.MaxLength = 60;
            this.cifsShareNameTextBox.Name = "cifsShareNameTextBox";
            this.cifsShareNameTextBox.Size = new Size(174, 20);
            this.cifsShareNameTextBox.TabIndex = 0;
            this.cifsShareNameTextBox.TextChanged += new EventHandler(this.cifsShareNameTextBox_TextChanged);
            this.cifsShareNameTextBox.Validating += new CancelEventHandler(this.cifsShareNameTextBox_Validating);
            this.cifsShareNameTextBox.Validated += new EventHandler(this.control_Validated);
            // 
            // label4
            // 
            this.label4.Anchor = AnchorStyles.Right;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(397, 446);
            this.label4.Name = "label4";
            this.label4.Size = new Size(68, 14);
            this.label4.TabIndex = 0;
            this.label4.Text = "LUN Volume:";
            // 
            // stoageSpaceGroupHeadingLabel
            // 
            this.stoageSpaceGroupHeadingLabel.AutoSize = true;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.stoageSpaceGroupHeadingLabel, 4);
            this.stoageSpaceGroupHeadingLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.stoageSpaceGroupHeadingLabel.Location = new Point(23, 13);
            this.stoageSpaceGroupHeadingLabel.Margin = new Padding(3);
            this.stoageSpaceGroupHeadingLabel.Name = "stoageSpaceGroupHeadingLabel";
            this.stoageSpaceGroupHeadingLabel.Size = new Size(102, 16);
            this.stoageSpaceGroupHeadingLabel.TabIndex = 2;
            this.stoageSpaceGroupHeadingLabel.Text = "Storage Space";
            // 
            // cifsSizeLabel
            // 
            this.cifsSizeLabel.Anchor = AnchorStyles.Right;
            this.cifsSizeLabel.AutoSize = true;
            this.cifsSizeLabel.Location = new Point(434, 263);
            this.cifsSizeLabel.Name = "cifsSizeLabel";
            this.cifsSizeLabel.Size = new Size(31, 14);
            this.cifsSizeLabel.TabIndex = 66;
            this.cifsSizeLabel.Text = "Size:";
            // 
            // cifsDomainAdminTextBox
            // 
            this.cifsDomainAdminTextBox.Anchor = AnchorStyles.Left;
            this.cifsDomainAdminTextBox.Location = new Point(219, 260);
            this.cifsDomainAdminTextBox.MaxLength = 40;
            this.cifsDomainAdminTextBox.Name = "cifsDomainAdminTextBox";
            this.cifsDomainAdminTextBox.Size = new Size(117, 20);
            this.cifsDomainAdminTextBox.TabIndex = 1;
            this.cifsDomainAdminTextBox.TextChanged += new EventHandler(this.cifsDomainAdminTextBox_TextChanged);
            this.cifsDomainAdminTextBox.Validating += new CancelEventHandler(this.cifsDomainAdminTextBox_Validating);
            this.cifsDomainAdminTextBox.Validated += new EventHandler(this.control_Validated);
            // 
            // cifsShareNameLabel
            // 
            this.cifsShareNameLabel.Anchor = AnchorStyles.Right;
            this.cifsShareNameLabel.AutoSize = true;
            this.cifsShareNameLabel.Location = new Point(411, 234);
            this.cifsShareNameLabel.Name = "cifsShareNameLabel";
            this.cifsShareNameLabel.Size = new Size(54, 14);
            this.cifsShareNameLabel.TabIndex = 1;
            this.cifsShareNameLabel.Text = "Share as:";
            // 
            // cifsDomainTextBox
            // 
            this.cifsDomainTextBox.Anchor = AnchorStyles.Left;
            this.cifsDomainTextBox.Location = new Point(219, 231);
            this.cifsDomainTextBox.MaxLength = 65;
            this.cifsDomainTextBox.Name = "cifsDomainTextBox";
            this.cifsDomainTextBox.Size = new Size(172, 20);
            this.cifsDomainTextBox.TabIndex = 0;
            this.cifsDomainTextBox.TextChanged += new EventHandler(this.cifsDomainTextBox_TextChanged);
            this.cifsDomainTextBox.Validating += new CancelEventHandler(this.cifsDomainTextBox_Validating);
            this.cifsDomainTextBox.Validated += new EventHandler(this.control_Validated);
            // 
            // protocolsGroupHeadingLabel
            // 
            this.protocolsGroupHeadingLabel.AutoSize = true;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.protocolsGroupHeadingLabel, 4);
            this.protocolsGroupHeadingLabel.Font = new Font("Arial", 9.75F, FontStyle.Bold);
            this.protocolsGroupHeadingLabel.Location = new Point(23, 178);
            this.protocolsGroupHeadingLabel.Margin = new Padding(3, 15, 3, 0);
            this.protocolsGroupHeadingLabel.Name = "protocolsGroupHeadingLabel";
            this.protocolsGroupHeadingLabel.Size = new Size(67, 16);
            this.protocolsGroupHeadingLabel.TabIndex = 5;
            this.protocolsGroupHeadingLabel.Text = "Protocols";
            // 
            // cifsDomainPasswordLabel
            // 
            this.cifsDomainPasswordLabel.Anchor = AnchorStyles.Right;
            this.cifsDomainPasswordLabel.AutoSize = true;
            this.cifsDomainPasswordLabel.Location = new Point(50, 292);
            this.cifsDomainPasswordLabel.Margin = new Padding(30, 0, 3, 0);
            this.cifsDomainPasswordLabel.Name = "cifsDomainPasswordLabel";
            this.cifsDomainPasswordLabel.Size = new Size(163, 14);
            this.cifsDomainPasswordLabel.TabIndex = 56;
            this.cifsDomainPasswordLabel.Text = "Domain administrator password:";
            // 
            // cifsDomainAdminLabel
            // 
            this.cifsDomainAdminLabel.Anchor = AnchorStyles.Right;
            this.cifsDomainAdminLabel.AutoSize = true;
            this.cifsDomainAdminLabel.Location = new Point(103, 263);
            this.cifsDomainAdminLabel.Margin = new Padding(30, 0, 3, 0);
            this.cifsDomainAdminLabel.Name = "cifsDomainAdminLabel";
            this.cifsDomainAdminLabel.Size = new Size(110, 14);
            this.cifsDomainAdminLabel.TabIndex = 54;
            this.cifsDomainAdminLabel.Text = "Domain administrator:";
            // 
            // cifsDomainLabel
            // 
            this.cifsDomainLabel.Anchor = AnchorStyles.Right;
            this.cifsDomainLabel.AutoSize = true;
            this.cifsDomainLabel.Location = new Point(88, 234);
            this.cifsDomainLabel.Margin = new Padding(30, 0, 3, 0);
            this.cifsDomainLabel.Name = "cifsDomainLabel";
            this.cifsDomainLabel.Size = new Size(125, 14);
            this.cifsDomainLabel.TabIndex = 52;
            this.cifsDomainLabel.Text = "Active Directory domain:";
            // 
            // iscsiVolumePanel
            // 
            this.iscsiVolumePanel.AutoSize = true;
            this.iscsiVolumePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.iscsiVolumePanel.ColumnCount = 2;
            this.iscsiVolumePanel.ColumnStyles.Add(new ColumnStyle());
            this.iscsiVolumePanel.ColumnStyles.Add(new ColumnStyle());
            this.iscsiVolumePanel.Location = new Point(219, 443);
            this.iscsiVolumePanel.Name = "iscsiVolumePanel";
            this.iscsiVolumePanel.RowCount = 2;
            this.iscsiVolumePanel.RowStyles.Add(new RowStyle());
            this.iscsiVolumePanel.RowStyles.Add(new RowStyle());
            this.iscsiVolumePanel.Size = new Size(0, 0);
            this.iscsiVolumePanel.TabIndex = 7;
            // 
            // enableCifsCheckBox
            // 
            this.enableCifsCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.enableCifsCheckBox.AutoSize = true;
            this.enableCifsCheckBox.BackColor = Color.White;
            this.enableCifsCheckBox.Checked = false;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.enableCifsCheckBox, 6);
            this.enableCifsCheckBox.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            this.enableCifsCheckBox.Location = new Point(35, 204);
            this.enableCifsCheckBox.Margin = new Padding(15, 10, 3, 6);
            this.enableCifsCheckBox.Name = "enableCifsCheckBox";
            this.enableCifsCheckBox.Size = new Size(748, 18);
            this.enableCifsCheckBox.TabIndex = 1;
            this.enableCifsCheckBox.Text = "Enable Windows (SMB/CIFS) clients";
            this.enableCifsCheckBox.CheckedChanged += new EventHandler(this.HandleCheckedChanged);
            // 
            // enableIscsiCheckBox
            // 
            this.enableIscsiCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.enableIscsiCheckBox.AutoSize = true;
            this.enableIscsiCheckBox.BackColor = Color.White;
            this.enableIscsiCheckBox.Checked = false;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.enableIscsiCheckBox, 6);
            this.enableIscsiCheckBox.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            this.enableIscsiCheckBox.Location = new Point(35, 416);
            this.enableIscsiCheckBox.Margin = new Padding(15, 10, 3, 6);
            this.enableIscsiCheckBox.Name = "enableIscsiCheckBox";
            this.enableIscsiCheckBox.Size = new Size(748, 18);
            this.enableIscsiCheckBox.TabIndex = 6;
            this.enableIscsiCheckBox.Text = "Enable iSCSI initiators";
            this.enableIscsiCheckBox.CheckedChanged += new EventHandler(this.HandleCheckedChanged);
            // 
            // enableNfsCheckBox
            // 
            this.enableNfsCheckBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.enableNfsCheckBox.AutoSize = true;
            this.enableNfsCheckBox.BackColor = Color.White;
            this.enableNfsCheckBox.Checked = false;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.enableNfsCheckBox, 6);
            this.enableNfsCheckBox.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            this.enableNfsCheckBox.Location = new Point(35, 322);
            this.enableNfsCheckBox.Margin = new Padding(15, 10, 3, 6);
            this.enableNfsCheckBox.Name = "enableNfsCheckBox";
            this.enableNfsCheckBox.Size = new Size(748, 18);
            this.enableNfsCheckBox.TabIndex = 4;
            this.enableNfsCheckBox.Text = "Enable UNIX/Linux (NFS) clients";
            this.enableNfsCheckBox.CheckedChanged += new EventHandler(this.HandleCheckedChanged);
            // 
            // diskAllocationOptionPanel
            // 
            this.diskAllocationOptionPanel.AutoSize = true;
            this.diskAllocationOptionPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.diskAllocationOptionPanel.ColumnCount = 1;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.diskAllocationOptionPanel, 2);
            this.diskAllocationOptionPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.diskAllocationOptionPanel.Controls.Add(this.twoPoolsRadio, 0, 0);
            this.diskAllocationOptionPanel.Controls.Add(this.twoPoolsLabel, 0, 1);
            this.diskAllocationOptionPanel.Controls.Add(this.onePoolRadio, 0, 2);
            this.diskAllocationOptionPanel.Controls.Add(this.onePoolLabel, 0, 3);
            this.diskAllocationOptionPanel.Controls.Add(this.noPoolRadio, 0, 4);
            this.diskAllocationOptionPanel.Controls.Add(this.noPoolLabel, 0, 5);
            this.diskAllocationOptionPanel.Dock = DockStyle.Fill;
            this.diskAllocationOptionPanel.Location = new Point(20, 52);
            this.diskAllocationOptionPanel.Margin = new Padding(0);
            this.diskAllocationOptionPanel.Name = "diskAllocationOptionPanel";
            this.diskAllocationOptionPanel.RowCount = 6;
            this.storageSpaceLayoutPanel.SetRowSpan(this.diskAllocationOptionPanel, 4);
            this.diskAllocationOptionPanel.RowStyles.Add(new RowStyle());
            this.diskAllocationOptionPanel.RowStyles.Add(new RowStyle());
            this.diskAllocationOptionPanel.RowStyles.Add(new RowStyle());
            this.diskAllocationOptionPanel.RowStyles.Add(new RowStyle());
            this.diskAllocationOptionPanel.RowStyles.Add(new RowStyle());
            this.diskAllocationOptionPanel.RowStyles.Add(new RowStyle());
            this.diskAllocationOptionPanel.Size = new Size(374, 111);
            this.diskAllocationOptionPanel.TabIndex = 73;
            this.diskAllocationOptionPanel.MouseLeave += new EventHandler(this.diskAllocationOptionPanel_MouseLeave);
            this.diskAllocationOptionPanel.MouseMove += new MouseEventHandler(this.diskAllocationOptionPanel_MouseMove);
            // 
            // twoPoolsRadio
            // 
            this.twoPoolsRadio.AutoSize = true;
            this.twoPoolsRadio.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            this.twoPoolsRadio.Location = new Point(15, 4);
            this.twoPoolsRadio.Margin = new Padding(15, 4, 3, 0);
            this.twoPoolsRadio.Name = "twoPoolsRadio";
            this.twoPoolsRadio.Size = new Size(115, 18);
            this.twoPoolsRadio.TabIndex = 68;
            this.twoPoolsRadio.TabStop = true;
            this.twoPoolsRadio.Text = "Two equal pools";
            this.twoPoolsRadio.UseVisualStyleBackColor = true;
            this.twoPoolsRadio.CheckedChanged += new EventHandler(this.StorageOptionChanged);
            // 
            // twoPoolsLabel
            // 
            this.twoPoolsLabel.AutoSize = true;
            this.twoPoolsLabel.ForeColor = Color.FromArgb(102, 102, 102);
            this.twoPoolsLabel.Location = new Point(30, 23);
            this.twoPoolsLabel.Margin = new Padding(30, 1, 3, 0);
            this.twoPoolsLabel.Name = "twoPoolsLabel";
            this.twoPoolsLabel.Size = new Size(257, 14);
            this.twoPoolsLabel.TabIndex = 71;
            this.twoPoolsLabel.Text = "\"Active/active\" serves data through both controllers";
            // 
            // onePoolRadio
            // 
            this.onePoolRadio.AutoSize = true;
            this.onePoolRadio.Font = new Font("Arial", 8.25F, FontStyle.Bold);
            this.onePoolRadio.Location = new Point(15, 41);
            this.onePoolRadio.Margin = new Padding(15, 4, 3, 0);
            this.onePoolRadio.Name = "onePoolRadio";
            this.onePoolRadio.Size = new Size(105, 18);
            this.onePoolRadio.TabIndex = 69;
            this.onePoolRadio.TabStop = true;
            this.onePoolRadio.Text = "One large pool";
            this.onePoolRadio.UseVisualStyleBackColor = true;
            this.onePoolRadio.CheckedChanged += new EventHandler(this.StorageOptionChanged);
            // 
            // onePoolLabel
            // 
            this.onePoolLabel.AutoSize = true;
            this.onePoolLabel.ForeColor = Color.FromArgb(102, 102, 102);
            this.onePoolLabel.Location = new Point(30, 60);
            this.onePoolLabel.Margin = new Padding(30, 1, 3, 0);
            this.onePoolLabel.Name = "onePoolLabel";
            this.onePoolLabel.Size = new Size(313, 14);
            this.onePoolLabel.TabIndex = 72;
            this.onePoolLabel.Text = "\"Active/passive\" serves all data through one controller at a time";
            // 
            // noPoolRadio
            // 
            this.noPoolRadio.AutoSize = true;
            this.noPoolRadio.Location = new Point(15, 78);
            this.noPoolRadio.Margin = new Padding(15, 4, 3, 0);
            this.noPoolRadio.Name = "noPoolRadio";
            this.noPoolRadio.Size = new Size(97, 18);
            this.noPoolRadio.TabIndex = 70;
            this.noPoolRadio.TabStop = true;
            this.noPoolRadio.Text = "No Assignment";
            this.noPoolRadio.UseVisualStyleBackColor = true;
            this.noPoolRadio.CheckedChanged += new EventHandler(this.StorageOptionChanged);
            // 
            // noPoolLabel
            // 
            this.noPoolLabel.AutoSize = true;
            this.noPoolLabel.ForeColor = Color.FromArgb(102, 102, 102);
            this.noPoolLabel.Location = new Point(30, 97);
            this.noPoolLabel.Margin = new Padding(30, 1, 3, 0);
            this.noPoolLabel.Name = "noPoolLabel";
            this.noPoolLabel.Size = new Size(252, 14);
            this.noPoolLabel.TabIndex = 73;
            this.noPoolLabel.Text = "Leaves disks as they are for you to configure later";
            // 
            // nfsExportNameBox
            // 
            this.nfsExportNameBox.Anchor = AnchorStyles.Left;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.nfsExportNameBox, 3);
            this.nfsExportNameBox.Location = new Point(471, 349);
            this.nfsExportNameBox.MaxLength = 60;
            this.nfsExportNameBox.Name = "nfsExportNameBox";
            this.nfsExportNameBox.Size = new Size(172, 20);
            this.nfsExportNameBox.TabIndex = 0;
            this.nfsExportNameBox.TextChanged += new EventHandler(this.nfsExportNameBox_TextChanged);
            this.nfsExportNameBox.Validating += new CancelEventHandler(this.nfsExportNameBox_Validating);
            this.nfsExportNameBox.Validated += new EventHandler(this.control_Validated);
            // 
            // nfsExportLabel
            // 
            this.nfsExportLabel.Anchor = AnchorStyles.Right;
            this.nfsExportLabel.AutoSize = true;
            this.nfsExportLabel.Location = new Point(409, 352);
            this.nfsExportLabel.Name = "nfsExportLabel";
            this.nfsExportLabel.Size = new Size(56, 14);
            this.nfsExportLabel.TabIndex = 59;
            this.nfsExportLabel.Text = "Export as:";
            // 
            // nfsSizeLabel
            // 
            this.nfsSizeLabel.Anchor = AnchorStyles.Right;
            this.nfsSizeLabel.AutoSize = true;
            this.nfsSizeLabel.Location = new Point(434, 382);
            this.nfsSizeLabel.Name = "nfsSizeLabel";
            this.nfsSizeLabel.Size = new Size(31, 14);
            this.nfsSizeLabel.TabIndex = 67;
            this.nfsSizeLabel.Text = "Size:";
            // 
            // nfsExportSizeBox
            // 
            this.nfsExportSizeBox.Anchor = AnchorStyles.Left;
            this.nfsExportSizeBox.BackColor = Color.White;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.nfsExportSizeBox, 3);
            this.nfsExportSizeBox.Location = new Point(472, 376);
            this.nfsExportSizeBox.Margin = new Padding(4);
            this.nfsExportSizeBox.MaximumSize = new Size(0, 26);
            this.nfsExportSizeBox.MinimumSize = new Size(107, 26);
            this.nfsExportSizeBox.Name = "nfsExportSizeBox";
            this.nfsExportSizeBox.SelectedUnit = null;
            this.nfsExportSizeBox.Size = new Size(107, 26);
            this.nfsExportSizeBox.SpaceCoefficient = 100D;
            this.nfsExportSizeBox.TabIndex = 1;
            this.nfsExportSizeBox.ValueChanged += new SpaceControl.ValueChangedHandler(this.nfsExportSizeBox_ValueChanged);
            this.nfsExportSizeBox.Validating += new CancelEventHandler(this.nfsExportSizeBox_Validating);
            this.nfsExportSizeBox.Validated += new EventHandler(this.control_Validated);
            // 
            // parityLabel
            // 
            this.parityLabel.AutoSize = true;
            this.parityLabel.Location = new Point(469, 52);
            this.parityLabel.Margin = new Padding(1, 0, 3, 0);
            this.parityLabel.Name = "parityLabel";
            this.parityLabel.Size = new Size(34, 14);
            this.parityLabel.TabIndex = 74;
            this.parityLabel.Text = "Parity";
            // 
            // dataLabel
            // 
            this.dataLabel.AutoSize = true;
            this.dataLabel.Location = new Point(507, 52);
            this.dataLabel.Margin = new Padding(1, 0, 3, 0);
            this.dataLabel.Name = "dataLabel";
            this.dataLabel.Size = new Size(29, 14);
            this.dataLabel.TabIndex = 75;
            this.dataLabel.Text = "Data";
            // 
            // spareLabel
            // 
            this.spareLabel.AutoSize = true;
            this.spareLabel.Location = new Point(580, 52);
            this.spareLabel.Margin = new Padding(1, 0, 3, 0);
            this.spareLabel.Name = "spareLabel";
            this.spareLabel.Size = new Size(36, 14);
            this.spareLabel.TabIndex = 76;
            this.spareLabel.Text = "Spare";
            // 
            // controllerLabel1
            // 
            this.controllerLabel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.controllerLabel1.AutoSize = true;
            this.controllerLabel1.Location = new Point(406, 69);
            this.controllerLabel1.Margin = new Padding(3, 3, 3, 0);
            this.controllerLabel1.Name = "controllerLabel1";
            this.controllerLabel1.Size = new Size(59, 14);
            this.controllerLabel1.TabIndex = 77;
            this.controllerLabel1.Text = "Controller1";
            // 
            // parityDiskBox1
            // 
            this.parityDiskBox1.AutoSize = true;
            this.parityDiskBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.parityDiskBox1.DiskCount = 2;
            this.parityDiskBox1.ForeColor = Color.FromArgb(108, 172, 228);
            this.parityDiskBox1.Location = new Point(471, 69);
            this.parityDiskBox1.Name = "parityDiskBox1";
            this.parityDiskBox1.Size = new Size(20, 16);
            this.parityDiskBox1.TabIndex = 78;
            // 
            // dataDiskBox1
            // 
            this.dataDiskBox1.AutoSize = true;
            this.dataDiskBox1.DiskCount = 18;
            this.dataDiskBox1.ForeColor = Color.FromArgb(0, 103, 197);
            this.dataDiskBox1.Location = new Point(509, 69);
            this.dataDiskBox1.Margin = new Padding(3, 3, 10, 3);
            this.dataDiskBox1.MinimumSize = new Size(60, 15);
            this.dataDiskBox1.Name = "dataDiskBox1";
            this.dataDiskBox1.Size = new Size(60, 48);
            this.dataDiskBox1.TabIndex = 79;
            // 
            // spareDiskBox1
            // 
            this.spareDiskBox1.AutoSize = true;
            this.spareDiskBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.spareDiskBox1.DiskCount = 12;
            this.spareDiskBox1.ForeColor = Color.FromArgb(200, 201, 199);
            this.spareDiskBox1.Location = new Point(582, 69);
            this.spareDiskBox1.Name = "spareDiskBox1";
            this.spareDiskBox1.Size = new Size(60, 32);
            this.spareDiskBox1.TabIndex = 80;
            // 
            // controllerLabel2
            // 
            this.controllerLabel2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.controllerLabel2.AutoSize = true;
            this.controllerLabel2.Location = new Point(406, 123);
            this.controllerLabel2.Margin = new Padding(3, 3, 3, 0);
            this.controllerLabel2.Name = "controllerLabel2";
            this.controllerLabel2.Size = new Size(59, 14);
            this.controllerLabel2.TabIndex = 81;
            this.controllerLabel2.Text = "Controller1";
            // 
            // label5
            // 
            this.label5.Anchor = AnchorStyles.Right;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(434, 476);
            this.label5.Name = "label5";
            this.label5.Size = new Size(31, 14);
            this.label5.TabIndex = 67;
            this.label5.Text = "Size:";
            // 
            // dataDiskBox2
            // 
            this.dataDiskBox2.AutoSize = true;
            this.dataDiskBox2.DiskCount = 6;
            this.dataDiskBox2.ForeColor = Color.FromArgb(0, 103, 197);
            this.dataDiskBox2.Location = new Point(509, 123);
            this.dataDiskBox2.Margin = new Padding(3, 3, 10, 3);
            this.dataDiskBox2.MinimumSize = new Size(60, 15);
            this.dataDiskBox2.Name = "dataDiskBox2";
            this.dataDiskBox2.Size = new Size(60, 16);
            this.dataDiskBox2.TabIndex = 82;
            // 
            // parityDiskBox2
            // 
            this.parityDiskBox2.AutoSize = true;
            this.parityDiskBox2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.parityDiskBox2.DiskCount = 2;
            this.parityDiskBox2.ForeColor = Color.FromArgb(108, 172, 228);
            this.parityDiskBox2.Location = new Point(471, 123);
            this.parityDiskBox2.Name = "parityDiskBox2";
            this.parityDiskBox2.Size = new Size(20, 16);
            this.parityDiskBox2.TabIndex = 83;
            // 
            // spareDiskBox2
            // 
            this.spareDiskBox2.AutoSize = true;
            this.spareDiskBox2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.spareDiskBox2.DiskCount = 12;
            this.spareDiskBox2.ForeColor = Color.FromArgb(200, 201, 199);
            this.spareDiskBox2.Location = new Point(582, 123);
            this.spareDiskBox2.Name = "spareDiskBox2";
            this.spareDiskBox2.Size = new Size(60, 32);
            this.spareDiskBox2.TabIndex = 84;
            // 
            // provisioningMessageLabel
            // 
            this.provisioningMessageLabel.AutoSize = true;
            this.storageSpaceLayoutPanel.SetColumnSpan(this.provisioningMessageLabel, 6);
            this.provisioningMessageLabel.ForeColor = Color.FromArgb(102, 102, 102);
            this.provisioningMessageLabel.Location = new Point(23, 32);
            this.provisioningMessageLabel.Name = "provisioningMessageLabel";
            this.provisioningMessageLabel.Size = new Size(402, 14);
            this.provisioningMessageLabel.TabIndex = 85;
            this.provisioningMessageLabel.Text = "You currently have {0} spare disks, {1} each. How would you like to assign them?";
            // 
            // ErrorProvider
            // 
            this.ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.ErrorProvider.ContainerControl = this;
            // 
            // StorageConfigurationWizardPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoValidate = AutoValidate.EnableAllowFocusChange;
            this.Controls.Add(this.storageSpaceLayoutPanel);
            this.Font = new Font("Arial", 8.25F);
            this.ForeColor = Color.FromArgb(51, 51, 51);
            this.Name = "StorageConfigurationWizardPage";
            this.Size = new Size(806, 500);
            this.SetActive += new CancelEventHandler(this.StorageConfigurationWizardPage_SetActive);
            this.WizardNext += new WizardPageEventHandler(this.StorageConfigurationWizardPage_WizardNext);
            this.WizardBack += new WizardPageEventHandler(this.StorageConfigurationWizardPage_WizardBack);
            this.QueryCancel += new CancelEventHandler(this.StorageConfigurationWizardPage_QueryCancel);
            this.storageSpaceLayoutPanel.ResumeLayout(false);
            this.storageSpaceLayoutPanel.PerformLayout();
            this.diskAllocationOptionPanel.ResumeLayout(false);
            this.diskAllocationOptionPanel.PerformLayout();
            ((ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
