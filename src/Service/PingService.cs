/*
 * Pings a list of addresses at once and returns those that answered successfully, without
 * duplicates and sorted by numeric address value. One Ping is made per address. Each completion
 * handler adds its reply to a shared list under a lock and sets a ManualResetEvent when the count
 * reaches the number of addresses. The caller waits up to 12 seconds for that event, then disposes
 * every Ping and reads whatever replies have arrived, so a timeout still returns the partial set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading;
using log4net;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.Service
{
    public class PingService : IPingService
    {
        private ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const int Timeout = 3000;

        public IList<IPAddress> CheckAddresses(IList<IPAddress> addresses)
        {
            var pings = new List<Ping>();
            var replies = new List<PingReply>();
            var signal = new ManualResetEvent(false);

            IList<IPAddress> results = new List<IPAddress>();

            var expectedReplies = addresses.Count;
            while (pings.Count < expectedReplies)
            {
                var ping = new Ping();

                ping.PingCompleted += (sender, args) =>
                                      {
                                          // Replies that are null, or that come from an address
                                          // other than the one pinged, are dropped and never count
                                          // toward expectedReplies. A single such reply therefore
                                          // keeps the event unset, and the full 12-second wait
                                          // runs.
                                          if (args.Reply==null || IsReplyFromBroadcast(args))
                                              return;
                                          lock (replies)
                                          {
                                              replies.Add(args.Reply);
                                              if (replies.Count==expectedReplies)
                                                  signal.Set();
                                          }
                                      };
                pings.Add(ping);
            }

            // An empty address list makes First throw InvalidOperationException here, before any
            // ping is sent.
            _log.InfoFormat("Pinging address range {0} - {1}", addresses.First(), addresses.Last());

            try
            {
                for (var i = 0; i<addresses.Count; i++)
                {
                    var address = addresses[i];
                    var ping = pings[i];
                    // Each ping carries its target address as UserState, which
                    // IsReplyFromBroadcast compares with the address that replied.
                    ping.SendAsync(address, Timeout, address);
                }

                var wasSignaled = signal.WaitOne(12000);
                _log.DebugFormat("Ping results: signaled={0}, #replies={1}", wasSignaled, replies.Count);
            }
            finally
            {
                DisposePings(pings);
                pings = null;
            }

            lock (replies)
            {
                results = replies.Where(r => r!=null && r.Status==IPStatus.Success).Select(r => r.Address).Distinct()
                                 .OrderBy(a => IPAddressUtils.ToInt64(a)).ToList();
            }
            var addressStr = String.Join(", ", results.Select(a => a.ToString()).ToArray());
            _log.InfoFormat("Received ping response from hosts: {0}", addressStr );
            return results;
        }

        private void DisposePings(IEnumerable<Ping> pings)
        {
            foreach (var ping in pings)
            {
                try
                {
                    ping.Dispose();
                }
                catch (Exception ex)
                {
                    _log.Debug("Ignoring exception disposing Ping instance", ex);
                }
            }
        }

        private static bool IsReplyFromBroadcast(PingCompletedEventArgs args)
        {
            return !args.Reply.Address.Equals(args.UserState) && args.Reply.Status==IPStatus.Success;
        }
    }
}
