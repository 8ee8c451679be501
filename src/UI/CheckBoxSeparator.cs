using System.Drawing;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// A check box that heads a group: a line runs from its text to its right edge.
    /// </summary>
    public class CheckBoxSeparator : CheckBox
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var textWidth = (int)e.Graphics.MeasureString(Text, Font).Width + 24;
            var y = Height / 2;
            if (textWidth < Width)
            {
                e.Graphics.DrawLine(SystemPens.ControlDark, textWidth, y, Width, y);
            }
        }
    }
}
