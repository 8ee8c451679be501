/*
 * Shows a form owned by its parent, then moves it so both forms share the same centre point.
 */
using System.Windows.Forms;
using System.Drawing;

namespace DataONTAP.SystemSetup.UI
{
    class FormUtils
    {
        public static void ShowCentered(Form child, Form parent)
        {
            child.Show(parent);
            child.Location = new Point(
                parent.Location.X + (parent.Size.Width / 2) - (child.Size.Width / 2),
                parent.Location.Y + (parent.Size.Height / 2) - (child.Size.Height / 2));
        }
    }
}
