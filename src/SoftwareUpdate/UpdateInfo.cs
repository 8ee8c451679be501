using System;

namespace DataONTAP.SystemSetup.SoftwareUpdate
{
    /// <summary>
    /// What the update site says about the program.
    /// </summary>
    public class UpdateInfo
    {
        public Version LatestVersion { get; set; }
    }
}
