/*
 * Shows the closing summary page. Each time the page becomes active it fills the read-only text
 * box from the view model, writes the HTML report again and stores its URL for the
 * printable-summary link. It also shows the log link only when a log file exists. Both links open
 * their targets with Process.Start.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Wizard.UI;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// The closing 7-mode page: the plain-text summary of what was set up, with links to the
    /// printable HTML report and to the log.
    /// </summary>
    public class ConfigurationSummaryWizardPage : WizardPage
    {
        internal ConfigurationSummaryViewModel _model;
        internal Uri _summaryUrl;

        private IContainer components;
        private Panel BodyPanel;
        private FlowLayoutPanel SuccessPanel;
        private PictureBox pictureBox2;
        private Label label1;
        internal TextBox summaryTextBox;
        private LinkLabel linkLog;
        private LinkLabel linkLabelHTML;

        public override string Description
        {
            get { return "Summary"; }
        }

        public ConfigurationSummaryWizardPage(ConfigurationSummaryViewModel model)
        {
            _model = model;
            InitializeComponent();
        }

        private void ConfigurationSummaryWizardPage_SetActive(object sender, CancelEventArgs e)
        {
            // The report is written again on every visit, so it shows the current settings.
            summaryTextBox.Text = _model.GetSummaryText().Replace("\n", Environment.NewLine);
            // The report is generated before its URL is read, so the link points at the file just
            // written.
            _model.GenerateSummaryReport();
            _summaryUrl = _model.GetSummaryReportUrl();

            // With the link hidden when there is no log file, its click handler only runs with a
            // file name to pass to Notepad.
            linkLog.Visible = (Program.LogFile != null);

            SetWizardButtons(WizardButtons.Back | WizardButtons.Close);
        }

        private void linkLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start("notepad.exe", Program.LogFile);
        }

        private void linkLabelHTML_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(_summaryUrl.AbsoluteUri);
        }

        /// <summary>
        /// Clean up any components being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Anchors decide how the page resizes. The links stay at the top right, SuccessPanel is
        /// anchored to the top only and so keeps its place relative to the centre, and the summary
        /// box grows with every edge.
        /// </summary>
        private void InitializeComponent()
        {
            BodyPanel = new Panel();
            linkLabelHTML = new LinkLabel();
            linkLog = new LinkLabel();
            SuccessPanel = new FlowLayoutPanel();
            pictureBox2 = new PictureBox();
            label1 = new Label();
            summaryTextBox = new TextBox();
            BodyPanel.SuspendLayout();
            SuccessPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox2).BeginInit();
            SuspendLayout();
            // 
            // BodyPanel
            // 
            BodyPanel.Controls.Add(linkLabelHTML);
            BodyPanel.Controls.Add(linkLog);
            BodyPanel.Controls.Add(SuccessPanel);
            BodyPanel.Controls.Add(summaryTextBox);
            BodyPanel.Dock = DockStyle.Fill;
            BodyPanel.Location = new Point(0, 0);
            BodyPanel.Name = "BodyPanel";
            BodyPanel.Padding = new Padding(20);
            BodyPanel.Size = new Size(806, 500);
            BodyPanel.TabIndex = 0;
            // 
            // linkLabelHTML
            // 
            linkLabelHTML.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            linkLabelHTML.AutoSize = true;
            linkLabelHTML.Location = new Point(653, 29);
            linkLabelHTML.Name = "linkLabelHTML";
            linkLabelHTML.Size = new Size(95, 14);
            linkLabelHTML.TabIndex = 11;
            linkLabelHTML.TabStop = true;
            linkLabelHTML.Text = "Printable summary";
            linkLabelHTML.LinkClicked += linkLabelHTML_LinkClicked;
            // 
            // linkLog
            // 
            linkLog.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            linkLog.AutoSize = true;
            linkLog.Location = new Point(761, 29);
            linkLog.Name = "linkLog";
            linkLog.Size = new Size(25, 14);
            linkLog.TabIndex = 10;
            linkLog.TabStop = true;
            linkLog.Text = "Log";
            linkLog.LinkClicked += linkLog_LinkClicked;
            // 
            // SuccessPanel
            // 
            SuccessPanel.Anchor = AnchorStyles.Top;
            SuccessPanel.AutoSize = true;
            SuccessPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            SuccessPanel.BackColor = Color.FromArgb(214, 233, 175);
            SuccessPanel.Controls.Add(pictureBox2);
            SuccessPanel.Controls.Add(label1);
            SuccessPanel.Location = new Point(258, 23);
            SuccessPanel.MaximumSize = new Size(1300, 27);
            SuccessPanel.Name = "SuccessPanel";
            SuccessPanel.Size = new Size(290, 27);
            SuccessPanel.TabIndex = 8;
            // 
            // pictureBox2
            // 
            pictureBox2.Anchor = AnchorStyles.Left;
            pictureBox2.Image = Properties.Resources.Ok_Success_16x16;
            pictureBox2.Location = new Point(3, 3);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Padding = new Padding(3);
            pictureBox2.Size = new Size(22, 22);
            pictureBox2.TabIndex = 2;
            pictureBox2.TabStop = false;
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(31, 7);
            label1.Name = "label1";
            label1.Size = new Size(256, 14);
            label1.TabIndex = 1;
            label1.Text = "You have successfully set up your storage system!";
            // 
            // summaryTextBox
            // 
            summaryTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            summaryTextBox.BackColor = Color.White;
            summaryTextBox.Location = new Point(23, 73);
            summaryTextBox.Multiline = true;
            summaryTextBox.Name = "summaryTextBox";
            summaryTextBox.ReadOnly = true;
            summaryTextBox.ScrollBars = ScrollBars.Vertical;
            summaryTextBox.Size = new Size(760, 404);
            summaryTextBox.TabIndex = 7;
            // 
            // ConfigurationSummaryWizardPage
            // 
            AutoScaleDimensions = new SizeF(6F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(BodyPanel);
            Font = new Font("Arial", 8.25F);
            ForeColor = Color.FromArgb(51, 51, 51);
            Name = "ConfigurationSummaryWizardPage";
            Size = new Size(806, 500);
            SetActive += ConfigurationSummaryWizardPage_SetActive;
            BodyPanel.ResumeLayout(false);
            BodyPanel.PerformLayout();
            SuccessPanel.ResumeLayout(false);
            SuccessPanel.PerformLayout();
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
        }
    }
}
