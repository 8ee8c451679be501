/*
 * Creates data and node management interfaces through the cluster's network service and turns one
 * known failure, a home port that is down, into a message the user can act on. Both creators log
 * every failure and then rethrow. Only the port-down case is replaced, by a new exception that
 * wraps the original. onNetworkPage decides whether the message also tells the user to go back to
 * the Networks Page.
 */
using System;
using DataONTAP.SystemSetup.Model;
using DataONTAP.C.Types.Net;
using System.Net;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.MVVM.View;

namespace DataONTAP.SystemSetup.Tasks
{
    public static class PingTaskUtils
    {
        /// <summary>
        /// Example: for interface t, network N and port p with onNetworkPage true, the message
        /// reads "...on port p because the port is down.", a new line, then "Ensure the port is
        /// cabled correctly, or review the selected ports for network N." With false, {3} inserts
        /// the GoBackToNetworkPage text before "review".
        /// </summary>
        private static readonly StringResource FailedToCreateLifPortIsDown =
            "Failed to create interface {0} in network {1} on port {2} because the port is down." +
            Environment.NewLine + "Ensure the port is cabled correctly, or {3}" +
            "review the selected ports for network {1}.";

        private static readonly StringResource GoBackToNetworkPage =
            "use the Back buttons to navigate to the Networks Page and ";

        private static readonly log4net.ILog Log =
    log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private static void HandleCreationError(Exception e, string interfaceName, string networkName, string homePort, bool onNetworkPage)
        {
            // Unfortunately, we don't have error codes, just strings (as of 9.1RC1)
            Log.Error("Failed to create lif", e);
            // The match is on the start of the exception message text. Any other message returns
            // normally, so the caller's bare throw rethrows the original exception with its stack.
            if (e.Message.StartsWith("LIFs may not be created on ports that are down."))
            {
                throw new Exception(FailedToCreateLifPortIsDown.Format(interfaceName, networkName, homePort, onNetworkPage ? "" : GoBackToNetworkPage), e);
            }
        }

        public static NetInterfaceInfo CreateDataLif(ClusterContext context, string networkName, string vserverName, string nodeName, string homePort, string interfaceName, IPAddress address, IPAddress netmask, bool onNetworkPage)
        {
            try
            {
                // The data interface takes its subnet association flag from the primary node,
                // while CreateNodeMgmtLif takes it from the first node.
                var dataLif = context.Service.Net.CreateDataLif(vserverName, nodeName, homePort, interfaceName, address, netmask, context.PrimaryNode.Info.LifForceSubnetAssociation);
                return dataLif;
            }
            catch (Exception e)
            {
                HandleCreationError(e, interfaceName, networkName, homePort, onNetworkPage);
                // Reached only when HandleCreationError did not throw its own exception.
                throw;
            }
        }

        public static NetInterfaceInfo CreateNodeMgmtLif(ClusterContext context, string networkName, string vserverName, string nodeName, string homePort, string interfaceName, IPAddress address, IPAddress netmask, bool onNetworkPage)
        {
            try
            {
                var nodeMgmtLif = context.Service.Net.CreateNodeManagementLif(vserverName, nodeName, interfaceName, homePort, address, netmask, context.FirstNode.Info.LifForceSubnetAssociation);
                return nodeMgmtLif;
            }
            catch (Exception e)
            {
                HandleCreationError(e, interfaceName, networkName, homePort, onNetworkPage);
                throw;
            }
        }


    }
}
