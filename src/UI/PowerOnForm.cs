/*
 * Shows a fixed, centered notice asking the user to power on the storage system, with a single OK
 * button. The button's DialogResult is OK, which closes the form when it is shown with ShowDialog,
 * and the Enter key triggers it through AcceptButton.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Asks the user to power on the storage system before DHCP discovery starts; closes on OK.
    /// </summary>
    public class PowerOnForm : Form, IPowerOnForm
    {
        public PowerOnForm()
        {
            var message = new Label
            {
                Text = "Power on the storage system now.\r\n\r\nWhen it starts, System Setup assigns it a temporary IP address and discovers it. Click OK to start discovery.",
                Dock = DockStyle.Fill,
                Padding = new Padding(15),
            };
            // The button's location is relative to the bottom panel, and its anchor keeps it at
            // the panel's lower right.
            var okButton = new Button
            {
                Text = "OK",
                DialogResult = DialogResult.OK,
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
                Size = new Size(75, 25),
                Location = new Point(300, 8),
            };
            var buttonPanel = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttonPanel.Controls.Add(okButton);

            Text = "Power On the Storage System";
            Font = new Font("Arial", 8.25F);
            ClientSize = new Size(390, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // The panel is added after the filling label, so it is docked first and takes its 40
            // pixels at the bottom before the label fills the rest.
            Controls.Add(message);
            Controls.Add(buttonPanel);
            AcceptButton = okButton;
        }
    }
}
