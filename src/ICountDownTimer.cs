/*
 * Countdown contract: Start takes a timeout, Tick reports a TimeSpan, Completed ends it.
 */
using System;

namespace DataONTAP.SystemSetup
{
    public interface ICountDownTimer
    {
        TimeSpan Period { get; set; }
        event Action<TimeSpan> Tick;
        event Action Completed;
        void Start(TimeSpan timeout);
        void Stop();
    }
}
