using System.ComponentModel;
using System.Net;
using DataONTAP.SystemSetup.MVVM.Validation;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// One row per cluster node on the management network page, holding the name, address and
    /// identifying details of that node.
    /// </summary>
    public class NodeItem : ValidatingViewModelBase
    {
        private string _label;
        private string _nodeName;
        private string _model;
        private string _serialNumber;
        private IPAddress _ipAddress;
        private bool _isMultiNode;

        /// <summary>
        /// The index is one-based and appears in the label, e.g. 1 gives "Node 1".
        /// </summary>
        public NodeItem(int index)
            : base(index)
        {
            Label = string.Format("Node {0}", index);
        }

        /// <summary>
        /// The {0} in the display name is expected to take the node's index, keeping validation
        /// messages apart for each node.
        /// </summary>
        [DisplayName("Cluster node {0} name")]
        [Required]
        [UniqueCluster]
        [Keywords("cluster", "local", "localhost", "vserver")]
        [HostName(0, 47)]
        public string NodeName
        {
            get { return _nodeName; }
            set
            {
                ChangeProperty(ref _nodeName, value, () => NodeName);
            }
        }

        [DisplayName("Cluster node {0} IP address")]
        [Required]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [IsInUse]
        public IPAddress IpAddress
        {
            get { return _ipAddress; }
            set
            {
                ChangeProperty(ref _ipAddress, value, () => IpAddress);
            }
        }

        public string Model
        {
            get { return _model; }
            set { ChangeProperty(ref _model, value, () => Model); }
        }

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { ChangeProperty(ref _serialNumber, value, () => SerialNumber); }
        }

        /// <summary>
        /// The space around the row that sets the nodes of one HA pair apart from the next pair.
        /// </summary>
        public System.Windows.Thickness NodeMargin { get; set; }

        /// <summary>
        /// True when the cluster has more than one HA pair.
        /// </summary>
        public bool IsMultiNode
        {
            get { return _isMultiNode; }
            set { ChangeProperty(ref _isMultiNode, value, () => IsMultiNode); }
        }

        /// <summary>
        /// Tells the view and the validation rules again that the node name may have changed.
        /// </summary>
        public void UpdateNodeName()
        {
            RaisePropertyChanged(() => NodeName);
        }

        public string Label
        {
            get { return _label; }
            set { ChangeProperty(ref _label, value, () => Label); }
        }
    }
}
