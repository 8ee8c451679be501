using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Message which can be displayed
    /// </summary>
    public partial class PopupMessage : SystemSetupFormBase
    {
        /// <summary>
        /// Constructs a message which can be anchored at a specific location on the screen
        /// </summary>
        public PopupMessage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the message to be displayed
        /// </summary>
        public string Message
        {
            get { return messageLabel.Text; }
            set { messageLabel.Text = value; }
        }

        /// <summary>
        /// Displays the message at the specified location over the given parent window
        /// </summary>
        /// <param name="location"></param>
        public void ShowAt(IWin32Window parent, Point location)
        {
            // The form is shown before sizing, so the auto-sized label width is known. Padding of
            // 24 and 18 pixels is then added.
            Show(parent);
            Width = messageLabel.Width + 24;
            Height = messageLabel.Height + 18;
            Location = location;
            // Mouse capture is held so that losing it, for example by clicking elsewhere, hides
            // the popup.
            Capture = true;
        }

        void PopupMessage_MouseCaptureChanged(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void PopupMessage_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape or Return hides the popup without closing it.
            if (e.KeyCode.Equals(Keys.Escape) || e.KeyCode.Equals(Keys.Return))
            {
                Visible = false;
            }
        }
    }
}
