/*
 * Sets up the service processor's network address on the first management subnet of the
 * configuration. Run takes one of two paths, chosen by the context's IsServiceProcessorConfigured
 * flag. On a first run it clears any pre-configured addresses, configures the processor on the
 * subnet, and records the address family and the flag. On later runs ProcessReconfigure either
 * removes the configuration if it is no longer wanted or moves it to the current management
 * subnet. Failures come back from the processor API as strings and become failed task results.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof (FullSteamNetworksPageView), typeof (ClusterConfigureServiceProcessor))]
    internal class ClusterConfigureServiceProcessor : Task, ITask<ClusterContext>
    {
        private static readonly StringResource TaskDescription = "Configuring service processor IP address";
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description { get { return TaskDescription; } }

        public TaskResult Run(ClusterContext context)
        {
            if (context.IsServiceProcessorConfigured)
            {
                var result = ProcessReconfigure(context);
                if (!result.Successful) { return result; }
                _log.InfoFormat("Service Processor is not selected, skipping service processor configuration");
                return TaskResult.Success();
            }

            if (!context.Config.ConfigureServiceProcessor)
            {
                _log.InfoFormat("Service Processor is already configured, skipping the configuration");
                return TaskResult.Success();
            }

            var subnet = context.Config.Subnets.FirstOrDefault(
                            candidate => (candidate.Type & SubnetType.Management) == SubnetType.Management);
            if (subnet.IsNullEmptyOrDefault())
            {
                _log.InfoFormat("Management subnets do not exist for the configuration of service processor");
                return TaskResult.Success();
            }

            // Addresses found before setup are removed as ipv4 configuration before the new one is
            // applied.
            if (context.ServiceProcessorPreConfiguredIpAddresses.Any())
            {
                _log.InfoFormat("Clearing the existing IP addresses");
                context.Service.ServiceProcessorApi.RemoveServiceProcessorConfiguration("ipv4");
            }

            // Any family other than InterNetwork maps to "ipv6".
            var af = (subnet.AddressFamily == AddressFamily.InterNetwork) ? "ipv4" : "ipv6";
            _log.InfoFormat("Configuring service processor on Subnet {0} with IP family {1}",
                            subnet.Name, af);

            var result2 = context.Service.ServiceProcessorApi.ConfigureServiceProcessor(subnet.Name, af);
            // A non-empty message from the API is treated as an error and ends the task as failed.
            if (result2.IsNotNullEmptyOrDefault()) { return TaskResult.Fail(result2); }

            context.ServiceProcessorPreConfiguredIpAddresses.Clear();
            context.ServiceProcessorConfiguredIPAddressFamily = af;
            // Recording the family and the flag sends later runs to ProcessReconfigure, which
            // needs the family to remove this configuration.
            context.IsServiceProcessorConfigured = true;

            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (s, e) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(5);
        }

        private TaskResult ProcessReconfigure(ClusterContext context)
        {
            string result;
            if (!context.Config.ConfigureServiceProcessor)
            {
                result = context
                    .Service
                    .ServiceProcessorApi
                    .RemoveServiceProcessorConfiguration(
                    context.ServiceProcessorConfiguredIPAddressFamily);

                _log.InfoFormat("Removing service processor configuration.");

                // Here only a null result counts as success; any string, even an empty one, fails
                // the task.
                return result == null ? TaskResult.Success() : TaskResult.Fail(result);
            }

            var subnet = context.Config.Subnets.FirstOrDefault(
                            candidate => (candidate.Type & SubnetType.Management) == SubnetType.Management);
            if (subnet == null)
            {
                _log.InfoFormat("Management subnets do not exist for the configuration of service processor");
                return TaskResult.Success();
            }
            var subnetNames = context.Service.ServiceProcessorApi.GetServiceProcessorConfiguredSubnets();
            // When the processor already reports the target subnet's name, nothing is changed.
            if (subnetNames.IsNotNullEmptyOrDefault() && 
                subnetNames.Any(subnetName => subnetName.Equals(subnet.Name))) { return TaskResult.Success(); }

            var af = (subnet.AddressFamily == AddressFamily.InterNetwork) ? "ipv4" : "ipv6";
            result = context.Service.ServiceProcessorApi.ConfigureServiceProcessor(subnet.Name, af);
            if (result.IsNotNullEmptyOrDefault()) { return TaskResult.Fail(result); }
            context.ServiceProcessorConfiguredIPAddressFamily = af;

            return TaskResult.Success();
        }
    }
}
