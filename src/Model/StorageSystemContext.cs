using System.Collections.Generic;
using System.Linq;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Tasks;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// What the 7-mode system and the cluster share: the nodes in the order they are set up,
    /// the AutoSupport and EMS state and the validation findings.
    /// </summary>
    public abstract class StorageSystemContext<TNode> : IStorageSystemContext, ITaskState
        where TNode : ControllerContextBase
    {
        private readonly List<TNode> _nodes = new List<TNode>();

        public List<TNode> Nodes
        {
            get { return _nodes; }
        }

        IList<ControllerContextBase> IStorageSystemContext.Nodes
        {
            get { return _nodes.Cast<ControllerContextBase>().ToList(); }
        }

        public abstract IList<AvailabilityUnit> AvailabilityUnits { get; }

        /// <summary>
        /// The first node: the one the system is set up through.
        /// </summary>
        public TNode PrimaryNode
        {
            get { return _nodes.FirstOrDefault(); }
        }

        /// <summary>
        /// The second node, null for a single node.
        /// </summary>
        public TNode SecondaryNode
        {
            get { return _nodes.Skip(1).FirstOrDefault(); }
        }

        public void Add(ControllerContextBase node)
        {
            _nodes.Add((TNode)node);
        }

        public bool IsTwoNodeCluster
        {
            get { return _nodes.Count == 2; }
        }

        /// <summary>
        /// Two nodes that are each other's HA partner.
        /// </summary>
        public bool IsPairedCluster
        {
            get
            {
                return IsTwoNodeCluster
                       && PrimaryNode.Info.PartnerSystemId == SecondaryNode.SystemId
                       && SecondaryNode.Info.PartnerSystemId == PrimaryNode.SystemId;
            }
        }

        public bool HasNodes
        {
            get { return _nodes.Count > 0; }
        }

        public int NodesNumber
        {
            get { return _nodes.Count; }
        }

        public bool SupportSiteIsAccessible { get; set; }
        public bool AutoSupportIsEnabled { get; set; }
        public bool AutoSupportValidated { get; set; }
        public AutoSupportTestState AutoSupportTestState { get; set; }
        public string AutoSupportSubject { get; set; }
        public bool EmsIsEnabled { get; set; }
        public int LastExecutedTaskId { get; set; }

        /// <summary>
        /// The version of the first node, null while there is none.
        /// </summary>
        public GaldalorVersion OntapVersion
        {
            get { return HasNodes ? PrimaryNode.Info.Version : null; }
        }

        public bool IsEntryLevelModel
        {
            get { return HasNodes && ControllerInfo.IsEntryLevel(PrimaryNode.Info.Model); }
        }

        public bool IsSimbox
        {
            get { return HasNodes && ControllerInfo.IsSimulator(PrimaryNode.Info.Model); }
        }

        public ValidationTaskResult ValidationErrors { get; set; }

        /// <summary>
        /// Forgets the nodes and all that was learned or done on them.
        /// </summary>
        public virtual void Clear()
        {
            _nodes.Clear();
            SupportSiteIsAccessible = false;
            AutoSupportIsEnabled = false;
            AutoSupportValidated = false;
            AutoSupportTestState = AutoSupportTestState.None;
            AutoSupportSubject = null;
            EmsIsEnabled = false;
            LastExecutedTaskId = 0;
            ValidationErrors = null;
        }

        public string GetNodeNameBySystemId(string systemId)
        {
            var node = _nodes.FirstOrDefault(n => n.SystemId == systemId);
            return (node == null) ? null : node.Name;
        }

        public bool OwnsController(ControllerContextBase controller)
        {
            return _nodes.Any(node => ReferenceEquals(node, controller));
        }

        /// <summary>
        /// The findings for the system and for each of its nodes in one result.
        /// </summary>
        public ValidationTaskResult ConsolidateValidationResult()
        {
            var result = new ValidationTaskResult();
            result.Merge(ValidationErrors);
            foreach (var node in _nodes)
            {
                result.Merge(node.ValidationErrors);
            }
            return result;
        }
    }
}
