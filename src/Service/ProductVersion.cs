/*
 * Parses version text into major, minor and build numbers and a short string. FromString is the
 * only method that sets these values, because the setters are private. When no number pattern is
 * found, only VersionString is set, the numbers stay 0 and ShortString stays null. GetShortString
 * can also be called on its own.
 */
using System;
using System.Text.RegularExpressions;

namespace DataONTAP.SystemSetup.Service
{
    /// <summary>
    /// Emulates version numbers of the DataONTAP C# SDK
    /// </summary>
    public class ProductVersion
    {
        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }
        public string VersionString { get; private set; }
        public string ShortString { get; private set; }

        private const string NetAppRelease = "NetApp Release ";
        private const string DataOntapRelease = "Data ONTAP Release ";

        private static Regex versionPattern = new Regex(@"(?<major>\d+)\.(?<minor>\d+)(?:\.(?<build>\d+))?(?<info>\S*)");

        public static ProductVersion FromString(string value)
        {
            // The text is trimmed before matching; a null value throws here.
            var product = new ProductVersion() { VersionString = value.Trim() };
            Match m = versionPattern.Match(product.VersionString);
            if (!m.Success)
                return product;

            product.Major = GetComponent(m, "major");
            product.Minor = GetComponent(m, "minor");
            // Build is optional, so "NetApp Release 8.1: x" gives 8, 1 and 0, while "8.1.2P4"
            // gives build 2.
            product.Build = GetComponent(m, "build");
            product.ShortString = GetShortString(product.VersionString);
            return product;
        }

        private static int GetComponent(Match match, string groupname)
        {
            Group group = match.Groups[groupname];
            if (!group.Success)
                return 0;
            // Only digit runs reach this point, but a run too long for an int makes
            // Convert.ToInt32 throw OverflowException.
            return Convert.ToInt32(group.Value);
        }

        public override string ToString()
        {
            // FromString always sets VersionString, so "0.0.0" appears only for an instance
            // created with the bare constructor.
            return VersionString ?? "0.0.0";
        }

        public static string GetShortString(string versionText)
        {
            var shortString = versionText;
            // The prefixes are matched case-sensitively. Text with neither prefix is only trimmed,
            // so the path and colon handling below applies only to prefixed text; "Data ONTAP
            // Release 7.3: x" becomes "7.3".
            if (versionText.StartsWith(NetAppRelease))
                shortString = versionText.Substring(NetAppRelease.Length);
            else if (versionText.StartsWith(DataOntapRelease))
                shortString = versionText.Substring(DataOntapRelease.Length);
            else
                return versionText.Trim();

            if (shortString.StartsWith("/"))
            {
                // Keeps only the segment after the last slash.
                var index = shortString.LastIndexOf("/");
                if (index > 0)
                    shortString = shortString.Substring(index + 1);
            }
            shortString = shortString.Split(new[] { ':' })[0];
            return shortString.Trim();
        }
    }
}
