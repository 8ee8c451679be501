/*
 * Sets and reads the controller clock, and sets its time zone.
 */
using System;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IClockApi
    {
        void SetTime(DateTime time);
        DateTime GetTime();
        void SetTimeZone(string timeZone);
    }
}
