/*
 * Scans an IP address range for storage controllers. The range is cut into ping batches of 128,
 * and the addresses that answer are regrouped into verification batches that are probed in
 * parallel on the thread pool. Each probe that returns a controller raises ControllerDiscovered,
 * and DiscoveryComplete follows when the scan ends, aborts or throws. A queue of DiscoveryTask
 * objects, locked on itself, hands addresses to pool callbacks. StopBatchDiscovery, called from
 * another thread, cancels that queue to release the blocked scanning thread.
 */
using System;
using System.Net;
using System.Reflection;
using System.Threading;
using DataONTAP.SystemSetup.Model;
using log4net;
using WinDHCP.Library;
using log4net.Core;
using log4net.Repository.Hierarchy;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.Properties;

namespace DataONTAP.SystemSetup.Service
{
    public class ControllerDiscoveryService : IControllerDiscoveryService
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// StopBatchDiscovery writes this from one thread while the scanning thread and pool
        /// callbacks read it, so volatile makes each check see the latest value.
        /// </summary>
        private volatile bool abort;
        private IControllerDiscoveryEngine _engine;
        private readonly IPingService _ping;
        /// <summary>
        /// Tasks waiting for a pool callback; every access locks on the queue itself. Each callback
        /// takes whatever task is at the head, not one bound to it.
        /// </summary>
        Queue<DiscoveryTask> discoveryTasks = new Queue<DiscoveryTask>();

        /// <summary>
        /// Sets how many answering addresses are probed at once: the configured value on Windows XP
        /// family systems, otherwise 40.
        /// </summary>
        private int _verifiedAddressBatchSize = Util.Instance.IsWindowsXpFamily() ? Settings.Default.XpDiscoveryBatchSize : 40;
        /// <summary>
        /// Pause between verification batches, applied only on the Windows XP family.
        /// </summary>
        private TimeSpan _xpBatchDelay = TimeSpan.FromMilliseconds(Settings.Default.XpDiscoveryBatchDelayMs);

        public ControllerDiscoveryService(IControllerDiscoveryEngine engine, IPingService ping)
        {
            _engine = engine;
            _ping = ping;
        }

        public ControllerInfo DiscoverController(IPAddress address)
        {
            return _engine.DiscoverController(address);
        }

        public event Action<object, ControllerDiscoveredEventArgs> ControllerDiscovered;

        public event Action<object, EventArgs> DiscoveryComplete;

        public bool IsBatchDiscoveryRunning { get; private set; }

        public bool IsAborting { get { return abort; } }

        /// <summary>
        /// Runs the scan on the calling thread and returns only when it ends or is aborted. With
        /// repeat true the range is rescanned every 10 seconds until StopBatchDiscovery is called.
        /// </summary>
        public void StartBatchDiscovery(IPAddress firstIpAddress, IPAddress lastIpAddress, bool repeat = false)
        {
            abort = false;
            DiscoverControllers(firstIpAddress, lastIpAddress, repeat);
        }

        public void StopBatchDiscovery()
        {
            // A second Stop call, or a Stop call while idle, does nothing.
            if (IsAborting || !IsBatchDiscoveryRunning)
            {
                return;
            }

            _log.InfoFormat("Stopping batch discovery");
            abort = true;

            // Setting Canceled signals each queued task's done event, which wakes a scanning
            // thread blocked in WaitOne. Callbacks that run afterwards find the queue empty and
            // return.
            lock (discoveryTasks)
            {
                while (discoveryTasks.Count > 0)
                {
                    DiscoveryTask task = discoveryTasks.Dequeue();
                    task.Canceled = true;
                }
            }
        }

        private void DiscoverControllers(IPAddress firstIpAddress, IPAddress lastIpAddress, bool repeat)
        {
            IsBatchDiscoveryRunning = true;
            // Turns the discovery engine's logger off for the whole scan; the finally block puts
            // back the previous level.
            Level oldLevel = DisableDiscoveryEngineLogging();
            try
            {
                int pingBatchSize = 128;
                IList<IList<IPAddress>> batches = GetAddresses(firstIpAddress, lastIpAddress, pingBatchSize);
                // Each iteration is one pass over the range. The IsAborting checks between ping
                // and verification batches let a stop take effect in the middle of a pass.
                while (!IsAborting)
                {
                    foreach (IList<IPAddress> addresses in batches)
                    {
                        if (IsAborting) {
                            break;
                        }
                        IList<IPAddress> availableAddresses = _ping.CheckAddresses(addresses);

                        if (IsAborting) {
                            break;
                        }
                        // Splits the answering addresses into groups sized by
                        // _verifiedAddressBatchSize. Each group is fully awaited before the next
                        // one starts.
                        IList<IList<IPAddress>> verifiableAddresses = availableAddresses.GetBatches(_verifiedAddressBatchSize);
                        foreach (IList<IPAddress> batch in verifiableAddresses)
                        {
                            DiscoverControllers(batch);
                            if(IsAborting)
                            {
                                break;
                            }
                            if (Util.Instance.IsWindowsXpFamily())
                            {
                                Util.Instance.ThreadSleep(_xpBatchDelay);
                            }
                        }
                    }
                    if (!repeat || IsAborting) {
                        break;
                    }
                    // A stop during this sleep takes effect when the sleep ends, at the loop
                    // condition.
                    Util.Instance.ThreadSleep(TimeSpan.FromSeconds(10));
                }
            }
            finally
            {
                // Runs on normal end, abort or exception, so DiscoveryComplete is always raised
                // and the log level restored. The running flag is cleared last.
                if (DiscoveryComplete != null)
                {
                    DiscoveryComplete(this, new EventArgs());
                }
                EnableDiscoveryEngineLogging(oldLevel);
                IsBatchDiscoveryRunning = false;
            }
        }

