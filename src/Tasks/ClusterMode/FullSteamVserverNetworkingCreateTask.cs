/*
 * Creates the SVM data/management interface on the first available data port of the default
 * data/management network. It uses the address and mask already stored in the config. The created
 * interface info is stored on the subnet, and its name on context.VserverLifName, which
 * FullSteamVserverNetworkingDeleteTask uses to find and remove it. Nothing is done when the config
 * has no vserver name.
 */
using System;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;
using DataONTAP.C.Types.Net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(FullSteamSvmConfigurationPageView), typeof(FullSteamVserverNetworkingCreateTask))]
    public class FullSteamVserverNetworkingCreateTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly StringResource TaskDescription = "Configuring storage virtual machine networking";
        private static readonly StringResource NoConnectedDataPort = "There is no connected data port for storage virtual machine networking on node {0}.";

        public string Description { get { return TaskDescription; } }

        public TaskResult Run(ClusterContext context)
        {
            if (context.Config.VserverName.IsNullorWhitespace())
            {
                //no vserver selected dont do any config
                return TaskResult.Success();
            }

            var vserver = context.VserverName;
            var subnet = context.Config.DefaultDataManagementNetwork;
            // The port result supplies both the hosting node and the home port name.
            var port = subnet.GetFirstAvailableDataPort(context);
            var interfaceName = CreateInterfaceName(vserver);

            subnet.VserverInterfaceInfo =  CreateLif(context, vserver, port.Node, port.Port, interfaceName, context.Config.VserverPrimaryAddress, context.Config.VserverNetworkMask);
            // When creation returns null, VserverLifName keeps its previous value, yet the task
            // still reports success.
            if (subnet.VserverInterfaceInfo != null)
            {
                context.VserverLifName = subnet.VserverInterfaceInfo.InterfaceName;
            }

            return TaskResult.Success();
        }

        private static string CreateInterfaceName(string vserverName)
        {
            // For example, svm-1.a becomes svm-1.a_data_lif_1, then svm_1.a_data_lif_1, and
            // finally svm_1a_data_lif_1. Hyphens turn into underscores and any other character
            // outside letters, digits and underscore is dropped.
            var interfaceName = vserverName + "_data_lif_1";
            interfaceName = interfaceName.Replace("-", "_");
            interfaceName = Regex.Replace(interfaceName, "[^a-zA-Z0-9_]", "");
            return interfaceName;
        }

        private NetInterfaceInfo CreateLif(ClusterContext context, string vserverName, string nodeName, string homePort,
            string interfaceName, IPAddress address, IPAddress netmask)
        {
            _log.InfoFormat("Creating SVM Data/Management LIF {0} on port {1}:{2} with address {3} ({4})",
                interfaceName, nodeName, homePort, address, netmask);
            // The fixed text Data/Management is passed where the ping task passes the subnet name.
            return PingTaskUtils.CreateDataLif(context, "Data/Management", vserverName, nodeName,
                homePort, interfaceName, address, netmask, false);
        }

        public event StatusUpdateHandler StatusUpdated;

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1);
        }
    }
}
