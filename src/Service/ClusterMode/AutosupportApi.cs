using System;
using System.Linq;
using DataONTAP.C.Types.Autosupport;
using GaldaLor.Ontapi.Filer.C.Autosupport810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class AutosupportApi : IAutosupportApi
    {
        private readonly IClusteredController _controller;

        public AutosupportApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void AutosupportModify(string nodeName, string transport)
        {
            var modify = new AutosupportConfigModify
            {
                NodeName = nodeName,
                Transport = transport
            };
            _controller.Invoke(modify);
        }

        public void EnableAutosupport(string nodeName, bool enable)
        {
            // very important, without the -node parameter could lead to enavling notification somewhere
            var modify = new AutosupportConfigModify
            {
                NodeName = nodeName,
                IsEnabled = enable
            };
            _controller.Invoke(modify);
        }

        /// <summary>
        /// Only the configuration of the node named nodeName is read. A
        /// missing entry or null flag reads as disabled.
        /// </summary>
        public bool IsAutosupportEnabled(string nodeName)
        {
            var items = _controller.Iterator.GetItems<AutosupportConfigGetIter, AutosupportConfigInfo, AutosupportConfigGetIterResult>();
            var item = items.FirstOrDefault(info => info.NodeName == nodeName);
            if (item != null && item.IsEnabled != null)
            {
                return item.IsEnabled.Value;
            }
            return false;
        }

        public void SendTestMessage(string nodeName)
        {
            var invoke = new AutosupportInvoke
            {
                Type = "test",
                NodeName = nodeName,
                Message = string.Format("System Setup {0} ASUP Test", Program.Version),
                Force = true
            };
            _controller.Invoke(invoke);
        }

        public AutoSupportTestState CheckTestMessage(string nodeName)
        {
            var request = new AutosupportHistoryGetIter
            {
                Query = new[] {new AutosupportHistoryInfo
                                   {
                                       // Filters the history to HTTP deliveries of test
                                       // invocations on this node.
                                       Destination = (AsupDestinations)"http",
                                       NodeName = nodeName,
                                       Trigger = "callhome.invoke"
                                   }}
            };

            var result = _controller.Invoke(request);
            // A null result means the test has not yet appeared in the history.
            if (result == null)
            {
                // test message sent but hasn't shown up in get results
                return AutoSupportTestState.Initiated;
            }

            // Only the newest test message counts: older entries are from earlier tests.
            var latest = result.AttributesList.OrderByDescending(info => info.SeqNum).Take(1).ToList();

            // Status == sent_successful: routing_complete == sent_successful, or Status == ondemand_ignore
            if (latest.Any(info => info.Status == "sent_successful" || info.Status == "ondemand_ignore"))
            {
                return AutoSupportTestState.Tested;
            }

            // it takes a while to collect an ASUP so it is not an "error
            // AttemptCount is null at the beginning, then becomes 0
            if (latest.Any(info => info.Status != "collection_failed" && info.Status != "transmission_failed" && (info.AttemptCount == null || info.AttemptCount == 0)))
            {
                // Any entry not yet failed and with no attempts counts as still in progress, so
                // success is checked before this and failure is the default.
                return AutoSupportTestState.InProgress;
            }

            // failed: routing_error or sent_queued
            return AutoSupportTestState.Failed;
        }
    }
}
