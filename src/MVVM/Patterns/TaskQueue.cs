/*
 * Runs queued items one at a time on a single background thread and reports the results to the
 * thread that created the queue. EnqueueTask starts the worker on first use and wakes it. The
 * worker calls execute, then posts completed or failed through the creating thread's dispatcher,
 * and calls onIdle itself when the queue is empty. A null item is the stop marker, which Dispose
 * enqueues after clearing pending work before it waits for the worker to exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace DataONTAP.SystemSetup.MVVM.Patterns
{
    public class TaskQueue<T> : IDisposable where T : class
    {
        public TaskQueue(Action<T> execute, Action<T> completed, Action<T, Exception> failed, Action onIdle)
        {
            _execute = execute;
            _completed = completed;
            _failed = failed;
            _onIdle = onIdle;

            _worker = new Thread(Consume) { IsBackground = true, Name = "LicenseWorker" };
        }

        private readonly Thread _worker;
        private readonly Action<T> _execute;
        private readonly Action<T> _completed;
        private readonly Action<T, Exception> _failed;
        private readonly Action _onIdle;
        private readonly object _locker = new object();

        private readonly Queue<T> _queuedTasks = new Queue<T>();

        /// <summary>
        /// Captured at construction, so the callbacks run on the creating thread, which must run a
        /// dispatcher loop for them to execute.
        /// </summary>
        private readonly Dispatcher _currentDispatcher = Dispatcher.CurrentDispatcher;

        /// <summary>
        /// Blocks until the running task, if any, finishes. If the worker never started, the
        /// enqueue starts it just so it can consume the marker. Callbacks are posted without
        /// waiting, so Join does not wait for them.
        /// </summary>
        public void Dispose()
        {
            lock (_locker)
            {
                _queuedTasks.Clear();
                EnqueueTask(null);
            }
            _worker.Join();
        }

        public void EnqueueTask(T task)
        {
            // The worker is created in the constructor but started only here, on the first
            // enqueue.
            if (!_worker.IsAlive)
            {
                _worker.Start();
            }

            lock (_locker)
            {
                _queuedTasks.Enqueue(task);
                // Wakes the worker blocked in Monitor.Wait.
                Monitor.PulseAll(_locker);
            }
        }

        /// <summary>
        /// Only the worker checks this, after each task. Because it is a background thread, its
        /// ThreadState carries the Background flag and never equals Running, so the empty queue
        /// decides the result.
        /// </summary>
        private bool IsIdle
        {
            get
            {
                bool idle;
                lock (_locker)
                {
                    idle = _worker.ThreadState != ThreadState.Running &&
                           !_queuedTasks.Any();
                }
                return idle;
            }
        }

        private void Consume()
        {
            while (true)
            {
                T task;
                lock (_locker)
                {
                    // Waits in a loop, because Wait can return while the queue is still empty.
                    while (!_queuedTasks.Any())
                    {
                        Monitor.Wait(_locker);
                    }
                    task = _queuedTasks.Dequeue();
                    if (task == null)
                    {
                        // Leaves the loop before the try, so no callback and no onIdle run for the
                        // stop marker, and the thread ends.
                        break;
                    }
                }

                try
                {
                    _execute(task);
                    // BeginInvoke only queues the call, so the worker moves on without waiting for
                    // completed.
                    _currentDispatcher.BeginInvoke((Action)(() => _completed(task)));
                } 
                catch (Exception ex)
                {
                    lock (_locker)
                    {
                        // After one failure, every task still queued is dropped, except a stop
                        // marker. The failed callback is reported only for the task that threw.
                        bool stopping = _queuedTasks.Contains(null);
                        _queuedTasks.Clear();
                        if (stopping)
                        {
                            _queuedTasks.Enqueue(null);
                        }
                    }
                    _currentDispatcher.BeginInvoke((Action) (() => _failed(task, ex)));
                }
                finally
                {
                    // onIdle runs on the worker thread, not through the dispatcher, after both
                    // success and failure.
                    if (IsIdle)
                    {
                        _onIdle();
                    }
                }
            }
        }
    }
}
