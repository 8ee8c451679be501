/*
 * Reads the service processor IP addresses configured for each node, stores the returned
 * node-to-address map on the context, and logs the addresses as one comma-separated line.
 */
using System.Linq;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    using System.Collections.Generic;
    using System.Reflection;

    using DataONTAP.SystemSetup.Model;
    using DataONTAP.SystemSetup.MVVM.View;
    using DataONTAP.SystemSetup.Tasks;
    using log4net;

    [Task.Id(typeof(ClusterSupportConfigurationPageView), typeof(ClusterQueryServiceProcessorIpTask))]
    internal class ClusterQueryServiceProcessorIpTask : Task, ITask<ClusterContext>
    {
        #region Private fields

        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        private static readonly StringResource TaskDescription = (StringResource)"Querying service processor configured ip addresses";

        public string Description
        {
            get { return TaskDescription; }
        }

        #region Public Methods
        public TaskResult Run(ClusterContext context)
        {
            // The whole map is replaced, so entries from an earlier run do not survive.
            context.ServiceProcessorConfiguredIpAddresses = context.Service
                .ServiceProcessorApi.GetServiceProcessorIPAddresses();
            List<string> spIps = new List<string>();
            // Only the values are collected, so node names are left out of the log line; a map
            // with no entries logs an empty list.
            foreach(KeyValuePair<string,string> node in context.ServiceProcessorConfiguredIpAddresses)
            {
                spIps.Add(node.Value);
            }
            _log.InfoFormat("Service processor IP addresses {0}", string.Join(",", spIps.ToArray()));
            return TaskResult.Success();
        }

        #endregion

        #region ITask Members

        public event StatusUpdateHandler StatusUpdated = delegate { };

        #region ITask<ClusterContext> Members

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext param)
        {
            // Returns a fixed five-second estimate regardless of node count.
            return TaskEstimate.FromSeconds(5);
        }
        #endregion
        #endregion
    }
}
