using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Configures the DNS information
    /// </summary>
    [Task.Id(typeof(ClusterDataNetworkConfigurationPageView), typeof(ClusterConfigureVserverDnsTask))]
    public class ClusterConfigureVserverDnsTask : ClusterConfigureDnsTask
    {
        #region Public properties
        public override string Description => ResourceStrings.ClusterConfigureVserverDnsTask_Description();

        // Switch to the storage virtual machine if we're configuring the Vserver
        public override string GetVserverName(ClusterContext system)
        {
            return system.Config.VserverName;
        }
        #endregion
    }
}
