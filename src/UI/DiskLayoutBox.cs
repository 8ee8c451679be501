/*
 * Draws the disk count as text, followed by a row of blue boxes, one per disk, stopping before any
 * box would cross the right edge.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    /// <summary>
    /// Shows a number of disks: the count, then one small box per disk. A count below zero shows
    /// only the number.
    /// </summary>
    public class DiskLayoutBox : UserControl
    {
        private const int DiskWidth = 6;
        private const int DiskHeight = 12;
        private const int DiskGap = 2;

        private int _diskCount;

        public DiskLayoutBox()
        {
            // Double buffering keeps the repeated repaints from flickering.
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public int DiskCount
        {
            get { return _diskCount; }
            set
            {
                _diskCount = value;
                // Changing the count forces a repaint, so the boxes follow the value at once.
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            var countText = _diskCount.ToString();
            using (var brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(countText, Font, brush, 0, 0);
            }
            var x = (int)e.Graphics.MeasureString(countText, Font).Width + DiskGap;
            // A zero or negative count draws no boxes. For example, with text 14 px wide and Width
            // 40, x starts at 16 and boxes go at 16, 24 and 32; the next would end at 46, so three
            // are drawn.
            for (int i = 0; i < _diskCount && x + DiskWidth <= Width; i++, x += DiskWidth + DiskGap)
            {
                e.Graphics.FillRectangle(Brushes.SteelBlue, x, 1, DiskWidth, DiskHeight);
            }
        }
    }
}
