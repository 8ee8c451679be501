/*
 * Removes the service processor IP configuration when the context marks it as configured, then
 * waits for the addresses to be released. RemoveServiceProcesserIp reads the current addresses for
 * each node and stops when only some nodes lack an address of the configured family. Otherwise it
 * asks the API to remove the configuration and polls CheckSpIpRelease through WaitTillSpIpRemoved.
 * A false result makes Run throw, which fails the task.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using log4net;
using System.Collections.Generic;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;


namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamNetworksPageView), typeof(ClusterRemoveServiceProcessorTask))]
    public partial class ClusterRemoveServiceProcessorTask : Task, ITask<ClusterContext>
    {
        #region Private fields

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        public static readonly StringResource TaskDescription = (StringResource)"Updating service processor configuration";
        public string Description
        {
            get { return TaskDescription; }
        }

        #region Public Methods
        public TaskResult Run(ClusterContext context)
        {
            if (!context.IsServiceProcessorConfigured)
                return TaskResult.Success(); // doesn't need to be removed

            // Any false result, whether from a partial configuration or a release timeout, ends in
            // the exception below rather than a failed TaskResult.
            if (!RemoveServiceProcesserIp(context))
            {
                _log.InfoFormat("Updating the service processor IP's failed");
                throw new Exception("Failed to update the service processor ip's");
            }
            return TaskResult.Success();
        }
        #endregion

        #region ITask Members

        public event StatusUpdateHandler StatusUpdated = delegate { };
        #endregion

        #region ITask<ClusterContext> Members

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // The estimate mirrors the guard in Run: not required when nothing was configured,
            // otherwise 15 seconds, matching the default release timeout.
            if (!context.IsServiceProcessorConfigured)
                return TaskEstimate.NotRequiredEstimate();
            return TaskEstimate.FromSeconds(15);
        }

        #endregion

        private bool RemoveServiceProcesserIp(ClusterContext context, int ipReleaseTimeOut=15)     
        {
            if (!context.IsServiceProcessorConfigured)
                return true; // doesn't need to be removed

            Dictionary<string, string> configuredServiceProcessorIpList = context.Service.ServiceProcessorApi.GetServiceProcessorIPAddresses();
            string spIpFamily = context.ServiceProcessorConfiguredIPAddressFamily;

            // An empty or missing map means there is nothing to remove, which counts as success.
            if (configuredServiceProcessorIpList.IsNullEmptyOrDefault())
            {
                _log.InfoFormat(@"Service processor has been configured through system setup, but cannot find the autoconfigured ip's in ONTAP");
                return true; //return true as it is not auto generated
            }
            // Removal goes ahead when no node is missing an address or when all nodes are; only a
            // mixed result fails. Example: three nodes with one missing gives 1, which is neither
            // 0 nor 3, so false is returned.
            int missingSpIpCount = this.IsConfiguredWithIpV6(configuredServiceProcessorIpList, spIpFamily);
            if (missingSpIpCount > 0)
            {
                if (missingSpIpCount != configuredServiceProcessorIpList.Count)
                {
                    _log.InfoFormat("Service processor has been configured through system setup, but few nodes do not have the ip's configured.");
                    return false;
                }
            }
            context.Service.ServiceProcessorApi.RemoveServiceProcessorConfiguration(context.ServiceProcessorConfiguredIPAddressFamily);
           
            //retry to remove the ip until timeout
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> sp in configuredServiceProcessorIpList)
            {
                sb.Append("[Node: " + sp.Key + " IP: " + sp.Value + "], ");
            }
            _log.InfoFormat("Retrying to remove the service procesor IP(s) {0} for {1} seconds duration", sb, ipReleaseTimeOut);
            return this.WaitTillSpIpRemoved(ipReleaseTimeOut, configuredServiceProcessorIpList, context, this.CheckSpIpRelease);
        }

        private int IsConfiguredWithIpV6(Dictionary<string, string> configuredServiceProcessorIpList, string spIpFamily)
        {
            var missingIp = 0;
            foreach (var spIp in configuredServiceProcessorIpList)
            {
                // A node with a null or empty value counts as neither found nor missing, so
                // whenever such a node exists the count cannot equal the map size.
                if (!string.IsNullOrEmpty(spIp.Value))
                {
                    List<string> spIpList = spIp.Value.Split(',').ToList();
                    bool isFound = spIpList.Any(delegate(string serviceProcessorIp)
                    { //user can include space in the ip addresses list so do a trim to remove space characters if any
                        IPAddress ip;
                        return IPAddress.TryParse(serviceProcessorIp.Trim(' '), out ip) && ip.IsNotNullEmptyOrDefault() && (ip.AddressFamily).ToString().Equals(spIpFamily);
                    });
                    if (!isFound)
                    {
                        missingIp++;
                        _log.InfoFormat("No Configured Service Processor IP found for node {0}", spIp.Key);
                    }
                }
            }
            return missingIp;
        }

        private bool WaitTillSpIpRemoved(int ipReleaseTimeOut, Dictionary<string, string> configuredServiceProcessorIpList, ClusterContext context, Func<Dictionary<string, string>, ClusterContext, bool> checkSpIpReleasePredicate)
        {
            // The predicate is checked before each sleep. With the default of 15, the remaining
            // time goes 15, 12, 9, 6, 3, 0, which gives six checks and about 18 seconds of sleep
            // before false is returned.
            do
            {
                if (checkSpIpReleasePredicate(configuredServiceProcessorIpList, context))
                {
                    return true;
                }
                Thread.Sleep(TimeSpan.FromSeconds(3));
                ipReleaseTimeOut -= 3;
            }
            while (ipReleaseTimeOut >= 0);
            return false;
        }

    }
}
