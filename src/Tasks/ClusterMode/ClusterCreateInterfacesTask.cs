/*
 * Makes sure each cluster port of each node carries a cluster-role interface homed on it. The
 * ports come from ClusterPorts, which ClusterCreatePortsTask fills. Run creates the missing
 * interfaces on all nodes and merges the per-node results, while CreateClusterInterfaces with
 * validateOnly only reports the gaps. A creation failure on one port is recorded and the loop
 * moves on to the next port.
 */
using System.Linq;
using System.Reflection;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Before the cluster exists: makes sure each cluster port of each node holds a cluster
    /// interface, creating the missing ones (clus1, clus2, ...).
    /// </summary>
    [Task.Id(typeof(ClusterNetworkConfigurationPageView), typeof(ClusterCreateInterfacesTask))]
    public class ClusterCreateInterfacesTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterConfigureInterfacesTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            if (!GetTaskEstimate(context).Required)
            {
                return TaskResult.Success();
            }

            var result = ValidationTaskResult.Success();
            foreach (var node in context.Nodes)
            {
                result.Merge(CreateClusterInterfaces(node, false));
            }
            return result;
        }

        /// <summary>
        /// With validateOnly, a cluster port without an interface is reported as InterfaceMissing
        /// and nothing is created.
        /// </summary>
        public ValidationTaskResult CreateClusterInterfaces(ClusterNodeContext node, bool validateOnly)
        {
            var result = ValidationTaskResult.Success();
            // Null means ClusterCreatePortsTask has not yet filled the ports for this node.
            // Nothing is checked and success is returned, unlike an empty list, which simply has
            // no ports to check.
            if (node.ClusterPorts == null)
            {
                return result;
            }

            // Takes every cluster-role interface the node's service returns. Below, a port is
            // matched only by comparing HomePort to the port name.
            var interfaces = node.Service.Net.GetInterfaces().Where(iface => iface.Role == ClusterCreatePortsTask.ClusterRole).ToList();
            // Numbering continues after the count of existing cluster interfaces. With two present
            // and one port lacking an interface, the new interface is clus3.
            var index = interfaces.Count;
            foreach (var port in node.ClusterPorts)
            {
                if (interfaces.Any(iface => iface.HomePort == port.Port))
                {
                    continue;
                }

                if (validateOnly)
                {
                    var text = ResourceStrings.ClusterConfigureInterfacesTask_CannotProvideClusterInterface(node.Name + ":" + port.Port);
                    result.Merge(ValidationTaskResult.Fail(new ValidationError(ValidationError.ErrorCategory.InterfaceMissing, node)
                    {
                        Alert = "Missing cluster interface",
                        Issue = text,
                        CorrectiveAction = ResourceStrings.ClusterConfigureInterfacesTask_PortsConfiguredIncorrectly()
                    }));
                    continue;
                }

                // Incremented only when a creation is attempted, so validate-only ports use no
                // number, while a failed creation still uses one.
                index++;
                var name = "clus" + index;
                _log.InfoFormat("Creating cluster interface {0} on port {1}:{2}", name, node.Name, port.Port);
                try
                {
                    node.Service.Net.CreateClusterLif(node.Info.ClusterPortVserver, node.Name, name, port.Port);
                }
                catch (GaldaLor.Ontapi.NaException e)
                {
                    // Only this exception type is caught. Its message becomes an error in the
                    // result and the next port is tried; any other exception ends the call.
                    _log.Error("Unable to create cluster interface", e);
                    result.AddError(ResourceStrings.ClusterConfigureInterfacesTask_CannotProvideClusterInterface(e.Message));
                }
            }
            return result;
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            // One second per node, and skipped once the cluster exists.
            return context.IsClusterCreated ? TaskEstimate.NotRequiredEstimate() : TaskEstimate.FromSeconds(context.Nodes.Count);
        }
    }
}
