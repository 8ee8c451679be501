/*
 * Moves a point one step up and to the left, stopping each coordinate at 0. For example, (0,5)
 * becomes (0,4).
 */
using System.Drawing;

namespace DataONTAP.SystemSetup
{
    public static class PointExtensionMethods
    {
        public static Point UpperLeft(this Point source)
        {
            var x = source.X > 0 ? source.X - 1 : 0;
            var y = source.Y > 0 ? source.Y - 1 : 0;
            return new Point(x, y);
        }
    }
}
