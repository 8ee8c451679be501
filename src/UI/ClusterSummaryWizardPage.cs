/*
 * A wizard page that ends the setup flow. It shows a success banner above an embedded browser
 * holding a summary report. Each time the page is activated it notifies its presenter, disables
 * the storage pool pages when no pool was configured, and leaves only Back and Close enabled.
 * ShowReport loads the report into the browser. Any later navigation inside the browser is
 * cancelled and handed to Explorer or the shell. The Log and Printable summary links open the log
 * file and the report outside the wizard.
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
    public class ClusterSummaryWizardPage : WizardPage
    {
        internal ClusterSummaryPresenter _model;
        /// <summary>
        /// Holds the URL last passed to ShowReport. The Navigating handler lets only this URL load
        /// in place, and the Printable summary link opens it, so ShowReport must run before that
        /// link is clicked.
        /// </summary>
        internal Uri _summaryUrl;

        private IContainer components;
        private Panel BodyPanel;
        internal WebBrowser browserPanel;
        private FlowLayoutPanel SuccessPanel;
        private PictureBox pictureBox2;
        private Label label1;
        private LinkLabel linkLog;
        private LinkLabel linkLabelHTML;

        public override string Description
        {
            get { return "Summary"; }
        }

        public ClusterSummaryWizardPage(ClusterSummaryPresenter model)
        {
            _model = model;
            InitializeComponent();
        }

        /// <summary>
        /// The setter changes Visible and Enabled together, while the getter reports only
        /// visibility.
        /// </summary>
        public bool ShowLogButton
        {
            get { return linkLog.Visible; }
            set
            {
                linkLog.Visible = value;
                linkLog.Enabled = value;
            }
        }

        private void ClusterSummaryWizardPage_SetActive(object sender, CancelEventArgs e)
        {
            _model.SetActive();
            // This runs after the presenter's SetActive, so the flag it reads reflects whatever
            // the presenter has done.
            if (SystemSetupWizardViewModel.SystemSetupWizardModel.NoPoolConfigured) 
            {
                // if no pool configured disable all storage pool configure and associated pages
                WizardViewModel.DisablePage(Pages.ClusterStoragePoolConfigurationPage);
                WizardViewModel.DisablePage(Pages.CustomClusterConfigurationStoragePoolDistributionPage);
            }
            SetWizardButtons(WizardButtons.Back | WizardButtons.Close);
        }

        private void ClusterSummaryWizardPage_WizardBack(object sender, WizardPageEventArgs e)
        {
            // Only when no pool is configured is the back target redirected. Otherwise e is left
            // as it was received.
            if (SystemSetupWizardViewModel.SystemSetupWizardModel.NoPoolConfigured)
            {
                // if no pool configured go back to the storage pool configuration page
                WizardViewModel.MoveToPage("ClusterStoragePoolConfigurationPage", e);
            }
        }

        public void ShowReport(Uri summaryUrl)
        {
            _summaryUrl = summaryUrl;
            browserPanel.Url = summaryUrl;
        }

        private void browserPanel_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (e.Url.Equals(_summaryUrl))
            {
                // same url, just ignore
                return;
            }

            if (e.Url.IsUnc || e.Url.IsFile)
            {
                Process.Start(new ProcessStartInfo()
                    {
                        FileName = "explorer.exe", 
                        Arguments = '"' + e.Url.LocalPath + '"', 
                        UseShellExecute = false
                    });
            }
            else
            {
                Process.Start(e.Url.ToString());	
            }

            // Cancelling the navigation keeps the embedded browser on the report for both external
            // cases.
            e.Cancel = true;
        }

        private void linkLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the file named by Program.LogFile in Notepad.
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

        private void InitializeComponent()
        {
            BodyPanel = new Panel();
            linkLabelHTML = new LinkLabel();
            linkLog = new LinkLabel();
            SuccessPanel = new FlowLayoutPanel();
            pictureBox2 = new PictureBox();
            label1 = new Label();
            browserPanel = new WebBrowser();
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
            BodyPanel.Controls.Add(browserPanel);
            BodyPanel.Dock = DockStyle.Fill;
            BodyPanel.Location = new Point(0, 0);
            BodyPanel.Name = "BodyPanel";
            BodyPanel.Padding = new Padding(20);
            BodyPanel.Size = new Size(1012, 488);
            BodyPanel.TabIndex = 0;
            // 
            // linkLabelHTML
            // 
            linkLabelHTML.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            linkLabelHTML.AutoSize = true;
            linkLabelHTML.Location = new Point(859, 29);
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
            linkLog.Location = new Point(977, 29);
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
            SuccessPanel.Location = new Point(361, 23);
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
            // browserPanel
            // 
            browserPanel.AllowWebBrowserDrop = false;
            browserPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            browserPanel.IsWebBrowserContextMenuEnabled = false;
            browserPanel.Location = new Point(23, 73);
            browserPanel.MinimumSize = new Size(20, 20);
            browserPanel.Name = "browserPanel";
            browserPanel.Size = new Size(988, 402);
            browserPanel.TabIndex = 7;
            browserPanel.WebBrowserShortcutsEnabled = false;
            browserPanel.Navigating += browserPanel_Navigating;
            // 
            // ClusterSummaryWizardPage
            // 
            AutoScaleDimensions = new SizeF(6F, 14F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(BodyPanel);
            Font = new Font("Arial", 8.25F);
            ForeColor = Color.FromArgb(51, 51, 51);
            Name = "ClusterSummaryWizardPage";
            Size = new Size(1012, 488);
            SetActive += ClusterSummaryWizardPage_SetActive;
            WizardBack += ClusterSummaryWizardPage_WizardBack;
            BodyPanel.ResumeLayout(false);
            BodyPanel.PerformLayout();
            SuccessPanel.ResumeLayout(false);
            SuccessPanel.PerformLayout();
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
        }
    }
}
