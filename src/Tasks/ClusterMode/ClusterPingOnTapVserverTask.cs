/*
 * Checks that the storage virtual machine's data LIF can reach the configured vserver gateway,
 * using five ping attempts through PingOnTap. An unreachable gateway returns PingOnTap's Fail
 * result. An exception returns a Fail built from the cluster task's "unable to ping" message text.
 */
using System;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(ClusterDataNetworkConfigurationPageView), typeof(ClusterPingOnTapVserverTask))]
    public class ClusterPingOnTapVserverTask : ClusterPingOnTapTask
    {
        public override TaskResult Run(Model.ClusterContext context)
        {
            var result = TaskResult.Success();

            try
            {
                result = PingOnTap(context, context.VserverName, context.VserverLifName, "Storage virtual machine LIF",
                                   "Storage virtual machine gateway IP address", context.Config.VserverGateway, 5);
                if (!result.Successful)
                {
                    return result;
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
            get { return ResourceStrings.ClusterPingOnTapVserverTask_Description(); }
        }
    }
}
