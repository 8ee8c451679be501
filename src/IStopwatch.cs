using System;

namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// Stopwatch object for controlling Task Timeouts.
    /// </summary>
    interface IStopwatch
    {
        /// <summary>
        /// Gets the amount of time elapsed since the stopwatch was started.
        /// </summary>
        TimeSpan Elapsed { get; }

        /// <summary>
        /// Starts the stopwatch.
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the stopwatch.
        /// </summary>
        void Stop();

        /// <summary>
        /// Resets the stopwatch so that the next call to Elapsed gets zero.
        /// </summary>
        void Reset();
    }
}
