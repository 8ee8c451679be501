/*
 * Puts the nodes of a two-node cluster that is not yet created into a fixed order, by chassis
 * location and then by system ID. Run asks GetTaskEstimate whether the task applies, then fills
 * each node's chassis location from its node info and sorts with NodeComparer. Only if the order
 * changed does it replace context.Nodes and repoint context.Service and context.Address at the new
 * first node. Code that later reads FirstNode therefore sees the sorted order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;

using log4net;

using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof (ControllerDiscoveryWizardPage), typeof (ClusterSortControllersTask))]
   class ClusterSortControllersTask : Task, ITask<ClusterContext>
   {
      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public string Description
      {
         get
         {
            return ResourceStrings.ClusterSortControllersTask_Description();
         }
      }

      public TaskResult Run(ClusterContext context)
      {
         // The estimate serves as the applicability test, so the condition lives only in
         // GetTaskEstimate.
         if (!GetTaskEstimate(context).Required)
         {
            return TaskResult.Success();
         }

         GetChassisLocations(context);

         // OrderBy is a stable sort, so nodes that tie on both keys keep their original relative
         // order.
         var sortedNodes = context.Nodes.OrderBy(node => node, new NodeComparer()).ToList();
         // Compares positions by SystemId, e.g. an original order [B, A] sorted to [A, B] differs
         // at index 0 and triggers the reorder, while an unchanged order leaves the context
         // untouched.
         if (context.Nodes.Where((t, i) => !string.Equals(sortedNodes[i].SystemId, t.SystemId)).Any())
         {
            context.Nodes.Clear();
            context.Nodes.AddRange(sortedNodes);
            // Service and Address are moved to the new first node, so that cluster-wide calls go
            // to the node now in first position.
            context.Service = context.FirstNode.Service;
            context.Address = context.FirstNode.Info.Address;

            _log.InfoFormat("Changing order of nodes accordingly to chassis locations:");
            sortedNodes.ForEach(node => _log.InfoFormat(
               "Node: {0} chassis loc: {1} system id: {2}",
               node,
               node.Info.ChassisLocation ?? "null",
               node.Info.SystemID ?? "null"));
         }

         return TaskResult.Success();
      }

      /// <summary>
      /// Takes only the first node info returned by each node's service, so a node that returns
      /// none keeps its previous chassis location. An NaException ends the loop, nodes after the
      /// failing one are not updated, and the sort uses whatever locations they already had.
      /// </summary>
      private void GetChassisLocations(ClusterContext context)
      {
         try
         {
            foreach (var node in context.Nodes)
            {
               var info = node.Service.System.GetNodeInfos().FirstOrDefault();
               if (info != null)
               {
                  node.Info.ChassisLocation = info.ControllerAddress;
               }
            }
         }
         catch (NaException ex)
         {
            _log.Warn("Error determining controller chassis location", ex);
         }
      }

      #region Events

      public event StatusUpdateHandler StatusUpdated = (a, b) => { };

      #endregion

      public void Cancel()
      {
      }

      public TaskEstimate GetTaskEstimate(ClusterContext context)
      {
         // Only a two-node cluster that is not yet created needs sorting; every other case returns
         // NotRequiredEstimate, which makes Run return immediately.
         return context.IsTwoNodeCluster && !context.IsClusterCreated ?
            TaskEstimate.FromSeconds(2.0) :
            TaskEstimate.NotRequiredEstimate();
      }

      #region Nested type: NodeComparer

      public class NodeComparer : IComparer<ClusterNodeContext>
      {
         /// <summary>
         /// Ordinal comparison of chassis locations, with system ID deciding ties, e.g. two equal
         /// locations return the SystemID comparison. string.Compare orders null before any string,
         /// so a node without a location sorts first.
         /// </summary>
         public int Compare(ClusterNodeContext node1, ClusterNodeContext node2)
         {
            var chassisLocComp = string.Compare(
               node1.Info.ChassisLocation,
               node2.Info.ChassisLocation,
               StringComparison.Ordinal);
            var systemIdComp = string.Compare(node1.Info.SystemID, node2.Info.SystemID, StringComparison.Ordinal);

            if (chassisLocComp == 0)
            {
               return systemIdComp;
            }
            return chassisLocComp;
         }
      }

      #endregion
   }
}
