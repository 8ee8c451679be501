using System.Linq;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// A task done node by node: Run on the system runs Run on each node in order and stops at the
    /// first node that fails. The estimate is the sum of the per-node estimates.
    /// </summary>
    public abstract class NodeTask<TSystem, TNode> : Task, ITask<TSystem>
        where TSystem : IStorageSystemContext
        where TNode : ControllerContextBase
    {
        public abstract string Description { get; }

        public abstract TaskResult Run(TNode node);

        public virtual TaskResult Run(TSystem context)
        {
            var result = TaskResult.Success();
            foreach (var node in ((IStorageSystemContext)context).Nodes.OfType<TNode>().ToList())
            {
                var nodeResult = Run(node);
                result.Errors.AddRange(nodeResult.Errors);
                result.Warnings.AddRange(nodeResult.Warnings);
                if (!nodeResult.Successful)
                {
                    break;
                }
            }
            return result;
        }

        public event StatusUpdateHandler StatusUpdated = (a, b) => { };

        public virtual void Cancel()
        {
        }

        public virtual TaskEstimate GetTaskEstimate(TSystem context)
        {
            var estimate = TaskEstimate.NotRequiredEstimate();
            foreach (var node in ((IStorageSystemContext)context).Nodes.OfType<TNode>())
            {
                estimate += GetTaskEstimatePerNode(node);
            }
            return estimate;
        }

        public virtual TaskEstimate GetTaskEstimatePerNode(TNode node)
        {
            return TaskEstimate.UnknownEstimate();
        }
    }
}
