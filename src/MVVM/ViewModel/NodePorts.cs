/*
 * Builds the list of selectable network ports for one cluster node, leaving out ports whose role
 * is "cluster", and sets which of them are visible, checked and enabled for the chosen mix of
 * management and data use. The constructors create one Pair per port and sort the list by name.
 * UpdatePorts then applies the role rules to each Pair through UpdatePair. PortsText summarises
 * the visible checked ports and is re-raised by UpdateText after each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataONTAP.Api.Cluster;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class NodePorts : ValidatingViewModelBase, ICloneable
    {
        public NodePorts(ClusterNodeContext node)
            : base(0)
        {
            Node = node;
        }

        public NodePorts(ClusterNodeContext node, IEnumerable<NetPortInfo> ports, bool isManagement)
            : base(0)
        {
            Node = node;
            Ports = new List<Pair>();
            // Ports already in the given list start checked and locked; a locked Pair always
            // reports Enabled as false. For management use, connected ports are still created
            // disabled.
            Ports = Node.AllPorts.Where(port => port.Role != "cluster")
                .Select(port =>
                        {
                            bool c = ports.Any(info => info.Port == port.Port);
                            bool e = port.IsConnected();

                            if (isManagement)
                                e = false;

                            return new Pair(port.Port, port.Role, c, true, e, true, c);
                        })
                .ToList();
            SortPorts(Ports);
            UpdateText();
        }

        public NodePorts(ClusterNodeContext node, bool isManagement, bool isAlsoData, string defaultServiceProcessorPort)
            : base(0)
        {
            Node = node;
            Ports = new List<Pair>();
            Ports = Node.AllPorts.Where(port => port.Role != "cluster")
                .Select(info => new Pair(info.Port, info.Role, false, true, info.IsConnected(), true, false))
                .ToList();
            SortPorts(Ports);
            // Applies the rules once, as a first configuration: no reconfiguring, no chosen
            // management port and the service processor off.
            UpdatePorts(isManagement, isAlsoData, false, null, false, defaultServiceProcessorPort);
        }

        public ClusterNodeContext Node { get; set; }

        public List<Pair> Ports { get; set; }

        public static void SortPorts(List<Pair> ports)
        {
            // Ordinal comparison of names, so "e10a" sorts before "e2a" because '1' is less than
            // '2'.
            ports.Sort((p1, p2) => string.CompareOrdinal(p1.Name, p2.Name));
        }

        public void UpdatePorts(bool isManagement, bool isAlsoData, bool isReConfigure, string selectedManagementPort, bool serviceProcessorEnabled, string defaultServiceProcessorPort)
        {
            if (isManagement)
                Network.Set(Ports, true, true);
                
            Ports.ForEach(pair => UpdatePair(pair, isAlsoData, isManagement, isReConfigure, selectedManagementPort, serviceProcessorEnabled, defaultServiceProcessorPort));
            UpdateText();
        }

        private void UpdatePair(Pair p, bool isAlsoData, bool isManagement, bool isReconfigure, string selectedManagementPort, bool serviceProcessorEnable, string defaultServiceProcessorPort)
        {
            // Ports that do not exist, or rows used for neither data nor management, are hidden.
            p.Visible = p.Exist && (isAlsoData || isManagement);

            // Data port only
            if (isAlsoData && !isManagement)
            {
                if (p.Name == selectedManagementPort) //same as management
                {
                    // Only Enabled is changed here: the port is kept out of data use but keeps its
                    // checked state.
                    p.Enabled = false;
                }
                else if (p.Name.Equals(defaultServiceProcessorPort))
                {
                    p.Checked = false;
                    p.Enabled = false;
                }

                // Runs after the name checks, so a node_mgmt port always ends up unchecked and
                // disabled for data-only use.
                if (p.Role == "node_mgmt")
                {
                    p.Checked = false;
                    p.Enabled = false;
                }
            }

            // Neither data nor management
            if (!isAlsoData && !isManagement)
            {
                // Enabled is left unchanged; only the selection is cleared.
                p.Checked = false;
            }

            // Data port and management
            if (isAlsoData && isManagement)
            {
                if (serviceProcessorEnable && defaultServiceProcessorPort.Equals(p.Name))
                {
                    p.Enabled = false;
                    p.Checked = true;
                }
                else
                {
                    if (isReconfigure)
                    {
                        // While reconfiguring, ports that are already checked are locked in place
                        // and only unchecked ones can be added.
                        p.Enabled = !p.Checked;
                    }
                    else
                    {
                        p.Enabled = true;
                    }
                }
                // Overrides the branch above: node_mgmt ports are always forced on for combined
                // use.
                if (p.Role == "node_mgmt")
                {
                    p.Checked = true;
                    p.Enabled = false;
                }
            }
            else if (isManagement)
            {
                // Management port only
                if (serviceProcessorEnable && defaultServiceProcessorPort.Equals(p.Name))
                {
                    p.Enabled = false;
                    p.Checked = true;
                    return;
                }

                if (p.Role == "node_mgmt")
                {
                    p.Checked = true;
                    p.Enabled = false;
                    return;
                }

                // For example, in a reconfigure run an ordinary data port ends up disabled; on
                // first setup it is enabled.
                p.Enabled = !isReconfigure;
            }
        }

        public List<Pair> SelectedPorts
        {
            // Includes checked ports even if hidden or missing, unlike PortsText.
            get { return Ports.Where(pair => pair.Checked).ToList(); }
        }

        public string PortsText
        {
            // For example, checked and visible e0c and e0d give "e0c, e0d".
            get { return string.Join(", ", Ports.Where(pair => pair.Checked && pair.Visible && pair.Exist).Select(pair => pair.Name).ToArray()); }
        }

        public void UpdateText()
        {
            RaisePropertyChanged("PortsText");
        }

        #region ICloneable Members
        public object Clone()
        {
            // The clone shares the same Node and takes its Ports list from Ports.Clone().
            return new NodePorts(Node) { Ports = Ports.Clone().ToList() };
        }
        #endregion
    }
}
