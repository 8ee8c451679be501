/*
 * Checks how GaldalorVersion reads the version texts controllers report and how it compares them.
 * The number is cut out of a longer release text, missing parts read as zero, the cluster-mode and
 * code-name texts shown read as 8.1, and the comparison operators order by major, minor and
 * release, with null ranking below Fs0.
 */
using DataONTAP.SystemSetup.Service;
using Xunit;

namespace DataONTAP.SystemSetup.Tests.Model
{
    /// <summary>
    /// Version texts as controllers report them, and the release order the version checks use.
    /// </summary>
    public class GaldalorVersionTests
    {
        [Fact]
        public void ReleaseTextIsCutToItsVersionNumber()
        {
            // Only the number before the colon is kept.
            var version = new GaldalorVersion("NetApp Release 8.0.2: Mon Jan 1 00:00:00 PST 2011");
            Assert.Equal("8.0.2", version.AsShortString());
            Assert.Equal(8, version.Major);
            Assert.Equal(0, version.Minor);
            Assert.Equal(2, version.Release);
            Assert.True(version.IsPromotedVersion);

            var shortVersion = new GaldalorVersion("8.1");
            Assert.Equal(1, shortVersion.Minor);
            Assert.Equal(0, shortVersion.Release);
        }

        [Fact]
        public void ClusterModeAndCodeNameTextsReadAsEightOne()
        {
            // This cluster-mode text reads as 8.1 despite the 8.0.1 it contains, and prints as
            // 8.1+ Clustered.
            var clustered = new GaldalorVersion("Data ONTAP Cluster-Mode Release 8.0.1");
            Assert.Equal("8.1+ Clustered", clustered.AsShortString());
            Assert.Equal(8, clustered.Major);
            Assert.Equal(1, clustered.Minor);

            var codeName = new GaldalorVersion("rollingrock");
            Assert.Equal(8, codeName.Major);
            Assert.Equal(1, codeName.Minor);

            // Text without a number reads as 0 and is not a promoted version.
            var noNumber = new GaldalorVersion("unknown");
            Assert.Equal(0, noNumber.Major);
            Assert.False(noNumber.IsPromotedVersion);
        }

        [Fact]
        public void VersionsCompareByMajorMinorAndRelease()
        {
            var v812 = new GaldalorVersion("NetApp Release 8.1.2 Cluster-Mode: Tue Oct 30 2012");
            Assert.True(v812 >= new GaldalorVersion("8.1.0"));
            Assert.True(v812 < GaldalorVersion.Sn0);
            // Both comparisons hold, so 8.2.1 ranks equal to Sn1.
            Assert.True(new GaldalorVersion("8.2.1") >= GaldalorVersion.Sn1);
            Assert.True(new GaldalorVersion("8.2.1") <= GaldalorVersion.Sn1);
            Assert.True(new GaldalorVersion("8.0.5") < new GaldalorVersion("8.1.0"));
            Assert.True(new GaldalorVersion("10.0") >= GaldalorVersion.Fs0);
            Assert.True((GaldalorVersion)null < GaldalorVersion.Fs0);
        }
    }
}
