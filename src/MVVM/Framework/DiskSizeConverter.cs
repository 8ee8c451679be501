/*
 * Parses a size text with an optional binary unit suffix into bytes. Matching ignores case because
 * the text is upper-cased, so "16tb" works.
 */
using System;
using System.Globalization;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    /// <summary>
    /// Converts disk size texts such as "20MB" or "16TB" (units of 1024) to bytes.
    /// </summary>
    public static class DiskSizeConverter
    {
        private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB", "PB" };

        public static long ToLong(string size)
        {
            var text = size.Trim().ToUpperInvariant();
            // Tried from PB down so that "B", which ends every other suffix, is tried last. For
            // example, "20MB" matches MB: 20 * 1024^2 = 20971520.
            for (int power = Units.Length - 1; power >= 0; power--)
            {
                if (text.EndsWith(Units[power], StringComparison.Ordinal))
                {
                    var number = double.Parse(text.Substring(0, text.Length - Units[power].Length).Trim(), CultureInfo.InvariantCulture);
                    return (long)(number * Math.Pow(1024, power));
                }
            }
            // Text without a suffix must be a whole number; long.Parse throws on anything else.
            return long.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
