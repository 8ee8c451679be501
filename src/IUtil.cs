/*
 * Abstracts sleeping, clock reads, an OS family check and process start.
 */
using System;

namespace DataONTAP.SystemSetup
{
    internal interface IUtil
    {
        void ThreadSleep(TimeSpan sleepTime);
        DateTime Now();
        bool IsWindowsXpFamily();
        void StartProcess(string file);
    }
}
