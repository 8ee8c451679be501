using System;

namespace DataONTAP.SystemSetup
{
    /// <summary>
    /// Counts down from the timeout given to Start: every Period it raises Tick with the time
    /// left, and when none is left it stops and raises Completed.
    /// </summary>
    public class CountDownTimer : ICountDownTimer
    {
        private readonly ITimer _timer;
        private DateTime _end;

        public CountDownTimer() : this(new SequentialTimer())
        {
        }

        public CountDownTimer(ITimer timer)
        {
            _timer = timer;
            Period = TimeSpan.FromSeconds(1);
        }

        public TimeSpan Period { get; set; }
        public event Action<TimeSpan> Tick;
        public event Action Completed;

        public void Start(TimeSpan timeout)
        {
            _end = Util.Instance.Now() + timeout;
            _timer.Start(OnTimer, Period);
        }

        public void Stop()
        {
            _timer.Stop();
        }

        private void OnTimer()
        {
            TimeSpan remaining = _end - Util.Instance.Now();
            if (remaining <= TimeSpan.Zero)
            {
                Stop();
                if (Completed != null)
                {
                    Completed();
                }
                return;
            }
            if (Tick != null)
            {
                Tick(remaining);
            }
        }
    }
}
