/*
 * Drives the wizard page for the cluster's management network: cluster name and address, mask,
 * gateway, DNS servers, admin password, base license, and a name and address for each node.
 * PopulateView loads these values from SystemSetupWizardModel.ClusterNodes into the properties and
 * into one NodeItem per node. The ClusterName and IpAddress setters then fill in node names and
 * addresses from the cluster values. OnWizardNext validates the input, writes it back with
 * SaveConfigurationData and runs the management network workflow. It then swaps the nodes' current
 * addresses, registered as "autoN" entries, for the newly entered ones in the wizard view model's
 * address list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using log4net;
using System.ComponentModel;
using System.Collections.ObjectModel;
using DataONTAP.SystemSetup.MVVM.Framework;
using System.Windows.Input;
using System.Reflection;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class ClusterNetworkConfigurationPageViewModel : SystemSetupPageViewModel
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ICommand _navigateCommand;
        private bool _allowLicense;
        private string _clusterName;
        private IPAddress _ipAddress;
        private IPAddress _networkMask;
        private IPAddress _gateway;
        private string _domainName;
        private IPAddress _firstNameServer;
        private string _textFirstNameServer;
        private IPAddress _secondNameServer;
        private string _textSecondNameServer;
        private string _password;
        private string _againPassword;
        private string _textLicense;

        /// <summary>
        /// Supplies the step pipeline that OnWizardNext runs against the cluster nodes.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();
        /// <summary>
        /// Holds one row per cluster node, in the same order as ClusterNodes.Nodes.
        /// SaveConfigurationData and ValidateTempAddresses match rows to nodes by position.
        /// </summary>
        private ObservableCollection<NodeItem> _nodeItems = new ObservableCollection<NodeItem>();
        public ClusterNetworkConfigurationPageViewModel()
        {
        }

        public ClusterNetworkConfigurationPageViewModel(ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel)
            : base(wizardModel, wizardViewModel)
        {
        }

        public ICommand NavigateCommand
        {
            // Created on first access and reused after that, so bindings always get the same
            // command instance.
            get { return _navigateCommand ?? (_navigateCommand = new RelayCommand(DoNavigate)); }
        }

        private void DoNavigate()
        {
            // Passes OemInfo.KeyAccessUrl to Util.Instance.StartProcess.
            Util.Instance.StartProcess(OemInfo.KeyAccessUrl);
        }

        public override string Name
        {
            get { return "ClusterNetworkConfigurationPage"; }
        }

        public override string Description
        {
            get { return "Management Network"; }
        }

        public bool AllowLicense
        {
            get { return _allowLicense; }
            set { ChangeProperty(ref _allowLicense, value); }
        }

        public ObservableCollection<NodeItem> NodeItems
        {
            get { return _nodeItems; }
            set { ChangeProperty(ref _nodeItems, value, () => NodeItems); }
        }

        [Keywords("cluster", "local", "localhost", "vserver")]
        [DisplayName("Cluster name")]
        [Required]
        [HostName(0, 44)]
        [UniqueCluster]
        public string ClusterName
        {
            get { return _clusterName; }
            set
            {
                // The old name is kept so that node names generated from it can be told apart from
                // names the user typed.
                var oldValue = _clusterName;
                if (ChangeProperty(ref _clusterName, value))
                {
                    // Moving from one empty value to another (for example null to "") blanks every
                    // node name, including custom ones.
                    if (string.IsNullOrEmpty(oldValue) && string.IsNullOrEmpty(value))
                    {
                        NodeItems.ToList().ForEach(item => { item.NodeName = string.Empty; });
                        return;
                    }
                    // Builds the names the old cluster name would have generated. With oldValue
                    // "c1" and two nodes this gives "c1-01" and "c1-02"; D2 pads to two digits, so
                    // node 12 gives "-12" and node 100 gives "-100".
                    var oldValues = Enumerable.Range(1, NodeItems.Count).Select(num => string.Format("{0}-{1:D2}", oldValue, num)).ToList();
                    if (IsValid("ClusterName"))
                    {
                        Enumerable.Range(0, NodeItems.Count).ToList().ForEach(
                            num =>
                            {
                                var item = NodeItems[num];
                                // Renames only rows that are empty or still carry the old
                                // generated name. With the value changing from "c1" to "c2",
                                // "c1-02" becomes "c2-02", while a typed name such as "edge"
                                // stays.
                                if (string.IsNullOrEmpty(item.NodeName) || string.Equals(oldValues[num], item.NodeName))
                                {
                                    NodeItems[num].NodeName = string.Format("{0}-{1:D2}", value, num + 1);
                                }
                            });
                    }
                    else
                    {
                        // An invalid but non-empty name leaves the node names untouched. Clearing
                        // the name blanks only the generated names.
                        if (string.IsNullOrEmpty(value))
                        {
                            Enumerable.Range(0, NodeItems.Count).ToList().ForEach(
                                num =>
                                {
                                    var item = NodeItems[num];
                                    if (string.Equals(oldValues[num], item.NodeName))
                                    {
                                        NodeItems[num].NodeName = string.Empty;
                                    }
                                });
                        }
                    }
                }
            }
        }

        [DisplayName("Cluster IP address")]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [Required]
        [IsInUse]
        public IPAddress IpAddress
        {
            get { return _ipAddress; }
            set
            {
                // The follow-up work below runs only when the stored value really changed and the
                // new address is not empty.
                if (ChangeProperty(ref _ipAddress, value) && !IPAddressUtils.IsNullOrEmpty(IpAddress))
                {
                    // Node addresses are filled in only when every row is still empty, so no
                    // address the user typed is overwritten. The fill is chained: node 1 gets
                    // GetNextIPAddress of the cluster address, and node 2 gets GetNextIPAddress of
                    // node 1's address.
                    if (NodeItems.All(item => IPAddressUtils.IsNullOrEmpty(item.IpAddress)))
                    {
                        var current = IpAddress;
                        NodeItems.ToList().ForEach(item => { item.IpAddress = current = IPAddressUtils.GetNextIPAddress(current); });
                    }
                    // Proposes a gateway only when none is set and a mask is known. The proposal
                    // is GetNextIPAddress applied to the network address of IpAddress under
                    // NetworkMask.
                    if (IPAddressUtils.IsNullOrEmpty(Gateway) && ! IPAddressUtils.IsNullOrEmpty(NetworkMask))
                    {
                        Gateway = IPAddressUtils.GetNextIPAddress(IPAddressUtils.GetNetworkAddress(IpAddress, NetworkMask));
                    }
                }
            }
        }

        [DisplayName("Network mask IP address")]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [Required]
        [NetworkMask]
        public IPAddress NetworkMask
        {
            get { return _networkMask; }
            set
            {
                ChangeProperty(ref _networkMask, value);
            }
        }

        [DisplayName("Cluster Gateway IP address")]
        [SameSubnet("Not all IP addresses are on the same subnet as {0} ({1})")]
        [Relaxed("1")]
        [UniqueIP]
        [Required]
        [Relaxed("2")]
        public IPAddress Gateway
        {
            get { return _gateway; }
            set
            {
                ChangeProperty(ref _gateway, value);
            }
        }

        [DisplayName("Domain name")]
        [Domain(0, 60)]
        [Required]
        public string DomainName
        {
            get { return _domainName; }
            set { ChangeProperty(ref _domainName, value); }
        }

        [DisplayName("Preferred DNS server")]
        [RequiredIfNot("TextFirstNameServer")]
        [Relaxed("1")]
        [UniqueIP]
        [OneIsRequired("OneIsRequired")]
        public IPAddress FirstNameServer
        {
            get { return _firstNameServer; }
            set { ChangeProperty(ref _firstNameServer, value); }
        }

        /// <summary>
        /// Companion text for the preferred DNS server. FirstNameServer's RequiredIfNot rule names
        /// this property.
        /// </summary>
        public string TextFirstNameServer
        {
            get { return _textFirstNameServer; }
            set { ChangeProperty(ref _textFirstNameServer, value); }
        }


        [DisplayName("Alternate DNS server")]
        [RequiredIfNot("TextSecondNameServer")]
        [Relaxed("2")]
        [UniqueIP]
        [OneIsRequired("OneIsRequired")]
        public IPAddress SecondNameServer
        {
            get { return _secondNameServer; }
            set { ChangeProperty(ref _secondNameServer, value); }
        }

        public string TextSecondNameServer
        {
            get { return _textSecondNameServer; }
            set { ChangeProperty(ref _textSecondNameServer, value); }
        }

        [DisplayName("Password")]
        [PasswordsMatch]
        [Password]
        [Required]
        public string Password
        {
            get { return _password; }
            set { ChangeProperty(ref _password, value); }
        }

        [DisplayName("Password")]
        [Password]
        [PasswordsMatch]
        [Required]
        public string AgainPassword
        {
            get { return _againPassword; }
            set { ChangeProperty(ref _againPassword, value); }
        }

        [DisplayName("Base license key")]
        [Limited(28, 28, @"^[A-Z]+$", "{0} must contain only capital letters (A-Z)")]
        [Required]
        public string TextLicense
        {
            get { return _textLicense; }
            set
            {
                // Surrounding whitespace, for example from a pasted key, is trimmed before
                // storing. The length and capital-letter rule therefore judge only the key itself.
                value = value == null ? null : value.Trim();
                ChangeProperty(ref _textLicense, value);
            }
        }

        public override void OnWizardNext(WizardPageEventArgs e)
        {
            // The base handler runs first. The page's own checks can still cancel afterwards.
            base.OnWizardNext(e);

            if (!ValidateAllInput())
            {
                e.Cancel = true;
                return;
            }

            // The model must hold the entered values before the pipeline is created and run
            // against ClusterNodes.
            SaveConfigurationData();
            var pipeline = _clusterSetupWorkflow.CreateManagementNetworkFlow();
            if (!Run(pipeline, SystemSetupWizardModel.ClusterNodes, ResourceStrings.ClusterNetworkConfiguration()))
            {
                e.Cancel = true;
                // On failure the page stays open and PopulateView is called again. It returns
                // early if the page was activated and the node list still matches.
                PopulateView();
                return;
            }

            // Registers the committed addresses under their property names and display names with
            // the wizard view model. The DNS servers are registered only when entered.
            SystemSetupWizardViewModel.AddIPAddress("IpAddress", IpAddress, GetDisplayName("IpAddress"));
            SystemSetupWizardViewModel.AddIPAddress("Gateway", Gateway, GetDisplayName("Gateway"));
            if (!IPAddressUtils.IsNullOrEmpty(FirstNameServer))
            {
                SystemSetupWizardViewModel.AddIPAddress("FirstNameServer", FirstNameServer, GetDisplayName("FirstNameServer"));
            }
            if (!IPAddressUtils.IsNullOrEmpty(SecondNameServer))
            {
                SystemSetupWizardViewModel.AddIPAddress("SecondNameServer", SecondNameServer, GetDisplayName("SecondNameServer"));
            }
            Enumerable.Range(0, NodeItems.Count).ToList().ForEach(
                num =>
                {
                    var item = NodeItems[num];
                    // Each row's address is registered under the row's unique property name, so
                    // rows do not overwrite each other's entry.
                    var property = item.FindProperty("IpAddress");
                    SystemSetupWizardViewModel.AddIPAddress(property.GetUniqueName(), item.IpAddress, property.DisplayName);
                });
            // Removes the "auto1".."autoN" entries that PopulateView added for the nodes' current
            // addresses. The numbering matches because both loops count Nodes from 1.
            for (var num = 1; num <= SystemSetupWizardModel.ClusterNodes.Nodes.Count; num++)
            {
                var name = string.Format("auto{0}", num);
                SystemSetupWizardViewModel.RemoveIPAddress(name);
            }
        }

        public override void SaveConfigurationData()
        {
            var context = SystemSetupWizardModel.ClusterNodes;
            var config = SystemSetupWizardModel.ClusterNodes.Config;
            if (!IPAddressUtils.IsNullOrEmpty(IpAddress))
            {
                // Stores a separate IPAddress built from the bytes, so the config does not hold
                // the same object as this view model.
                config.ClusterMgmtAddress = new IPAddress(IpAddress.GetAddressBytes());
            }
            config.ClusterName = ClusterName;
            config.DnsDomainName = DomainName;
            config.NewPassword = Password;
            config.MgmtSubnetMask = NetworkMask;
            config.MgmtDefaultGateway = Gateway;
            // Rebuilt from scratch with the preferred server first. PopulateView reads index 0
            // back as FirstNameServer and index 1 as SecondNameServer.
            config.DnsServers.Clear();
            if (!IPAddressUtils.IsNullOrEmpty(FirstNameServer))
            {
                config.DnsServers.Add(FirstNameServer);
            }
            if (!IPAddressUtils.IsNullOrEmpty(SecondNameServer))
            {
                config.DnsServers.Add(SecondNameServer);
            }
            // Writes each row into the node at the same index, relying on PopulateView having
            // built NodeItems in Nodes order.
            Enumerable.Range(0, NodeItems.Count).ToList().ForEach(
                num =>
                {
                    var nodeConfig = context.Nodes[num].Config;
                    var item = NodeItems[num];
                    nodeConfig.NodeName = item.NodeName;
                    nodeConfig.NodeMgmtAddress = item.IpAddress;
                });
            config.ClusterBaseLicense = TextLicense;
        }

        public override void PopulateView()
        {
            var clusterContext = SystemSetupWizardModel.ClusterNodes;
            // The base license can be edited only while the cluster has not been created.
            AllowLicense = !clusterContext.IsClusterCreated;
            // If the page was activated before and the same nodes are loaded (same count, same
            // first serial number), the user's edits are kept and nothing is reloaded.
            if (WasActivated && NodeItems.Count == clusterContext.Nodes.Count &&
                NodeItems[0].SerialNumber == clusterContext.Nodes[0].Info.SerialNumber)
            {
                return;
            }
            WasActivated = false;
            // Starts the address and display-name registries afresh before registering each node's
            // current address as "autoN", labelled "the storage system".
            SystemSetupWizardViewModel.UsedAddressesByProperty.Clear();
            SystemSetupWizardViewModel.DisplayNames.Clear();
            var num = 1;
            foreach (var node in clusterContext.Nodes)
            {
                var name = string.Format("auto{0}", num);
                SystemSetupWizardViewModel.AddIPAddress(name, node.Info.Address, "the storage system");
                num++;
            }
            // The saved password goes into both fields so that the PasswordsMatch rule holds on
            // load.
            Password = clusterContext.Config.NewPassword;
            AgainPassword = clusterContext.Config.NewPassword;
            NodeItems.Clear();
            Enumerable.Range(0, clusterContext.Nodes.Count).ToList().ForEach(index =>
            {
                var node = clusterContext.Nodes[index];
                // A null node name becomes empty. Each row gets this view model as its parent and
                // a 1-based index for its label.
                NodeItems.Add(new NodeItem(index + 1) { ParentViewModel = this, NodeName = node.Config.NodeName ?? string.Empty, SerialNumber = node.Info.SerialNumber, Model = node.Info.Model,IpAddress = node.Config.NodeMgmtAddress});
            });
            var addrs = clusterContext.Config.DnsServers ?? new List<IPAddress>();
            FirstNameServer = addrs.Count > 0 ? addrs[0] : null;
            SecondNameServer = addrs.Count > 1 ? addrs[1] : null;
            TextLicense = clusterContext.Config.ClusterBaseLicense;
            // A missing mask defaults to 255.255.255.0. The mask and gateway are set before
            // IpAddress so that its setter sees them when deciding whether to propose a gateway.
            NetworkMask = clusterContext.Config.MgmtSubnetMask ?? IPAddress.Parse("255.255.255.0");
            Gateway = clusterContext.Config.MgmtDefaultGateway;
            DomainName = clusterContext.Config.DnsDomainName;
            // ClusterName and IpAddress are set last because their setters read NodeItems, which
            // must already be filled.
            ClusterName = clusterContext.Config.ClusterName ?? string.Empty;
            IpAddress = clusterContext.Config.ClusterMgmtAddress;
        }

        public bool ValidateTempAddresses()
        {
            // Collects the current address of every node whose new address differs from it, so
            // these addresses are about to be given up.
            var addresses = Enumerable.Range(0, NodeItems.Count).ToList()
                .Where(num => !NodeItems[num].IpAddress.Equals(SystemSetupWizardModel.ClusterNodes.Nodes[num].Info.Address))
                .Select(num => SystemSetupWizardModel.ClusterNodes.Nodes[num].Info.Address).ToList();

            var conflicts = NodeItems.Select(item => item.IpAddress).Intersect(addresses).Select(addr => addr.ToString()).ToArray();

            if (conflicts.Any())
            {
                var error = string.Format("{0} is in use by {1}", string.Join(", ", conflicts), "the storage system");
                SystemSetupWizardViewModel.MVVMServices.ShowValidationErrors(new List<string> { error }, "");
                return false;
            }

            return true;
        }

        public string GetController1SerialNumber()
        {
            return SystemSetupWizardModel.ClusterNodes.PrimaryNode.Info.SerialNumber;
        }

        public string GetController2SerialNumber()
        {
            return SystemSetupWizardModel.ClusterNodes.SecondaryNode.Info.SerialNumber;
        }

        /// <summary>
        /// Returns the primary node's Info.Password, not the new password entered on this page.
        /// </summary>
        internal string GetPassword()
        {
            return SystemSetupWizardModel.ClusterNodes.PrimaryNode.Info.Password;
        }

        /// <summary>
        /// Linear search by serial number. Returns the index of the first match in
        /// ClusterNodes.Nodes, or -1 when no node matches.
        /// </summary>
        public int GetIndexOf(ControllerInfo controller)
        {
            for (int num = 0; num < SystemSetupWizardModel.ClusterNodes.Nodes.Count; num++)
            {
                if (controller.SerialNumber.Equals(SystemSetupWizardModel.ClusterNodes.Nodes[num].Info.SerialNumber))
                {
                    return num;
                }
            }
            return -1;
        }
    }
}
