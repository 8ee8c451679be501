/*
 * Checks that the cluster management LIF can reach each configured DNS server, pinging through the
 * shared PingOnTap helper with five attempts per server. It stops at the first unreachable server
 * and returns that failure. With no DNS servers configured, the initial Success is returned. Any
 * exception becomes a Fail result carrying the exception message.
 */
using System;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterPingOnTapClusterTask))]
    public class ClusterPingOnTapClusterTask : ClusterPingOnTapTask
    {
        public override TaskResult Run(Model.ClusterContext context)
        {
            var result = TaskResult.Success();

            try
            {
                foreach (var server in context.Config.DnsServers)
                {
                    result = PingOnTap(context, context.Config.ClusterName, "cluster_mgmt", "cluster management LIF",
                                       "DNS server address", server, 5);
                    if (!result.Successful)
                    {
                        return result;
                    }
                }
                return result;
            }
            catch (Exception e)
            {
                var message = ResourceStrings.ClusterPingOnTapClusterTask_UnableToPing(e.Message);
                _log.Error(message);
                return TaskResult.Fail(message);
            }
        }

        public override string Description
        {
            get { return ResourceStrings.ClusterPingOnTapClusterTask_Description(); }
        }
    }
}
