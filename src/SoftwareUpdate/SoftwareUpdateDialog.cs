using System.Drawing;
using System.Windows.Forms;
using DataONTAP.SystemSetup.UI;

namespace DataONTAP.SystemSetup.SoftwareUpdate
{
    /// <summary>
    /// Tells of a newer version. Download opens the update page and closes with OK; Continue
    /// closes with Cancel.
    /// </summary>
    public class SoftwareUpdateDialog : SystemSetupFormBase
    {
        public SoftwareUpdateDialog(UpdateInfo info)
        {
            Text = "Software Update";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(380, 110);

            var message = new Label
            {
                Text = string.Format("Version {0} of System Setup is available. You are running version {1}.",
                                     info.LatestVersion, Program.Version),
                Location = new Point(12, 12),
                Size = new Size(356, 50)
            };
            var download = new Button { Text = "Download", DialogResult = DialogResult.OK, Location = new Point(196, 72) };
            var skip = new Button { Text = "Continue", DialogResult = DialogResult.Cancel, Location = new Point(284, 72) };
            // The splash shows this dialog modeless, where a button's DialogResult does not close it.
            download.Click += (s, e) => { Util.Instance.StartProcess(OemInfo.UpdateUrl); Close(); };
            skip.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { message, download, skip });
            AcceptButton = download;
            CancelButton = skip;
        }
    }
}
