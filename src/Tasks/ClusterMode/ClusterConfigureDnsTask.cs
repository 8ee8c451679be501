using System.Linq;
using System.Reflection;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Configures the DNS information
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterConfigureDnsTask))]
    public class ClusterConfigureDnsTask : Task, ITask<ClusterContext>
    {
        #region Public properties
        public virtual string Description => ResourceStrings.ClusterConfigureDnsTask_Description();

        #endregion

        #region Public Methods

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        /// <summary>
        /// Runs the filer planned task; sending a summary of interactions with the filer to the
        /// Results view when the operation has completed.
        /// 
        /// Failure here is not fatal and is recoverable as long as it's retried until there are no errors.
        ///
        /// </summary>
        /// <returns>TaskResult snapshot, with final task results.</returns>
        public TaskResult Run(ClusterContext context)
        {
            // The same steps are reused by the storage virtual machine subclass through
            // GetVserverName.
            string domain = context.Config.DnsDomainName;
            string vserverName = GetVserverName(context);
            var servers = context.Config.DnsServers;

            // Check if we should skip configuration.
            if (domain.IsNullorWhitespace() || servers == null || servers.Count == 0 || vserverName.IsNullorWhitespace())
            {
                _log.InfoFormat("DNS domain is not specified, skipping DNS configuration");
                return TaskResult.Success();
            }

            var domains = string.Join(", ", servers.Select((addr) => addr.ToString()).ToArray());
            _log.InfoFormat("Configuring DNS on {0}: domain={1}, servers=({2})", vserverName, domain, domains);
            context.Service.Net.SetDns(vserverName, domain, servers);            
            return TaskResult.Success();
        }

        /// <summary>
        /// By default DNS is set for the cluster admin server, which has the cluster's name;
        /// subclasses return a different target.
        /// </summary>
        public virtual string GetVserverName(ClusterContext system)
        {
            return system.Config.ClusterName;
        }

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
        #endregion

        #region Private Members

        private readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion
    }
}