        /// <summary>
        /// Walks from first to last inclusive and starts a new list every batchSize addresses.
        /// Example: .1 to .300 with batchSize 128 gives lists of 128, 128 and 44. If first is
        /// greater than last, the result is empty.
        /// </summary>
        private static IList<IList<IPAddress>> GetAddresses(IPAddress firstIpAddress, IPAddress lastIpAddress, int batchSize = Int32.MaxValue)
        {
            List<IList<IPAddress>> batches = new List<IList<IPAddress>>();

            List<IPAddress> addresses = null;
            IPAddress address = firstIpAddress;
            int i = 0;
            while (IPAddressUtils.Compare(address, lastIpAddress) <= 0)
            {
                if(i % batchSize == 0)
                {
                    addresses = new List<IPAddress>();
                    batches.Add(addresses);
                }
                addresses.Add(address);
                address = IPAddressUtils.GetNextIPAddress(address);
                i++;
            }

            return batches;
        }
        
        private Level DisableDiscoveryEngineLogging()
        {
            var logger = GetDiscoveryEngineLogger();
            var oldLevel = logger.Level;
            logger.Level = ((Hierarchy)log4net.LogManager.GetRepository()).LevelMap["OFF"];
            return oldLevel;
        }

        private void EnableDiscoveryEngineLogging(Level oldLevel)
        {
            GetDiscoveryEngineLogger().Level = oldLevel;
        }

        private log4net.Repository.Hierarchy.Logger GetDiscoveryEngineLogger()
        {
            var hierarchy = (log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository();
            return (log4net.Repository.Hierarchy.Logger)hierarchy.GetLogger("DataONTAP.PowerShell.SDK.Cmdlets.Discovery");
        }


        /// <summary>
        /// Probes one batch in parallel and blocks until every task is completed or cancelled. It
        /// returns at once when ControllerDiscovered has no subscribers, since results are
        /// delivered only through that event.
        /// </summary>
        private void DiscoverControllers(IList<IPAddress> addresses)
        {
            if (ControllerDiscovered == null)
            {
                return;
            }

            int count = addresses.Count;
            if (count <= 0)
            {
                return;
            }

            _log.InfoFormat("Discovering controllers in address range {0}-{1}", addresses.First(), addresses.Last());

            ManualResetEvent[] doneEvents = new ManualResetEvent[count];
            // Every task is enqueued under the lock before any work item is queued, so each
            // callback finds a task. An abort ends the loop early and leaves the later doneEvents
            // entries unset.
            lock (discoveryTasks)
            {
                for (int i = 0; i < count && !IsAborting; i++)
                {
                    doneEvents[i] = new ManualResetEvent(false);
                    discoveryTasks.Enqueue(new DiscoveryTask(addresses[i], doneEvents[i]));
                }
            }

            for (int i = 0; i < count && !IsAborting; i++)
            {
                ThreadPool.QueueUserWorkItem(ExecuteDiscoveryTask);
            }

            // Waiting in order is enough, because a ManualResetEvent stays signalled after an
            // early Set.
            for (int i = 0; i < count && !IsAborting; i++)
            {
                doneEvents[i].WaitOne();
            }
        }

        /// <summary>
        /// Thread pool callback; stateInfo is ignored. Completed is set whether or not a controller
        /// was found, which releases the waiter.
        /// </summary>
        private void ExecuteDiscoveryTask(object stateInfo)
        {
            DiscoveryTask task = null;
            lock (discoveryTasks)
            {
                if (discoveryTasks.Count > 0)
                {
                    task = discoveryTasks.Dequeue();
                }
            }

            if (task != null)
            {
                var controller = DiscoverController(task.Address);
                if (controller != null)
                {
                    _log.InfoFormat("Discovered controller: \r\n{0}", controller.ToDetailString());
                    // The handler runs on a pool thread, so several workers can call subscribers
                    // at the same time.
                    if (ControllerDiscovered != null)
                    {
                        ControllerDiscovered(this, new ControllerDiscoveredEventArgs(controller));
                    }
                }
                task.Completed = true;
            }
        }

        /// <summary>
        /// Pairs an address with its done event. Setting either write-only flag to true signals the
        /// event, so the waiter cannot tell completion from cancellation.
        /// </summary>
        private class DiscoveryTask
        {
            public DiscoveryTask(IPAddress address, ManualResetEvent doneEvent)
            {
                this.Completed = false;
                this.Address = address;
                this.doneEvent = doneEvent;
            }

            public IPAddress Address { get; private set; }

            public bool Completed
            {
                set
                {
                    if(value)
                    {
                        doneEvent.Set();
                    }
                }
            }

            public bool Canceled
            {
                set
                {
                    if(value)
                    {
                        doneEvent.Set();
                    }
                }
            }

            private ManualResetEvent doneEvent;
        }
    }
}
