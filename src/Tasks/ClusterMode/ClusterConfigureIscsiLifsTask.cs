/*
 * Creates iSCSI LIFs for a vserver on each cluster node. Run first deletes the LIFs recorded in
 * each node's IscsiLifs from an earlier run, so reruns start clean. When iSCSI is enabled, each
 * node's configured addresses are paired in order with its data ports, one LIF per address. The
 * names of the LIFs created are recorded back on the node.
 */
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;

using DataONTAP.C.Types.Net;
using GaldaLor.Ontapi.ErrnoException;
using DataONTAP.SystemSetup.Service.ClusterMode;
using GaldaLor.Ontapi;
using System;
using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    /// <summary>
    /// Creates iSCSI LIFs on each node in the cluster.
    /// </summary>
    [Task.Id(typeof(ClusterProtocolsConfigurationPageView), typeof(ClusterConfigureIscsiLifsTask))]
    public class ClusterConfigureIscsiLifsTask : Task, ITask<ClusterContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Description
        {
            get { return ResourceStrings.ClusterConfigureIscsiLifsTask_Description(); }
        }

        public TaskResult Run(ClusterContext context)
        {
            string vserver = context.Config.VserverName;
            // Without a vserver name, the task succeeds without touching existing LIFs.
            if (vserver == null) return TaskResult.Success();


            // Runs before the EnableIscsi check, so earlier LIFs are removed even when iSCSI is
            // now deselected.
            CleanupLifsBeforeReconfig(context, vserver);

            if (!context.Config.EnableIscsi)
            {
                _log.InfoFormat("iSCSI is not selected, skipping iSCSI configuration");
                return TaskResult.Success();
            }

            foreach (ClusterNodeContext node in context.Nodes)
            {
                IList<NetPortInfo> ports = GetPorts(node);
                // Each address needs its own data port. When this fails, nodes handled earlier in
                // the loop already have their new LIFs.
                if (ports.Count < node.Config.IscsiAddresses.Count)
                    return TaskResult.Fail(ResourceStrings.ClusterConfigureIscsiLifsTask_InsufficientPortsErrorMessage(
                        node.Name, node.Config.IscsiAddresses.Count, ports.Count));

                CreateLifsForNode(node, ports, vserver, context.Config.VserverNetworkMask);
            }


            return TaskResult.Success();
        }

        private IList<NetPortInfo> GetPorts(ClusterNodeContext node)
        {
            return node.DataPorts;
        }

        private void CreateLifsForNode(ClusterNodeContext node, IList<NetPortInfo> ports, string vserver, IPAddress netmask)
        {
            // The list is replaced first and then filled after each successful create. If a create
            // throws, the node still records the LIFs made so far for the next cleanup.
            node.IscsiLifs = new List<string>();
            for (int i = 0; i < node.Config.IscsiAddresses.Count; i++)
            {
                // Address i goes on port i, and ports beyond the address count stay unused.
                string port = ports[i].Name;
                IPAddress address = node.Config.IscsiAddresses[i];
                string lif = getInterfaceName(vserver, node.Name, i + 1);
                _log.InfoFormat("Creating iSCSI LIF {0} with address {1} on port {2} node {3}", lif, address, port, node.Name);
                node.Service.Net.CreateIscsiLif(vserver, node.Name, port, lif, address, netmask);

                node.IscsiLifs.Add(lif);
            }
        }

        private void CleanupLifsBeforeReconfig(ClusterContext system, string vserver)
        {
            foreach (ClusterNodeContext node in system.Nodes)
            {
                // Works on a copy because the loop enumerates node.IscsiLifs. The finally stores
                // whatever was not deleted, so after a thrown delete the next run retries only
                // those LIFs.
                List<string> remainingLifs = new List<string>(node.IscsiLifs);
                try
                {
                    foreach (string lif in node.IscsiLifs)
                    {
                        DeleteLif(vserver, lif, node);
                        remainingLifs.Remove(lif);
                    }
                }
                finally
                {
                    node.IscsiLifs = remainingLifs;
                }
            }
        }

        private void DeleteLif(string vserver, string lif, ClusterNodeContext node)
        {
            _log.InfoFormat("Removing iscsi LIF {0} before reconfiguration", lif);
            try
            {
                // A LIF not found counts as already deleted; other errors propagate to
                // CleanupLifsBeforeReconfig.
                node.Service.Net.DeleteLif(vserver, lif);
            }
            catch (EOBJECTNOTFOUND)
            {
                _log.DebugFormat("LIF {0} may have already been deleted", lif);
            }
        }

        private string getInterfaceName(string vserver, string node, int index)
        {
            // Example: vserver vs1, node n1 and index 1 give vs1_n1_iscsi_lif_1.
            return string.Format("{0}_{1}_iscsi_lif_{2}", vserver, node, index);
        }

        #region Task<ClusterContext> Members

        public event StatusUpdateHandler StatusUpdated = delegate { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(2);
        }
        #endregion
    }
}
