/*
 * Disposable timer contract: Start registers a callback with a period, and Stop halts it.
 */
using System;

namespace DataONTAP.SystemSetup
{
    public interface ITimer : IDisposable
    {
        void Stop();
        void Start(Action callback, TimeSpan period);
    }
}
