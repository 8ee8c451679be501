namespace DataONTAP.SystemSetup.UI
{
    partial class ControllerDiscoveryWizardPage
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControllerDiscoveryWizardPage));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.BodyPanel = new System.Windows.Forms.Panel();
            this.discoverPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.interfacesBox = new System.Windows.Forms.ComboBox();
            this.RefreshButton = new System.Windows.Forms.PictureBox();
            this.InvalidAddressPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.ControlPanelLink = new System.Windows.Forms.LinkLabel();
            this.scanPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.noDhcpExplanation = new System.Windows.Forms.Label();
            this.ipRangeLabel = new System.Windows.Forms.Label();
            this.minIpControl = new IPAddressControlLib.IPAddressControl();
            this.dashLabel = new System.Windows.Forms.Label();
            this.maxIpControl = new IPAddressControlLib.IPAddressControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.statusLabel = new System.Windows.Forms.Label();
            this.runningSpinner = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.discoverButton = new System.Windows.Forms.Button();
            this.discoveredControllersGrid = new System.Windows.Forms.DataGridView();
            this.SystemNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IpAddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ModelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VersionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SerialNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.discoverLabel = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.radioButtonNoDhcp = new System.Windows.Forms.RadioButton();
            this.radioButtonUseDhcp = new System.Windows.Forms.RadioButton();
            this.HeaderPanel = new System.Windows.Forms.Panel();
            this.HeadingLabel = new System.Windows.Forms.Label();
            this.ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.BodyPanel.SuspendLayout();
            this.discoverPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RefreshButton)).BeginInit();
            this.InvalidAddressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.scanPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.runningSpinner)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.discoveredControllersGrid)).BeginInit();
            this.panel2.SuspendLayout();
            this.HeaderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // BodyPanel
            // 
            this.BodyPanel.Controls.Add(this.discoverPanel);
            this.BodyPanel.Controls.Add(this.scanPanel);
            this.BodyPanel.Controls.Add(this.tableLayoutPanel1);
            this.BodyPanel.Controls.Add(this.discoverButton);
            this.BodyPanel.Controls.Add(this.discoveredControllersGrid);
            this.BodyPanel.Controls.Add(this.discoverLabel);
            this.BodyPanel.Controls.Add(this.panel2);
            this.BodyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BodyPanel.Location = new System.Drawing.Point(0, 31);
            this.BodyPanel.Name = "BodyPanel";
            this.BodyPanel.Padding = new System.Windows.Forms.Padding(40);
            this.BodyPanel.Size = new System.Drawing.Size(780, 429);
            this.BodyPanel.TabIndex = 0;
            // 
            // discoverPanel
            // 
            this.discoverPanel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.discoverPanel.Controls.Add(this.label2);
            this.discoverPanel.Controls.Add(this.label1);
            this.discoverPanel.Controls.Add(this.interfacesBox);
            this.discoverPanel.Controls.Add(this.RefreshButton);
            this.discoverPanel.Controls.Add(this.InvalidAddressPanel);
            this.discoverPanel.Location = new System.Drawing.Point(141, 96);
            this.discoverPanel.Name = "discoverPanel";
            this.discoverPanel.Size = new System.Drawing.Size(539, 109);
            this.discoverPanel.TabIndex = 107;
            // 
            // label2
            // 
            this.discoverPanel.SetFlowBreak(this.label2, true);
            this.label2.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.label2.Location = new System.Drawing.Point(3, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(3, 0, 3, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(517, 37);
            this.label2.TabIndex = 90;
            this.label2.Text = "When you power on the storage system, System Setup assigns it a temporary IP address to use until you've configured its permanent address.";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(107, 14);
            this.label1.TabIndex = 100;
            this.label1.Text = "Network connection:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // interfacesBox
            // 
            this.interfacesBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.interfacesBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.interfacesBox.FormattingEnabled = true;
            this.interfacesBox.Location = new System.Drawing.Point(116, 50);
            this.interfacesBox.Name = "interfacesBox";
            this.interfacesBox.Size = new System.Drawing.Size(354, 22);
            this.interfacesBox.TabIndex = 0;
            this.interfacesBox.SelectedIndexChanged += new System.EventHandler(this.interfacesBox_SelectedIndexChanged);
            // 
            // RefreshButton
            // 
            this.RefreshButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.RefreshButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.RefreshButton.Image = DataONTAP.SystemSetup.Properties.Resources.Refresh;
            this.RefreshButton.Location = new System.Drawing.Point(476, 53);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(16, 16);
            this.RefreshButton.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.RefreshButton.TabIndex = 101;
            this.RefreshButton.TabStop = false;
            this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
            // 
            // InvalidAddressPanel
            // 
            this.InvalidAddressPanel.AutoSize = true;
            this.InvalidAddressPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.InvalidAddressPanel.Controls.Add(this.pictureBox1);
            this.InvalidAddressPanel.Controls.Add(this.label3);
            this.InvalidAddressPanel.Controls.Add(this.ControlPanelLink);
            this.InvalidAddressPanel.Location = new System.Drawing.Point(3, 85);
            this.InvalidAddressPanel.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.InvalidAddressPanel.Name = "InvalidAddressPanel";
            this.InvalidAddressPanel.Size = new System.Drawing.Size(495, 16);
            this.InvalidAddressPanel.TabIndex = 112;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = DataONTAP.SystemSetup.Properties.Resources.Error_Events_16x16;
            this.pictureBox1.Location = new System.Drawing.Point(3, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 104;
            this.pictureBox1.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.label3.Location = new System.Drawing.Point(22, 0);
            this.label3.Margin = new System.Windows.Forms.Padding(0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(403, 14);
            this.label3.TabIndex = 102;
            this.label3.Text = "In order to use this connection, you must first configure a valid IPv4 address in the";
            // 
            // ControlPanelLink
            // 
            this.ControlPanelLink.AutoSize = true;
            this.ControlPanelLink.Location = new System.Drawing.Point(425, 0);
            this.ControlPanelLink.Margin = new System.Windows.Forms.Padding(0);
            this.ControlPanelLink.Name = "ControlPanelLink";
            this.ControlPanelLink.Size = new System.Drawing.Size(70, 14);
            this.ControlPanelLink.TabIndex = 103;
            this.ControlPanelLink.TabStop = true;
            this.ControlPanelLink.Text = "Control Panel";
            this.ControlPanelLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ControlPanelLink_LinkClicked);
            // 
            // scanPanel
            // 
            this.scanPanel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.scanPanel.Controls.Add(this.noDhcpExplanation);
            this.scanPanel.Controls.Add(this.ipRangeLabel);
            this.scanPanel.Controls.Add(this.minIpControl);
            this.scanPanel.Controls.Add(this.dashLabel);
            this.scanPanel.Controls.Add(this.maxIpControl);
            this.scanPanel.Location = new System.Drawing.Point(141, 96);
            this.scanPanel.Name = "scanPanel";
            this.scanPanel.Size = new System.Drawing.Size(520, 94);
            this.scanPanel.TabIndex = 106;
            // 
            // noDhcpExplanation
            // 
            this.noDhcpExplanation.AutoSize = true;
            this.noDhcpExplanation.Dock = System.Windows.Forms.DockStyle.Top;
            this.scanPanel.SetFlowBreak(this.noDhcpExplanation, true);
            this.noDhcpExplanation.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.noDhcpExplanation.Location = new System.Drawing.Point(3, 0);
            this.noDhcpExplanation.Margin = new System.Windows.Forms.Padding(3, 0, 3, 15);
            this.noDhcpExplanation.Name = "noDhcpExplanation";
            this.noDhcpExplanation.Size = new System.Drawing.Size(476, 14);
            this.noDhcpExplanation.TabIndex = 96;
            this.noDhcpExplanation.Text = "Select this option if your storage system already has an IP address, such as from a DHCP server.";
            // 
            // ipRangeLabel
            // 
            this.ipRangeLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ipRangeLabel.AutoSize = true;
            this.ipRangeLabel.Location = new System.Drawing.Point(3, 36);
            this.ipRangeLabel.Name = "ipRangeLabel";
            this.ipRangeLabel.Size = new System.Drawing.Size(92, 14);
            this.ipRangeLabel.TabIndex = 93;
            this.ipRangeLabel.Text = "IP address range:";
            // 
            // minIpControl
            // 
            this.minIpControl.AllowInternalTab = false;
            this.minIpControl.AutoHeight = true;
            this.minIpControl.BackColor = System.Drawing.SystemColors.Window;
            this.minIpControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.minIpControl.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.minIpControl.Location = new System.Drawing.Point(118, 33);
            this.minIpControl.Margin = new System.Windows.Forms.Padding(20, 4, 4, 4);
            this.minIpControl.MinimumSize = new System.Drawing.Size(87, 20);
            this.minIpControl.Name = "minIpControl";
            this.minIpControl.ReadOnly = false;
            this.minIpControl.Size = new System.Drawing.Size(126, 20);
            this.minIpControl.TabIndex = 0;
            this.minIpControl.Text = "...";
            this.minIpControl.FieldChangedEvent += new System.EventHandler<IPAddressControlLib.FieldChangedEventArgs>(this.minIpControl_FieldChangedEvent);
            this.minIpControl.Leave += new System.EventHandler(this.minIpControl_Leave);
            this.minIpControl.Validating += new System.ComponentModel.CancelEventHandler(this.ipControls_Validating);
            this.minIpControl.Validated += new System.EventHandler(this.ipControls_Validated);
            // 
            // dashLabel
            // 
            this.dashLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.dashLabel.AutoSize = true;
            this.dashLabel.Location = new System.Drawing.Point(251, 36);
            this.dashLabel.Name = "dashLabel";
            this.dashLabel.Size = new System.Drawing.Size(11, 14);
            this.dashLabel.TabIndex = 95;
            this.dashLabel.Text = "-";
            // 
            // maxIpControl
            // 
            this.maxIpControl.AllowInternalTab = false;
            this.maxIpControl.AutoHeight = true;
            this.maxIpControl.BackColor = System.Drawing.SystemColors.Window;
            this.maxIpControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.maxIpControl.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.maxIpControl.Location = new System.Drawing.Point(269, 33);
            this.maxIpControl.Margin = new System.Windows.Forms.Padding(4);
            this.maxIpControl.MinimumSize = new System.Drawing.Size(87, 20);
            this.maxIpControl.Name = "maxIpControl";
            this.maxIpControl.ReadOnly = false;
            this.maxIpControl.Size = new System.Drawing.Size(126, 20);
            this.maxIpControl.TabIndex = 1;
            this.maxIpControl.Text = "...";
            this.maxIpControl.FieldChangedEvent += new System.EventHandler<IPAddressControlLib.FieldChangedEventArgs>(this.maxIpControl_FieldChangedEvent);
            this.maxIpControl.Leave += new System.EventHandler(this.maxIpControl_Leave);
            this.maxIpControl.Validating += new System.ComponentModel.CancelEventHandler(this.ipControls_Validating);
            this.maxIpControl.Validated += new System.EventHandler(this.ipControls_Validated);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.statusLabel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.runningSpinner, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(46, 248);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(691, 27);
            this.tableLayoutPanel1.TabIndex = 111;
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.statusLabel.AutoSize = true;
            this.statusLabel.Location = new System.Drawing.Point(626, 6);
            this.statusLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(65, 14);
            this.statusLabel.TabIndex = 98;
            this.statusLabel.Text = "Not Running";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // runningSpinner
            // 
            this.runningSpinner.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.runningSpinner.Enabled = false;
            this.runningSpinner.Image = ((System.Drawing.Image)(resources.GetObject("runningSpinner.Image")));
            this.runningSpinner.Location = new System.Drawing.Point(604, 5);
            this.runningSpinner.MinimumSize = new System.Drawing.Size(16, 16);
            this.runningSpinner.Name = "runningSpinner";
            this.runningSpinner.Size = new System.Drawing.Size(16, 16);
            this.runningSpinner.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.runningSpinner.TabIndex = 99;
            this.runningSpinner.TabStop = false;
            this.runningSpinner.Visible = false;
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.Location = new System.Drawing.Point(0, 6);
            this.label4.Margin = new System.Windows.Forms.Padding(0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(170, 14);
            this.label4.TabIndex = 19;
            this.label4.Text = "Discovered storage systems:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // discoverButton
            // 
            this.discoverButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.discoverButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.discoverButton.Font = new System.Drawing.Font("Arial", 9.75F);
            this.discoverButton.Location = new System.Drawing.Point(317, 211);
            this.discoverButton.Name = "discoverButton";
            this.discoverButton.Size = new System.Drawing.Size(109, 31);
            this.discoverButton.TabIndex = 108;
            this.discoverButton.Text = "&Discover";
            this.discoverButton.UseVisualStyleBackColor = false;
            this.discoverButton.Click += new System.EventHandler(this.discoverButton_Click);
            // 
            // discoveredControllersGrid
            // 
            this.discoveredControllersGrid.AllowUserToAddRows = false;
            this.discoveredControllersGrid.AllowUserToDeleteRows = false;
            this.discoveredControllersGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.discoveredControllersGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.discoveredControllersGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.discoveredControllersGrid.BackgroundColor = System.Drawing.Color.White;
            this.discoveredControllersGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.discoveredControllersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.discoveredControllersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SystemNameColumn,
            this.IpAddressColumn,
            this.ModelColumn,
            this.VersionColumn,
            this.SerialNumberColumn});
            this.discoveredControllersGrid.GridColor = System.Drawing.SystemColors.ControlLight;
            this.discoveredControllersGrid.Location = new System.Drawing.Point(46, 275);
            this.discoveredControllersGrid.MultiSelect = false;
            this.discoveredControllersGrid.Name = "discoveredControllersGrid";
            this.discoveredControllersGrid.ReadOnly = true;
            this.discoveredControllersGrid.RowHeadersVisible = false;
            this.discoveredControllersGrid.RowTemplate.Height = 24;
            this.discoveredControllersGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.discoveredControllersGrid.Size = new System.Drawing.Size(691, 111);
            this.discoveredControllersGrid.TabIndex = 109;
            this.discoveredControllersGrid.SelectionChanged += new System.EventHandler(this.discoveredControllersGrid_SelectionChanged);
            // 
            // SystemNameColumn
            // 
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.SystemNameColumn.DefaultCellStyle = dataGridViewCellStyle1;
            this.SystemNameColumn.HeaderText = "System Name";
            this.SystemNameColumn.Name = "SystemNameColumn";
            this.SystemNameColumn.ReadOnly = true;
            // 
            // IpAddressColumn
            // 
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.IpAddressColumn.DefaultCellStyle = dataGridViewCellStyle2;
            this.IpAddressColumn.HeaderText = "IP Address";
            this.IpAddressColumn.Name = "IpAddressColumn";
            this.IpAddressColumn.ReadOnly = true;
            // 
            // ModelColumn
            // 
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.ModelColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.ModelColumn.HeaderText = "Model";
            this.ModelColumn.Name = "ModelColumn";
            this.ModelColumn.ReadOnly = true;
            // 
            // VersionColumn
            // 
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.VersionColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.VersionColumn.FillWeight = 150F;
            this.VersionColumn.HeaderText = "Version";
            this.VersionColumn.Name = "VersionColumn";
            this.VersionColumn.ReadOnly = true;
            // 
            // SerialNumberColumn
            // 
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.SerialNumberColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.SerialNumberColumn.HeaderText = "Serial Number";
            this.SerialNumberColumn.Name = "SerialNumberColumn";
            this.SerialNumberColumn.ReadOnly = true;
            // 
            // discoverLabel
            // 
            this.discoverLabel.AutoSize = true;
            this.discoverLabel.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.discoverLabel.Location = new System.Drawing.Point(43, 40);
            this.discoverLabel.Name = "discoverLabel";
            this.discoverLabel.Size = new System.Drawing.Size(151, 15);
            this.discoverLabel.TabIndex = 110;
            this.discoverLabel.Text = "Discover Storage System";
            // 
            // panel2
            // 
            this.panel2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.panel2.Controls.Add(this.radioButtonNoDhcp);
            this.panel2.Controls.Add(this.radioButtonUseDhcp);
            this.panel2.Location = new System.Drawing.Point(119, 63);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(542, 30);
            this.panel2.TabIndex = 105;
            // 
            // radioButtonNoDhcp
            // 
            this.radioButtonNoDhcp.AutoSize = true;
            this.radioButtonNoDhcp.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonNoDhcp.Location = new System.Drawing.Point(198, 6);
            this.radioButtonNoDhcp.Name = "radioButtonNoDhcp";
            this.radioButtonNoDhcp.Size = new System.Drawing.Size(197, 18);
            this.radioButtonNoDhcp.TabIndex = 11;
            this.radioButtonNoDhcp.Text = "Search a range of IP addresses";
            this.radioButtonNoDhcp.UseVisualStyleBackColor = true;
            this.radioButtonNoDhcp.CheckedChanged += new System.EventHandler(this.radioButtonNoDhcp_CheckedChanged);
            // 
            // radioButtonUseDhcp
            // 
            this.radioButtonUseDhcp.AutoSize = true;
            this.radioButtonUseDhcp.Checked = true;
            this.radioButtonUseDhcp.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioButtonUseDhcp.Location = new System.Drawing.Point(9, 6);
            this.radioButtonUseDhcp.Name = "radioButtonUseDhcp";
            this.radioButtonUseDhcp.Size = new System.Drawing.Size(124, 18);
            this.radioButtonUseDhcp.TabIndex = 10;
            this.radioButtonUseDhcp.TabStop = true;
            this.radioButtonUseDhcp.Text = "Discover normally";
            this.radioButtonUseDhcp.UseVisualStyleBackColor = true;
            this.radioButtonUseDhcp.CheckedChanged += new System.EventHandler(this.radioButtonUseDhcp_CheckedChanged);
            // 
            // HeaderPanel
            // 
            this.HeaderPanel.AutoSize = true;
            this.HeaderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.HeaderPanel.Controls.Add(this.HeadingLabel);
            this.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.HeaderPanel.Location = new System.Drawing.Point(0, 0);
            this.HeaderPanel.Name = "HeaderPanel";
            this.HeaderPanel.Padding = new System.Windows.Forms.Padding(15, 15, 15, 0);
            this.HeaderPanel.Size = new System.Drawing.Size(780, 31);
            this.HeaderPanel.TabIndex = 113;
            // 
            // HeadingLabel
            // 
            this.HeadingLabel.AutoSize = true;
            this.HeadingLabel.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HeadingLabel.Location = new System.Drawing.Point(18, 15);
            this.HeadingLabel.Name = "HeadingLabel";
            this.HeadingLabel.Size = new System.Drawing.Size(345, 16);
            this.HeadingLabel.TabIndex = 111;
            this.HeadingLabel.Text = "Before you can configure anything you must discover";
            // 
            // ErrorProvider
            // 
            this.ErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.ErrorProvider.ContainerControl = this;
            // 
            // ControllerDiscoveryWizardPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.Controls.Add(this.BodyPanel);
            this.Controls.Add(this.HeaderPanel);
            this.Font = new System.Drawing.Font("Arial", 8.25F);
            this.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            this.Name = "ControllerDiscoveryWizardPage";
            this.Size = new System.Drawing.Size(780, 460);
            this.SetActive += new System.ComponentModel.CancelEventHandler(this.ControllerDiscoveryWizardPage_SetActive);
            this.WizardNext += new DataONTAP.SystemSetup.MVVM.Wizard.WizardPageEventHandler(this.ControllerDiscoveryWizardPage_WizardNext);
            this.QueryCancel += new System.ComponentModel.CancelEventHandler(this.ControllerDiscoveryWizardPage_QueryCancel);
            this.BodyPanel.ResumeLayout(false);
            this.BodyPanel.PerformLayout();
            this.discoverPanel.ResumeLayout(false);
            this.discoverPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.RefreshButton)).EndInit();
            this.InvalidAddressPanel.ResumeLayout(false);
            this.InvalidAddressPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.scanPanel.ResumeLayout(false);
            this.scanPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.runningSpinner)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.discoveredControllersGrid)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.HeaderPanel.ResumeLayout(false);
            this.HeaderPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel BodyPanel;
        private System.Windows.Forms.FlowLayoutPanel discoverPanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        internal System.Windows.Forms.ComboBox interfacesBox;
        private System.Windows.Forms.PictureBox RefreshButton;
        private System.Windows.Forms.FlowLayoutPanel scanPanel;
        private System.Windows.Forms.Label noDhcpExplanation;
        private System.Windows.Forms.Label ipRangeLabel;
        internal IPAddressControlLib.IPAddressControl minIpControl;
        private System.Windows.Forms.Label dashLabel;
        internal IPAddressControlLib.IPAddressControl maxIpControl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.PictureBox runningSpinner;
        private System.Windows.Forms.Label label4;
        internal System.Windows.Forms.Button discoverButton;
        internal System.Windows.Forms.DataGridView discoveredControllersGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn SystemNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn IpAddressColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ModelColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn VersionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SerialNumberColumn;
        private System.Windows.Forms.Label discoverLabel;
        private System.Windows.Forms.Panel panel2;
        internal System.Windows.Forms.RadioButton radioButtonNoDhcp;
        internal System.Windows.Forms.RadioButton radioButtonUseDhcp;
        private System.Windows.Forms.ToolTip toolTip1;
        internal System.Windows.Forms.ErrorProvider ErrorProvider;
        private System.Windows.Forms.Panel HeaderPanel;
        private System.Windows.Forms.Label HeadingLabel;
        private System.Windows.Forms.FlowLayoutPanel InvalidAddressPanel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel ControlPanelLink;
    }
}
