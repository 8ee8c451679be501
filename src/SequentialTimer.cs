using System;
using System.Threading;
namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// Runs the callback repeatedly with the period measured from the end of one run to the start
    /// of the next, so runs never overlap.
    /// </summary>
    public class SequentialTimer : ITimer
    {
        /// <summary>
        ///     The inner <see cref="System.Threading.Timer" />.
        /// </summary>
        private readonly Timer _innerTimer;

        /// <summary>
        ///     The value for "disabled".
        /// </summary>
        private readonly TimeSpan _disabled = TimeSpan.FromMilliseconds(-1);

        /// <summary>
        ///     The period between invocations.
        /// </summary>
        private TimeSpan _period;

        /// <summary>
        ///     The callback to call.
        /// </summary>
        private Action _callback;

        /// <summary>
        ///     Indicates whether this <see cref="SequentialTimer" /> is running or not.
        /// </summary>
        private bool _running;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SequentialTimer" /> class.
        /// </summary>
        public SequentialTimer()
        {
            // Created with both due time and period disabled; nothing fires until Start schedules
            // the first run.
            _innerTimer = new Timer(Tick, null, _disabled, _disabled);
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="SequentialTimer" /> is running or not.
        /// </summary>
        /// <value>
        ///     The value indicating whether this <see cref="SequentialTimer" /> is running or not.
        /// </value>
        public bool IsRunning
        {
            get
            {
                return _running;
            }
        }

        /// <summary>
        ///     Callback for when the timer ticks.
        /// </summary>
        /// <param name="state">
        ///     The state.
        /// </param>
        private void Tick(object state)
        {
            // The running flag is read under the lock so a tick that fires after Stop or Dispose
            // skips the callback.
            lock (_innerTimer)
            {
                if (!_running)
                {
                    return;
                }
            }

            // The callback runs outside the lock, so Stop can be called from inside it without
            // deadlocking.
            _callback();

            // Rescheduling only after the callback returns is what keeps runs sequential; a slow
            // callback simply delays the next run.
            ScheduleOnce();
        }

        /// <summary>
        ///     Stops this <see cref="SequentialTimer" />.
        /// </summary>
        public void Stop()
        {
            lock (_innerTimer)
            {
                if (!_running)
                {
                    return;
                }

                _running = false;
            }

            // The inner timer is disabled outside the lock; a tick already in progress may still
            // finish its callback.
            _innerTimer.Change(_disabled, _disabled);
        }

        /// <summary>
        ///     Starts this <see cref="SequentialTimer" />.
        /// </summary>
        /// <param name="callback">
        ///     The callback to call periodically.
        /// </param>
        /// <param name="period">
        ///     The period between invocations.
        /// </param>
        public void Start(Action callback, TimeSpan period)
        {
            lock (_innerTimer)
            {
                if (_running)
                {
                    // Start may be called only once per running period; a second call without Stop
                    // throws.
                    throw new InvalidOperationException("This timer is already running");
                }

                _running = true;
            }

            _period = period;
            _callback = callback;

            ScheduleOnce();
        }

        /// <summary>
        ///     Schedules the next invocation.
        /// </summary>
        private void ScheduleOnce()
        {
            lock (_innerTimer)
            {
                if (!_running)
                {
                    return;
                }

                // One-shot scheduling: due time is the period and the inner period stays disabled, so
                // each run must reschedule the next.
                _innerTimer.Change(_period, _disabled);
            }
        }

        /// <summary>
        ///     Implementation from <see cref="System.IDisposable" />.
        /// </summary>
        public void Dispose()
        {
            lock (_innerTimer)
            {
                _running = false;
            }

            // Clearing the flag first makes any tick racing with disposal return without calling
            // the callback.
            _innerTimer.Dispose();
        }
    }
}
