using System.Drawing;
using System.Windows.Forms;
using DataONTAP.SystemSetup.Properties;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// The OEM's splash screen: the splash picture, the version, the copyright and a spinner
    /// while the update check runs.
    /// </summary>
    internal class IbmSplashScreen : SplashScreenControl
    {
        private readonly Label _version = new Label { AutoSize = true, Location = new Point(20, 230), BackColor = Color.Transparent };
        private readonly Label _copyright = new Label { AutoSize = true, Location = new Point(20, 260), BackColor = Color.Transparent };
        /// <summary>
        /// The spinner starts hidden and appears only when Running is set to true.
        /// </summary>
        private readonly PictureBox _spinner = new PictureBox { Image = Resources.Spinner, SizeMode = PictureBoxSizeMode.AutoSize, Location = new Point(500, 250), Visible = false };

        public IbmSplashScreen()
        {
            BackgroundImage = Resources.NetappSplash;
            BackgroundImageLayout = ImageLayout.Stretch;
            Controls.Add(_version);
            Controls.Add(_copyright);
            Controls.Add(_spinner);
        }

        public override bool Running
        {
            // Running reports and sets the spinner's visibility, so the two never disagree.
            get { return _spinner.Visible; }
            set { _spinner.Visible = value; }
        }

        public override string Version
        {
            set { _version.Text = value; }
        }

        public override string Copyright
        {
            set { _copyright.Text = value; }
        }
    }
}
