using System;
using DataONTAP.SystemSetup.Properties;
using DataONTAP.SystemSetup.UI;
using System.Drawing;

namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// OEM specialization
    /// </summary>
    internal class OemInfo
    {
        public const string BRAND_LONG = "IBM Corporation";
        public const string BRAND_SHORT = "IBM";
        private const string AUTOSUPPORT_URL = "http://www.oem-vendor.example/storage/support/nseries";
        private const string HELP_URL = "http://www.oem-vendor.example/storage/support/nseries";
        private const string HELP_TELEPHONE = "1-800-555-0100";
        private const string URL_INFO_ABOUT = "http://www.oem-vendor.example/storage/support/nseries";
        private const string UPDATE_URL = "http://www.oem-vendor.example/storage/support/nseries";
        private const string ON_COMMAND_URL = "http://www.oem-vendor.example/storage/support/nseries";
        private const string KEY_ACCESS_URL = "http://support.storage-vendor.example/InstantAccess";
        public const string COPYRIGHT = "Copyright © 2013 IBM Corporation All rights reserved";

        public static Icon AppIcon
        {
            // The icon comes from the embedded project resources, not from a file on disk.
            get { return Resources.IbmIcon; }
        }

        /// <summary>
        /// Returns the oem specific splash screen to display during
        /// the splash duration
        /// </summary>
        public static SplashScreenControl SplashScreenControl
        {
            // A new control is built on every read, so callers should fetch it once and keep that
            // instance.
            get { return new IbmSplashScreen(); }
        }

        /// <summary>
        /// the long OEM brand name
        /// </summary>
        public static string BrandLong
        {
            get { return BRAND_LONG; }
        }

        /// <summary>
        /// the short OEM brand name
        /// </summary>
        public static string BrandShort
        {
            get { return BRAND_SHORT; }
        }

        /// <summary>
        /// the path to the oem Autosupport Url
        /// </summary>
        public static string AutoSupportUrl
        {
            get { return AUTOSUPPORT_URL; }
        }

        /// <summary>
        /// the path to the oem Support Url
        /// </summary>
        public static string HelpUrl
        {
            get { return HELP_URL; }
        }

        /// <summary>
        /// the oem Support Telephone line
        /// </summary>
        public static string HelpTelephone
        {
            get { return HELP_TELEPHONE; }
        }

        /// <summary>
        /// the path to the oem Product Information page
        /// </summary>
        public static string UrlInfoAbout
        {
            get { return URL_INFO_ABOUT; }
        }

        /// <summary>
        /// the path to the oem update page
        /// </summary>
        public static string UpdateUrl
        {
            get { return UPDATE_URL; }
        }

        /// <summary>
        /// the path to the oem OnCommand System Manager page
        /// </summary>
        public static string OnCommandUrl
        {
            get { return ON_COMMAND_URL; }
        }

        public static string KeyAccessUrl
        {
            get { return KEY_ACCESS_URL; }
        }

        public static string DisplayKeyAccessUrl
        {
            get { return KeyAccessUrl.Replace("http://", ""); }
        }

        public static string Copyright
        {
            get { return COPYRIGHT; }
        }
    }
}
