using GaldaLor.Ontapi.Filer.C.System810;

namespace DataONTAP.SystemSetup.Service
{
    /// <summary>
    /// Sizes as the controller API counts them (bytes, binary units) and its call results.
    /// </summary>
    public static class ZapiExtensions
    {
        private const long KB = 1024;

        public static long ToMB(this long size)
        {
            return size * KB * KB;
        }

        public static long ToGB(this long size)
        {
            return size.ToMB() * KB;
        }

        public static long ToTB(this long size)
        {
            return size.ToGB() * KB;
        }

        /// <summary>
        /// A byte count in the largest unit that keeps it at 1 or more, with up to two decimals,
        /// e.g. 1610612736 gives "1.5 GB".
        /// </summary>
        public static string FormatDataSize(this long size)
        {
            return ((double)size).FormatDataSize();
        }

        public static string FormatDataSize(this double size)
        {
            if (size >= 1L.ToTB())
            {
                return FormatInUnit(size, 1L.ToTB(), "TB");
            }
            if (size >= 1L.ToGB())
            {
                return FormatInUnit(size, 1L.ToGB(), "GB");
            }
            if (size >= 1L.ToMB())
            {
                return FormatInUnit(size, 1L.ToMB(), "MB");
            }
            if (size >= KB)
            {
                return FormatInUnit(size, KB, "KB");
            }
            return size.ToString("0.##") + " B";
        }

        private static string FormatInUnit(double size, long unit, string unitName)
        {
            return (size / unit).ToString("0.##") + " " + unitName;
        }

        /// <summary>
        /// True when the CLI command succeeded (result value 1).
        /// </summary>
        public static bool Successful(this SystemCliResult result)
        {
            return result.CliResultValue == 1;
        }
    }
}
