using System;
using System.Drawing;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Asks whether to reconfigure a system that is already set up, with its existing password.
    /// Yes closes the dialog only when the password check accepts the entry; No closes it at once.
    /// </summary>
    public class MessageBoxWithLogin : Form, IMessageBoxWithLogin
    {
        private readonly Func<string, bool> _passwordCheck;
        private readonly TextBox _passwordBox;

        public MessageBoxWithLogin(Func<string, bool> passwordCheck)
        {
            _passwordCheck = passwordCheck;
            Result = DialogResult.None;

            var message = new Label
            {
                Text = "The selected storage system is already configured. To reconfigure it, enter its existing administrator password and click Yes.",
                Location = new Point(15, 15),
                Size = new Size(360, 45),
            };
            var passwordLabel = new Label { Text = "Password:", AutoSize = true, Location = new Point(15, 72) };
            _passwordBox = new TextBox { UseSystemPasswordChar = true, Location = new Point(90, 69), Size = new Size(285, 20) };
            var yesButton = new Button { Text = "&Yes", Size = new Size(75, 25), Location = new Point(219, 110) };
            var noButton = new Button { Text = "&No", Size = new Size(75, 25), Location = new Point(300, 110), DialogResult = DialogResult.No };
            yesButton.Click += (sender, args) => DoYes();
            noButton.Click += (sender, args) => Result = DialogResult.No;

            Text = ResourceStrings.PasswordDialog_Title();
            Font = new Font("Arial", 8.25F);
            ClientSize = new Size(390, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Controls.AddRange(new Control[] { message, passwordLabel, _passwordBox, yesButton, noButton });
            AcceptButton = yesButton;
            CancelButton = noButton;
        }

        /// <summary>
        /// Yes once the password was accepted, No when declined, None when the dialog was closed
        /// otherwise.
        /// </summary>
        public DialogResult Result { get; private set; }

        public string GetPassword()
        {
            return _passwordBox.Text;
        }

        internal void DoYes()
        {
            // On rejection the dialog stays open for another try.
            if (_passwordCheck != null && !_passwordCheck(GetPassword()))
            {
                MessageBox.Show(this, ResourceStrings.PasswordDialog_PasswordNotCorrect(), ResourceStrings.PasswordDialog_Title(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Result = DialogResult.Yes;
            DialogResult = DialogResult.Yes;
        }
    }
}
