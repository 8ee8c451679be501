/*
 * Backs the configuration summary wizard page with a plain-text summary and an HTML report file.
 * GetSummaryText covers the primary controller, and also the secondary one when the model reports
 * an HA pair. GenerateSummaryReport renders SummaryReportTemplate to the path from
 * GetReportFilePath and stores that path. GetSummaryReportUrl turns the stored path into a file
 * URL, so it must be called after GenerateSummaryReport has run.
 */
using System.Linq;
using System.Text;
using DataONTAP.SystemSetup.Model;
using WinDHCP.Library;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Wizard.UI;
using System;
using System.IO;

namespace DataONTAP.SystemSetup.UI
{
    public class ConfigurationSummaryViewModel : IWizardPageViewModel
    {
        readonly ISystemSetupWizardModel _wizardModel;
        readonly ConfigurationSummaryWizardPage _view;
        string _reportFilePath;

        public ConfigurationSummaryViewModel(ISystemSetupWizardModel wizardModel)
        {
            _wizardModel = wizardModel;
            // Each view model creates its own page and passes itself in, so the page and the view
            // model are paired one to one.
            _view = new ConfigurationSummaryWizardPage(this);
        }

        public WizardPage GetWizardPage()
        {
            return _view;
        }

        /// <summary>
        /// Delegates to the page's flag, so the page and the view model always report the same
        /// activation state.
        /// </summary>
        public virtual bool WasActivated
        {
            get { return GetWizardPage().WasActivated; }
            set { GetWizardPage().WasActivated = value; }
        }

        internal string GetSummaryText()
        {
            var summary = GetSummaryText(_wizardModel.SevenModeControllers.PrimaryNode);

            if (_wizardModel.IsHaPairConfig())
            {
                // Two newlines leave a blank line between the primary and secondary controller
                // sections.
                summary += "\n\n" + GetSummaryText(_wizardModel.SevenModeControllers.SecondaryNode);
            }

            return summary;
        }

        private string GetSummaryText(ControllerContext controller)
        {
            var config = controller.Config;

            var summary = new StringBuilder();
            summary.AppendFormat("Serial number: {0}\n", controller.Info.SerialNumber);
            summary.AppendFormat("System name: {0}.{1}\n", config.SystemName, config.DnsDomainName);
            summary.Append("\nNetwork Configuration\n\n");
            // Interfaces are listed in the order of the fixed name list, not the dictionary order,
            // and only those with a data address appear. Any name found in DataAddress must also
            // be a key in DataSubnet, or the indexer throws.
            foreach (var nicName in NetInterface.NETWORK_INTERFACE_NAMES)
            {
                if (config.DataAddress.ContainsKey(nicName))
                {
                    summary.AppendFormat("    {0}: {1} subnet {2}\n", nicName, config.DataAddress[nicName], config.DataSubnet[nicName]);
                }
            }
            summary.AppendFormat("    Default gateway: {0}\n", config.DataDefaultGateway);

            // Empty DNS entries are dropped from the joined list. If every entry is empty, the
            // line still prints with nothing after the colon.
            if (config.DnsServers.Count > 0)
            {
                summary.AppendFormat("    DNS servers: {0}\n",
                                     string.Join(", ",
                                                 config.DnsServers
                                                    .Where(addr => !IPAddressUtils.IsNullOrEmpty(addr))
                                                    .Select(addr => addr.ToString())
                                                    .ToArray())
                    );
            }

            summary.Append("\nStorage Configuration\n\n");
            summary.Append("    CIFS: ");
            summary.Append(config.EnableCifs ? "enabled\n" : "disabled\n");
            // The CIFS domain is shown only when CIFS is enabled.
            if (config.EnableCifs)
            {
                summary.AppendFormat("    CIFS Domain: {0}\n", config.CifsDomain);
            }
            summary.Append("\n");
            summary.Append("    NFS: ");
            summary.Append(config.EnableNfs ? "enabled\n" : "disabled\n");
            summary.Append("\n");
            summary.AppendFormat("    iSCSI: ");
            summary.Append(config.EnableIscsi ? "enabled\n" : "disabled\n");

            return summary.ToString();
        }

        internal void GenerateSummaryReport()
        {
            var template = new SummaryReportTemplate(_wizardModel.SevenModeControllers);

            // The path is kept in the field so that GetSummaryReportUrl later points at this exact
            // file.
            var reportFilePath = _reportFilePath = GetReportFilePath();
            // Creates the target folder and any missing parents. If the folder already exists,
            // nothing changes, so the write below does not fail on a fresh profile.
            Directory.CreateDirectory(Path.GetDirectoryName(reportFilePath));
            File.WriteAllText(reportFilePath, template.TransformText());
        }

        internal Uri GetSummaryReportUrl()
        {
            // The path of the report last written: a timestamped name can differ on each call.
            return new Uri("file:///" + _reportFilePath.Replace("\\", "/"));
        }

        /// <summary>
        /// With a log file, the report sits beside it and swaps the last extension for .html, so
        /// C:\logs\setup.log gives C:\logs\setup.html. A log path with no dot just gets .html
        /// appended.
        /// </summary>
        internal string GetReportFilePath()
        {
            var logFilepath = Program.LogFile;

            if (logFilepath != null)
            {
                var lastDotIndex = logFilepath.LastIndexOf('.');
                if (lastDotIndex != -1)
                {
                    logFilepath = logFilepath.Substring(0, lastDotIndex);
                }
                logFilepath += ".html";
            }
            else
            {
                // With no log file, a new name is built from the local time down to the second, so
                // repeated calls can return different paths.
                var time = System.DateTime.Now;
                logFilepath =
                    "%USERPROFILE%\\" + OemInfo.BrandShort + "\\SystemSetup\\SystemSetup_" + time.ToString("yyyy-MM-dd_HH-mm-ss") + ".html";
                // Replaces %USERPROFILE% with the current user's profile folder to give an
                // absolute path.
                logFilepath = Environment.ExpandEnvironmentVariables(logFilepath);
            }

            return logFilepath;
        }
    }
}
