/*
 * View model for one cluster node's pair of iSCSI addresses. Each address has a NodeDataPorts
 * object that is rebuilt whenever the address is set. That object is built with -1 while its
 * address is null, and with 0 for the first or 1 for the second address once set. The setters and
 * Refresh both follow this rule. Both addresses carry validation attributes and are controlled by
 * EnableiSCSI; only Address1 is Required.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;
using System;
using System.Net;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class IscsiAddress : Validation.ValidatingViewModelBase
    {
        private IPAddress _address1;
        private IPAddress _address2;
        private string _label;
        private NodeDataPorts _nodeDataPorts1;
        private NodeDataPorts _nodeDataPorts2;

        /// <summary>
        /// index goes both to the base constructor and to Index; node must not be null because its
        /// Name is read for Label.
        /// </summary>
        public IscsiAddress(Validation.ValidatingViewModelBase parentViewModel, int index, Model.ClusterNodeContext node)
            : base(index)
        {
            ParentViewModel = parentViewModel;
            Index = index;
            // Node is set before the addresses because their setters build NodeDataPorts from it.
            Node = node;

            Address1 = null;
            Address2 = null;

            Label = string.Format("{0} addresses:", node.Name);
            // Both port objects are replaced with -1 instances after the setters have already
            // built their own.
            NodeDataPorts1 = new NodeDataPorts(node, -1);
            NodeDataPorts2 = new NodeDataPorts(node, -1);
        }

        /// <summary>
        /// Any name other than exactly "Address1" is assigned to Address2.
        /// </summary>
        public void AssignAddress(string name, IPAddress address)
        {
            if(name == "Address1")
                Address1 = address;
            else
                Address2 = address;
        }

        /// <summary>
        /// Rebuilds both port objects from the current addresses using the same -1/0/1 rule as the
        /// setters.
        /// </summary>
        public void Refresh()
        {
            NodeDataPorts1 = new NodeDataPorts(Node, Address1 == null ? -1 : 0);
            NodeDataPorts2 = new NodeDataPorts(Node, Address2 == null ? -1 : 1);
        }

        [System.ComponentModel.DisplayName("Node {0} ISCSI #1 address")]
        [Validation.IsInUse]
        [Validation.SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [Validation.ControlledBy("EnableiSCSI")]
        [Validation.Required]
        [Validation.UniqueIP]
        public IPAddress Address1
        {
            get
            {
                return _address1;
            }
            set
            {
                // The port object is rebuilt after ChangeProperty, so it reads the newly stored
                // Address1.
                ChangeProperty(ref _address1, value, () => Address1);

                NodeDataPorts1 = new NodeDataPorts(Node, Address1 == null ? -1 : 0);
            }
        }

        [Validation.IsInUse]
        [System.ComponentModel.DisplayName("Node {0} ISCSI #2 address")]
        [Validation.UniqueIP]
        [Validation.ControlledBy("EnableiSCSI")]
        [Validation.SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        public IPAddress Address2
        {
            get
            {
                return _address2;
            }
            set
            {
                ChangeProperty(ref _address2, value, () => Address2);

                // Uses 1 rather than 0 so the second address gets its own port index.
                NodeDataPorts2 = new NodeDataPorts(Node, Address2 == null ? -1 : 1);
            }
        }

        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                ChangeProperty(ref _label, value, () => Label);
            }
        }

        public NodeDataPorts NodeDataPorts1
        {
            get
            {
                return _nodeDataPorts1;
            }
            set
            {
                ChangeProperty(ref _nodeDataPorts1, value, () => NodeDataPorts1);
            }
        }

        public NodeDataPorts NodeDataPorts2
        {
            get
            {
                return _nodeDataPorts2;
            }
            set
            {
                ChangeProperty(ref _nodeDataPorts2, value, () => NodeDataPorts2);
            }
        }

        /// <summary>
        /// Auto-property: assigning Node raises no change notification and does not rebuild the
        /// port objects.
        /// </summary>
        public Model.ClusterNodeContext Node
        {
            get;
            set;
        }
    }
}
