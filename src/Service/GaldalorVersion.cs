/*
 * Wraps a raw version text and works out major, minor and release numbers from it on demand. Every
 * property read runs the regex again over the cleaned text from AsShortString. AsShortString trims
 * the text, rewrites one marker word, drops any text before the first number, and handles a
 * cluster-mode prefix, a path prefix and a colon suffix. Compare and the four relational operators
 * order instances by major, minor and release.
 */
using System;
using System.Text.RegularExpressions;

namespace DataONTAP.SystemSetup.Service
{
	public class GaldalorVersion
	{
		private const string NETAPP_RELEASE = "NetApp Release ";
		private const string DATA_ONTAP_RELEASE = "Data ONTAP Release ";
		private const string ROLLINGROCK = "rollingrock";
		private readonly string _versionText;

		/// <summary>
		/// The releases the callers test against, oldest first: each later marker is a later
		/// release.
		/// </summary>
		public static readonly GaldalorVersion Sn0 = new GaldalorVersion("8.2.0");
		public static readonly GaldalorVersion Sn1 = new GaldalorVersion("8.2.1");
		public static readonly GaldalorVersion Sn2 = new GaldalorVersion("8.2.2");
		public static readonly GaldalorVersion Fs0 = new GaldalorVersion("8.3.0");
		public static readonly GaldalorVersion Fs1 = new GaldalorVersion("8.3.1");
        /// <summary>
        /// Release and build are optional and info takes any trailing non-space text; "8.2.1P3"
        /// gives major 8, minor 2, release 1 and info "P3".
        /// </summary>
        private readonly Regex _versionRegex = new Regex(@"(?<major>\d+)\.(?<minor>\d+)(\.(?<release>\d+))?(?:\.(?<build>\d+))?(?<info>\S*)");

		public GaldalorVersion( string versionText )
		{
			_versionText = versionText;
		}

		public int Major
		{
			get
			{
                var s = _versionRegex.Match(AsShortString()).Groups["major"].Value;
                // A failed match gives an empty group value, so text with no number reads as major
                // 0.
                return s.IsNullorWhitespace() ? 0 : Int32.Parse(s);
            }
		}

		public int Minor
		{
			get
			{
				var s = _versionRegex.Match(AsShortString()).Groups["minor"].Value;
                return s.IsNullorWhitespace() ? 0 : Int32.Parse(s);
            }
		}

        public int Release
        {
            get
            {
                var matches = _versionRegex.Match(AsShortString());
                // A missing release counts as 0, so "8.3" compares equal to Fs0 ("8.3.0").
                if (!matches.Success || !matches.Groups["release"].Success)
                    return 0;
                var s = matches.Groups["release"].Value;
                return s.IsNullorWhitespace() ? 0 : Int32.Parse(s);
            }
        }

        public bool IsPromotedVersion
        {
            // Text with no parsable number, such as "unknown", gives Major 0 and so false.
            get { return Major > 0; }
        }

	    public string AsShortString()
		{
			var shortstring = _versionText.Trim();
			// The replacement comes before matching, so the marker word parses as major 8, minor
			// 1, with "x" as info.
			shortstring = shortstring.Replace(ROLLINGROCK, "8.1x");
            var idx = _versionRegex.Match(shortstring);
            // Cutting at the match start drops any leading prefix: "NetApp Release 8.2.1: Mon"
            // becomes "8.2.1: Mon", and the colon split below leaves "8.2.1".
            if (idx.Success)
                shortstring = shortstring.Substring(idx.Index);
		    // This test reads the original text and replaces whatever was built so far; "8.1+
		    // Clustered" then parses as 8.1 with release 0.
		    if (_versionText.ToUpper().StartsWith("DATA ONTAP CLUSTER-MODE"))
		        shortstring = "8.1+ Clustered";
		    // A successful match moves the start to a digit, so this branch runs only when no
		    // version number was found.
		    if (shortstring.StartsWith("/"))
		    {
		        var index = shortstring.LastIndexOf("/", StringComparison.Ordinal);
		        if (index > 0)
		            shortstring = shortstring.Substring(index + 1);
		    }
            shortstring = shortstring.Split(new[] { ':' })[0];
            return shortstring.Trim();
		}

		public override string ToString()
		{
			return _versionText;
		}

		/// <summary>
		/// Orders by major, minor and release number; a null version comes before any version.
		/// </summary>
		private static int Compare(GaldalorVersion a, GaldalorVersion b)
		{
			// Null cases: both null gives 0 - 0 = 0, a null with b set gives 0 - 1 = -1, and a set
			// with b null gives 1 - 0 = 1.
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
				return (ReferenceEquals(a, null) ? 0 : 1) - (ReferenceEquals(b, null) ? 0 : 1);
			if (a.Major != b.Major)
				return a.Major.CompareTo(b.Major);
			if (a.Minor != b.Minor)
				return a.Minor.CompareTo(b.Minor);
			// Build and info are ignored, so "8.2.1P1" and "8.2.1P3" compare equal and both <= and
			// >= hold.
			return a.Release.CompareTo(b.Release);
		}

		public static bool operator <(GaldalorVersion a, GaldalorVersion b)
		{
			return Compare(a, b) < 0;
		}

		public static bool operator >(GaldalorVersion a, GaldalorVersion b)
		{
			return Compare(a, b) > 0;
		}

		public static bool operator <=(GaldalorVersion a, GaldalorVersion b)
		{
			return Compare(a, b) <= 0;
		}

		public static bool operator >=(GaldalorVersion a, GaldalorVersion b)
		{
			return Compare(a, b) >= 0;
		}
	}
}
