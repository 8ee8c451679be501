/*
 * Tests whether a data network's gateway is reachable by creating a temporary node management
 * interface, pinging the vserver gateway from it and deleting it again. Subclasses choose the
 * port, how the interface is created and the failure text through three abstract hooks. Run fixes
 * the order: skip check, port lookup, creation, ping, cleanup. Errors after creation become failed
 * results with a fixed message, and StatusUpdated reports progress before creation, ping and
 * cleanup.
 */
using System;
using System.Linq;
using DataONTAP.SystemSetup.Model;
using DataONTAP.C.Types.Net;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    public abstract class PingGatewayUsingNodeMgmtLifTask : Task, ITask<ClusterContext>
    {
        /// <summary>
        /// Internal so that subclasses create the interface under the same name that Run later
        /// pings from and deletes.
        /// </summary>
        internal const string PingInterfaceName = "system_setup_network_test";
        private static readonly StringResource TaskDescription = "Verifying network connection to gateway";
        private static readonly StringResource NoDataPort = "The cluster's first node has no data ports.";
        private readonly ILog _log = LogManager.GetLogger(typeof(PingGatewayUsingNodeMgmtLifTask));

        private static readonly StringResource CreatingTemporaryNodeManagementInterface = "Creating temporary test interface";
        private static readonly StringResource CouldNotCreateNodeMgmtLif = "Failed to create test interface.";
        private static readonly StringResource PingingGateway = "Testing data network, awaiting response";
        private static readonly StringResource ErrorVerifyingWithNodeMgmtLif = "An error occurred while creating and using a temporary test interface to verify the network settings.";
        private static readonly StringResource CleaningUp = "Removing temporary test interface";

        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // Nothing is tested once the vserver exists, or when no primary address is set; both
            // subclasses give the temporary interface that address.
            if (context.IsVserverCreated || context.Config.VserverPrimaryAddress == null)
                return TaskResult.Success();

            var dataPort = GetDataPort(context);

            if (dataPort == null)
            {
                return TaskResult.Fail(NoDataPort);
            }

            _log.InfoFormat("Configuring node management interface {0}/{1} on node {2}, port {3}", PingInterfaceName,
                            context.Config.VserverPrimaryAddress, context.FirstNode.Name, dataPort.Port);

            StatusUpdated(this, CreatingTemporaryNodeManagementInterface);

            // Creation happens before the try, so an exception thrown by a subclass here leaves
            // Run with no result and no cleanup.
            var nodeMgmtLif = CreateTemporaryNodeMgmtLif(context, dataPort);

            // The log line tells a null result apart from one with an empty name; in either case
            // nothing is deleted.
            if (nodeMgmtLif == null || nodeMgmtLif.InterfaceName.IsNullEmptyOrDefault())
            {
                _log.ErrorFormat("Result from CreateNodeManagementLif {0}", nodeMgmtLif == null ? "is null" : "empty lif name");
                return TaskResult.Fail(CouldNotCreateNodeMgmtLif);
            }

            try
            {

                StatusUpdated(this, PingingGateway);

                // The result is returned from inside the try, so the finally block deletes the
                // interface before the caller receives it. The ping runs from the first node's
                // management vserver toward the configured vserver gateway.
                return context.Service.Net.PingHost(context.FirstNode.Info.NodeManagementLifVserver, nodeMgmtLif.InterfaceName, context.Config.VserverGateway.ToString(), 3)
                    ? TaskResult.Success() : TaskResult.Fail(ErrorMessage(context));
            }
            catch (Exception e)
            {
                _log.Error("Error in creating and testing a node management lif", e);
                return TaskResult.Fail(ErrorVerifyingWithNodeMgmtLif);
            }
            finally
            {
                // Deletion here is unconditional because the interface is always one this run
                // created. A failed delete is logged and the result stands.
                try
                {
                    _log.InfoFormat("Deleting node management lif {0} on vserver {1}",
                                            nodeMgmtLif.InterfaceName, context.FirstNode.Info.NodeManagementLifVserver);
                    StatusUpdated(this, CleaningUp);
                    context.Service.Net.DeleteLif(
                        context.FirstNode.Info.NodeManagementLifVserver,
                        nodeMgmtLif.InterfaceName);
                }
                catch (Exception e)
                {
                    _log.Error("Could not delete node management lif, vserver creation will likely fail", e);
                }
            }
        }

        protected abstract NetInterfaceInfo CreateTemporaryNodeMgmtLif(ClusterContext context, NetPortInfo dataPort);

        protected abstract NetPortInfo GetDataPort(ClusterContext context);

        protected abstract string ErrorMessage(ClusterContext context);

        public event StatusUpdateHandler StatusUpdated = delegate { };

        public void Cancel()
        {
            // not used
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // The estimate is a fixed 12 seconds, including when Run is going to skip.
            return TaskEstimate.FromSeconds(12);
        }
    }
}
