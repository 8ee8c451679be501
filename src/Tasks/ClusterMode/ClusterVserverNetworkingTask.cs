/*
 * Creates the SVM's data LIF on the primary node's first data port and sets the SVM's default
 * gateway. Run succeeds without changes when no SVM name is set. It fails early when the address
 * or mask is missing or the node has no data port. Otherwise it deletes any LIF recorded in the
 * context by an earlier run before creating the new one. The new LIF name is stored back in the
 * context, and the routing group returned by the creation call is where the gateway goes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using DataONTAP.SystemSetup.Model;
using DataONTAP.C.Types.Net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof(DataONTAP.SystemSetup.MVVM.View.ClusterDataNetworkConfigurationPageView), typeof(ClusterVserverNetworkingTask))]
    public class ClusterVserverNetworkingTask : Task, ITask<ClusterContext>
    {
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private StatusUpdateHandler _statusUpdated = (a, b) => { return; };

        public string Description
        {
            get { return ResourceStrings.ClusterVserverNetworkingTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            string vserverName = context.Config.VserverName;
            if (((string)vserverName).IsNullorWhitespace())
            {
                //Do Nothing
                return TaskResult.Success();
            }

            // Only the address and mask are required here; the gateway is read later as it is.
            if (context.Config.VserverPrimaryAddress == null ||
                context.Config.VserverNetworkMask == null)
            {
                return TaskResult.Fail(ResourceStrings.ClusterVserverNetworkingTask_NetworkingInfoMissing());
            }

            string privateNodeName = context.PrimaryNode.Name;

            // Only the first data port is used; an empty list fails below, with the node's name in
            // the message.
            NetPortInfo netPort =
               context.PrimaryNode.DataPorts.FirstOrDefault();

            if (netPort == null)
            {
                return TaskResult.Fail(ResourceStrings.ClusterVserverNetworkingTask_NoConnectedDataPort(privateNodeName));
            }

            // A name left in the context means a LIF was created before, so it is removed first
            // and the same name can be created again.
            if (!string.IsNullOrWhiteSpace(context.VserverLifName)) // SFW-9950: Support reconfiguration
            {
                DeleteLif(context, vserverName, context.VserverLifName);   
            }


            string netPortName = (string)netPort.Port;

            //This is naming convention after virtual storage console
            string createdInterfaceName = CreateInterfaceName(vserverName);

            IPAddress ipv4Address = context.Config.VserverPrimaryAddress;
            IPAddress ipv4Subnet = context.Config.VserverNetworkMask;
            IPAddress gatewayAddress = context.Config.VserverGateway;

            _log.InfoFormat("Creating SVM Data/Management LIF {0} on port {1}:{2} with address {3} ({4})", createdInterfaceName, privateNodeName, netPortName, ipv4Address, ipv4Subnet);
            var interfaceInfo = context.PrimaryNode.Service.Net.CreateDataLif(vserverName, privateNodeName, netPortName,
                                                    createdInterfaceName, ipv4Address,
                                                    ipv4Subnet);
            // Recorded only after creation returns, so the next run deletes this LIF before
            // recreating it.
            context.VserverLifName = createdInterfaceName;

            _log.InfoFormat("Adding gateway {0} to routing group {1} on SVM {2}", gatewayAddress, interfaceInfo.RoutingGroupName, vserverName);
            // The gateway goes into the routing group of the LIF just created, so this call must
            // follow CreateDataLif.
            context.PrimaryNode.Service.Net.UpdateDefaultGateway(vserverName, (string)interfaceInfo.RoutingGroupName, gatewayAddress);

            return TaskResult.Success();
        }

        /// <summary>
        /// Appends a fixed suffix, turns hyphens into underscores, then drops anything other than
        /// letters, digits and underscores. Example: "svm-a.1" becomes "svm-a.1_data_lif_1", then
        /// "svm_a.1_data_lif_1", then "svm_a1_data_lif_1".
        /// </summary>
        private static string CreateInterfaceName(string vserverName)
        {
            //This is naming convention after virtual storage console
            string createdInterfaceName = vserverName + "_data_lif_1";

            //Strip invalid characters
            createdInterfaceName = createdInterfaceName.Replace("-", "_");
            createdInterfaceName = System.Text.RegularExpressions.Regex.Replace(createdInterfaceName, "[^a-zA-Z0-9_]", "");

            return createdInterfaceName;
        }

        private void DeleteLif(ClusterContext system, string vServerName, string lifName)
        {
            _log.InfoFormat("Removing LIF {0}:{1} to allow reconfiguration", vServerName, lifName);
            system.PrimaryNode.Service.Net.DeleteLif(vServerName, lifName);
        }

        /// <summary>
        /// Lock-free subscription: each accessor retries CompareExchange until no other thread has
        /// changed the delegate between the read and the swap.
        /// </summary>
        public event StatusUpdateHandler StatusUpdated
        {
            add
            {
                StatusUpdateHandler a;
                StatusUpdateHandler onStatusUpdated = _statusUpdated;
                do
                {
                    a = onStatusUpdated;
                    StatusUpdateHandler statusUpdateHandler = (StatusUpdateHandler)Delegate.Combine(a, value);
                    onStatusUpdated = Interlocked.CompareExchange<StatusUpdateHandler>(ref _statusUpdated, statusUpdateHandler, a);
                }
                while ((object)onStatusUpdated != (object)a);
            }
            remove
            {
                StatusUpdateHandler a;
                StatusUpdateHandler onStatusUpdated = _statusUpdated;
                do
                {
                    a = onStatusUpdated;
                    StatusUpdateHandler statusUpdateHandler = (StatusUpdateHandler)Delegate.Remove(a, value);
                    onStatusUpdated = Interlocked.CompareExchange<StatusUpdateHandler>(ref _statusUpdated, statusUpdateHandler, a);
                }
                while ((object)onStatusUpdated != (object)a);
            }
        }

        public void Cancel()
        {
            // Cancel not supported yet
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(1.0d);
        }
    }
}
