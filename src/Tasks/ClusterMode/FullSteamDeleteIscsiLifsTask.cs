/*
 * Deletes the iSCSI data interfaces recorded on each configured subnet from the configured
 * vserver. Run does nothing when there is no vserver name. Otherwise CleanupLifsBeforeReconfig
 * walks each subnet's interface list and deletes each interface through its home node. DeleteLif
 * treats an interface that is already missing as deleted.
 */
namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    using System.Collections.Generic;
    using GaldaLor.Ontapi.ErrnoException;
    using DataONTAP.C.Types.Net;
    using DataONTAP.SystemSetup.MVVM.View;
    using DataONTAP.SystemSetup.Model;
    using log4net;

    [Task.Id(typeof(FullSteamProtocolsPageView), typeof(FullSteamDeleteIscsiLifsTask))]
    public class FullSteamDeleteIscsiLifsTask : Task, ITask<ClusterContext>
    {
        public static readonly StringResource TaskDescription = "Configuring iSCSI data interfaces";
        private readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Starts as an empty delegate, so the field is non-null even with no subscribers.
        /// </summary>
        private StatusUpdateHandler StatusUpdatedHandler = (param0, param1)=> { /* ignored */ };

        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            var vserverName = context.Config.VserverName;
            if (vserverName == null)
            {
                return TaskResult.Success();
            }

            foreach(var subnet in context.Config.Subnets)
            {
                CleanupLifsBeforeReconfig(context, subnet, vserverName);
            }
            return TaskResult.Success();
        }

        void CleanupLifsBeforeReconfig(ClusterContext system, Subnet subnet, string vserver)
        {
            if (subnet.IscsiInterfacesInfo == null)
                return;

            // Removals are collected here and applied after the loop instead of while the same
            // list is being enumerated.
            var asToRemove = new List<NetInterfaceInfo>();

            try
            {
                foreach (var netIface in subnet.IscsiInterfacesInfo)
                {
                    // Each delete is sent through the service of the interface's home node.
                    var node = system.GetNodeByName(netIface.HomeNode);

                    DeleteLif(vserver, netIface.InterfaceName, node);

                    asToRemove.Add(netIface);
                }
            }
            finally
            {
                // This runs even when a delete throws. Interfaces already handled are dropped from
                // the subnet's list, while the failing one and any after it stay recorded, and the
                // exception propagates.
                asToRemove.ForEach(info => subnet.IscsiInterfacesInfo.Remove(info));
            }
        }

        private void DeleteLif(string vserver, string lif, ClusterNodeContext node)
        {
            _log.InfoFormat("Removing iscsi LIF {0} before reconfiguration", lif);
            try
            {
                node.Service.Net.DeleteLif(vserver, lif);
            }
            catch (EOBJECTNOTFOUND)
            {
                _log.DebugFormat("LIF {0} may have already been deleted", lif);
            }
        }

        #region ITask<ClusterContext> Members

        public  event StatusUpdateHandler StatusUpdated
        {
            add { StatusUpdatedHandler += value; }
            remove { StatusUpdatedHandler -= value; }
        }

        public void Cancel()
        { }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(2);
        }
        #endregion
    }
}
