using System;
using System.Collections.Generic;
using System.IO;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Wizard.UI;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// A view model for the final summary page. It builds the HTML report from the wizard model's
    /// cluster nodes and shows it in the page's view.
    /// </summary>
    public class ClusterSummaryPresenter : IWizardPageViewModel
    {
        private readonly ISystemSetupWizardModel _wizardModel;
        private readonly ClusterSummaryWizardPage _view;
        private string _reportFilePath;

        public ClusterSummaryPresenter(ISystemSetupWizardModel wizardModel)
        {
            _wizardModel = wizardModel;
            _view = new ClusterSummaryWizardPage(this);
        }

        /// <summary>
        /// Returns the corresponding wizard-page instance as type WizardPage.
        /// Use this property if you do not want to expose implementation details and just
        /// need the instance as a WizardPage only.
        /// </summary>
        /// <returns>Instance of the related wizard-page control.</returns>
        public WizardPage GetWizardPage()
        {
            return _view;
        }

        /// <summary>
        /// Gets or sets the WizardActivated property which indicates if this page was activated by the wizard.
        /// </summary>
        /// <value>true if this wizard was activated; otherwise, false.</value>
        public virtual bool WasActivated
        {
            get
            {
                return GetWizardPage().WasActivated;
            }
            set
            {
                GetWizardPage().WasActivated = value;
            }
        }

        /// <summary>
        /// The report is written to disk, overwriting any file of the same name, and the view loads
        /// it from there by URL. Any exception from the template or from the file write goes to the
        /// caller, which here is SetActive.
        /// </summary>
        internal void GenerateSummaryReport()
        {
            var report = new ClusterSummaryReportTemplate
            {
                Session = new Dictionary<string, object>
                {
                    { "Cluster", _wizardModel.ClusterNodes }
                }
            };

            report.Initialize();
            var reportFilePath = _reportFilePath = GetReportFilePath();
            Directory.CreateDirectory(Path.GetDirectoryName(reportFilePath));
            File.WriteAllText(reportFilePath, report.TransformText());
        }

        internal Uri GetSummaryReportUrl()
        {
            return new Uri("file:///" + _reportFilePath.Replace(@"\", @"/"));
        }

        internal string GetReportFilePath()
        {
            // When a log file exists, the report sits beside it with the same base name, for
            // example C:\logs\setup.log becomes C:\logs\setup.html. The last dot is searched over
            // the whole path, so a log with no extension but a dotted directory name is cut at
            // that directory.
            string path = Program.LogFile;
            if (path != null)
            {
                int lastIndexOfDot = path.LastIndexOf('.');
                if (lastIndexOfDot != -1)
                {
                    path = path.Substring(0, lastIndexOfDot);
                }
                path += ".html";
            }
            else
            {
                // With no log file, the name depends on the current time to the second, so each
                // call in this branch can produce a different path. The URL therefore names the
                // path that GenerateSummaryReport kept.
                var now = System.DateTime.Now;
                path = @"%USERPROFILE%\" + OemInfo.BrandShort + @"\SystemSetup\SystemSetup_" + now.ToString("yyyy-MM-dd_HH-mm-ss") + ".html";
                path = System.Environment.ExpandEnvironmentVariables(path);
            }
            
            return path;
        }

        /// <summary>
        /// Set this page as the Active page. This method is called when this page
        /// is shown in the wizard as the active page. 
        /// </summary>
        public virtual void SetActive()
        {
            // The report is regenerated every time the page becomes active, so it reflects the
            // current model state. It must be written before ShowReport loads it.
            GenerateSummaryReport();
            _view.ShowReport(GetSummaryReportUrl());
            _view.ShowLogButton = (Program.LogFile != null);
        }
    }
}
