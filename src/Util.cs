using System;
using System.Diagnostics;
using System.Threading;

namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// The real sleep, clock and process start. Instance can be replaced, for example by a test
    /// that must not wait.
    /// </summary>
    internal class Util : IUtil
    {
        private static IUtil _instance = new Util();

        public static IUtil Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }

        public void ThreadSleep(TimeSpan sleepTime)
        {
            Thread.Sleep(sleepTime);
        }

        public DateTime Now()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Windows XP and Server 2003 are NT 5.1 and 5.2.
        /// </summary>
        public bool IsWindowsXpFamily()
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor >= 1;
        }

        public void StartProcess(string file)
        {
            Process.Start(file);
        }
    }
}
