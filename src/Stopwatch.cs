/*
 * Adapts System.Diagnostics.Stopwatch to IStopwatch by forwarding each call to one wrapped
 * instance. The public constructor gives a stopped watch and StartNew gives one already running;
 * the private constructor lets both share the wrapping.
 */
using System;

namespace DataONTAP.SystemSetup {
    internal class Stopwatch : IStopwatch
    {
        private readonly System.Diagnostics.Stopwatch _stopwatch;

        public Stopwatch() : this(new System.Diagnostics.Stopwatch())
        {
        }

        public static Stopwatch StartNew()
        {
            return new Stopwatch(System.Diagnostics.Stopwatch.StartNew());
        }

        private Stopwatch(System.Diagnostics.Stopwatch stopwatch) {
            _stopwatch = stopwatch;
        }

        #region IStopwatch Members

        public TimeSpan Elapsed
        {
            get { return _stopwatch.Elapsed; }
        }

        public void Start() {
            _stopwatch.Start();
        }

        public void Stop() {
            _stopwatch.Stop();
        }

        public void Reset() {
            _stopwatch.Reset();
        }

        #endregion
    }
}
