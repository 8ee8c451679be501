/*
 * Loads each node's data port list into node.DataPorts by querying that node's own service. Run
 * and RunQuetly loop the same way, and on an NaException both leave the failing node with an empty
 * list. Run then rethrows, which ends the loop at that node. RunQuetly moves on to the next node
 * instead. Both return success once the loop finishes, and any other exception type propagates
 * from either method.
 */
using System.Linq;
using System.Reflection;

using DataONTAP.C;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.View;

using log4net;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
   [Task.Id(typeof (ClusterStoragePoolConfigurationPageView), typeof (ClusterQueryDataPortsTask))]
   class ClusterQueryDataPortsTask : Task, ITask<ClusterContext>
   {
      private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

      public string Description
      {
         get
         {
            return ResourceStrings.ClusterQueryDataPortsTask_Description();
         }
      }

      public TaskResult Run(ClusterContext context)
      {
         foreach (var node in context.Nodes)
         {
            try
            {
               // ToList stores a materialized list, so DataPorts keeps the ports as queried now;
               // the log line reads that stored list.
               node.DataPorts = node.Service.Net.GetDataPorts(node.Name, true).ToList();
               _log.InfoFormat(
                  "Data ports for {0}: {1}",
                  node,
                  string.Join(", ", node.DataPorts.Select(port => port.Name).ToArray()));
            }
            catch (GaldaLor.Ontapi.NaException)
            {
               // The list is cleared before rethrowing, so the failing node shows an empty list
               // instead of its previous ports, while nodes after it keep whatever they held
               // before.
               node.DataPorts = new System.Collections.Generic.List<C.Types.Net.NetPortInfo>();
               throw;
            }
         }

         return TaskResult.Success();
      }

      public TaskResult RunQuetly(ClusterContext system)
      {
         foreach (var node in system.Nodes)
         {
            try
            {
               node.DataPorts = node.Service.Net.GetDataPorts(node.Name, true).ToList();
               _log.InfoFormat(
                   "Data ports for {0}: {1}",
                   node,
                   string.Join(", ", node.DataPorts.Select(port => port.Name).ToArray()));
            }
            catch (GaldaLor.Ontapi.NaException)
            {
               // There is no rethrow here, e.g. with three nodes and the second failing, the first
               // and third still get their ports and the second gets an empty list.
               node.DataPorts = new System.Collections.Generic.List<C.Types.Net.NetPortInfo>();
            }
         }

         return TaskResult.Success();
      }

      #region Events

      public event StatusUpdateHandler StatusUpdated = (a, b) => { };

      #endregion

      public void Cancel()
      {
      }

      public TaskEstimate GetTaskEstimate(ClusterContext context)
      {
         return TaskEstimate.FromSeconds(1.0);
      }
   }
}
