/*
 * Reads service processor addresses for the named nodes, applies or removes a configuration for
 * one address family, and lists the subnets already configured.
 */
using System.Collections.Generic;
using System.Net;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IServiceProcessorApi
    {
        Dictionary<string, IPAddress> GetServiceProcessors(IList<string> nodes);
        string ConfigureServiceProcessor(string subnet, string addressfamily);
        string RemoveServiceProcessorConfiguration(string addressfamily);
        Dictionary<string, string> GetServiceProcessorIPAddresses();
        List<string> GetServiceProcessorConfiguredSubnets();
    }
}
