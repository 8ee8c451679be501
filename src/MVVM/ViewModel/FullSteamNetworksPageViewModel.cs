/*
 * Drives the network configuration page of the setup wizard: the user edits DNS and time servers
 * and a list of Network rows, each tied to a model Subnet. PopulateView builds the rows from the
 * cluster configuration, and AddSubnet and the Network rows' callbacks (UpdateOtherNetworks,
 * UpdateSelectedManagementPort, UpdateDefaultFlag) keep the rows consistent while editing. On
 * Next, attribute validation and NetworkingValidation run first, then SaveConfigurationData writes
 * the rows back into the shared ClusterNodes.Config, and the full networks workflow is run against
 * the nodes. Subnets are matched to rows by object reference, so the same Subnet instances must be
 * kept between loading, saving and SetSubnetsConfigured.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DataONTAP.C.Types.Net;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using log4net;
using WinDHCP.Library;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class FullSteamNetworksPageViewModel : SystemSetupPageViewModel
    {
        /// <summary>
        /// User-facing texts for this page; entries with {0}, {1} or {2} placeholders are filled
        /// through Format with network names, port names, interface lists or address counts.
        /// </summary>
        public static readonly StringResource TitleRefreshNetworks = "Refreshing Network Interfaces";
        public static readonly StringResource TitleNetworks = "Network Configuration";
        public static readonly StringResource CurrentlyAssigned = "The following ports are currently assigned, and will be reassigned to {0}:\n\n{1}";
        public static readonly StringResource MixingNetworks = "It is not recommended to mix data and management network traffic.\n Are you sure you want to proceed?";
        public static readonly StringResource AlreadyHave = "A management role is already defined for network {0}.\nOnly one network can have the management role. To assign the management role to another network, you must first unselect the management role from network {0}.";
        public static readonly StringResource TitleError = "Error";
        public static readonly StringResource TitleWarning = "Warning";
        public static readonly StringResource MustDefineNetwork = "You must specify at least one network role for this network.";
        public static readonly StringResource RangeIncorrect = "The IP address range is incorrect.";
        public static readonly StringResource DefaultNameTaken = "Default Name is already taken. Choose a different name.";
        public static readonly StringResource OneManagementNetworkRequired = "One management network is required.";
        public static readonly StringResource MoreThanOneManagementNetworks = "There is more than one management network: {0}";
        public static readonly StringResource IscsiWithoutData = "To enable an iSCSI network, you must assign at least one network with the SVM management and file access network role.";
        public static readonly StringResource RangeOutsideOfSubnet = "The following addresses are outside of the defined subnets:" + Environment.NewLine + "{0}";
        public static readonly StringResource RangesIntercept = "The following subnets have IP address ranges that overlap:" + Environment.NewLine + "{0}";
        public static readonly StringResource RequiredMoreThanDefined = "'{0}' network requires {1} total addresses to be specified. There are currently {2} addresses specified.";
        public static readonly StringResource NotDefined = "'{0}' network requires {1} total addresses to be specified. There are currently no addresses specified.";
        public static readonly StringResource NeedAllManagementPorts = "Not all nodes have management ports: {0}";
        public static readonly StringResource NeedAllDataPorts = "Not all nodes have data ports: {0}";
        public static readonly StringResource DataNetworksWithoutPorts = "Some data networks do not have data ports defined: {0}.\nTo assign data ports, click the Edit button.";
        public static readonly StringResource NoProtocols = "You have not specified an SVM management and file access network role. If you do not specify a network role, you must configure your data networks and protocols outside of System Setup.\nDo you want to continue?";
        public static readonly StringResource NoIscsiProtocols = "You have not specified an iSCSI access network role. If you do not specify a network role, you must configure the iSCSI protocol outside of System Setup.\nDo you want to continue?";
        public static readonly StringResource ServiceProcessorWarning = "Service processor is already configured with IP address. \nDo you want to override the existing configuration?";
        public static readonly StringResource Only1500ForManagement = "The network with the management role cannot have an MTU size greater than 1500.";
        /// <summary>
        /// Matches the limit enforced in AddSubnet, which refuses a new row once the collection
        /// holds 16 networks.
        /// </summary>
        public static readonly StringResource TooManySubnets = "You cannot add more than 16 subnets.";
        public static readonly StringResource NoRolesSpecified = "The following subnets should have at least one network access role specified: {0}";
        public static readonly StringResource DeleteSubnetTitle = "Removing Network";
        public static readonly StringResource DeleteSubnetQuestion = "Are you sure you want to delete network {0}?";
        public static readonly StringResource SelectManagementPortDescription = @"Select a port for cluster and node management.";
        public static readonly StringResource IPv4AddressToolTipText = "IPv4 Address";
        public static readonly StringResource IPv6AddressToolTipText = "IPv6 Address";
        public static readonly StringResource SelectTheHostedPorts = "Port {0} is the home port for the interface(s) {1} and hence need to be selected for the network {2}.";
        public static readonly StringResource PortSelectionWarning = "Select the management port.";
        public static readonly StringResource HomogenousPortSelectionWarning = "Select same port on all nodes for the management network.";

        public readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Supplies the task runner used in OnWizardNext to apply the saved network configuration
        /// to the cluster nodes.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();

        /// <summary>
        /// Running number handed to each new Network; PopulateView resets it to 0 and numbers the
        /// loaded rows, and AddSubnet continues from there, so after loading three subnets the next
        /// added row gets 4. It is never decremented here when rows are removed.
        /// </summary>
        private int _networksCount;

        public FullSteamNetworksPageViewModel()
        {
        }
        public FullSteamNetworksPageViewModel(ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel)
            : base(wizardModel, wizardViewModel)
        {
            // Only this constructor creates the Networks collection; every other method here
            // enumerates it.
            Networks = new System.Collections.ObjectModel.ObservableCollection<Network>();
        }
       
        #region public properties

        private ICommand _navigateCommand;

        public ICommand NavigateCommand
        {
            get
            {
                // Lazily creates the command on first access and reuses it afterwards.
                return _navigateCommand ??
                    (_navigateCommand = new RelayCommand(DoNavigate));
            }
        }
        private void DoNavigate()
        {
            // Starts an external process for the OEM key-access target through the shared Util
            // instance; no result is checked.
            Util.Instance.StartProcess(OemInfo.KeyAccessUrl);
        }

        private ICommand _addSubnetCommand;

        public ICommand AddSubnetCommand
        {
            get
            {
                return _addSubnetCommand ??
                    (_addSubnetCommand = new RelayCommand(AddSubnet));
            }
        }

        /// <summary>
        /// Appends a new Network row, or shows an error once 16 rows exist (a count of 15 still
        /// allows one more).
        /// </summary>
        private void AddSubnet()
        {
            if (Networks.Count >= 16)
            {
                SystemSetupWizardViewModel.MVVMServices.ShowMessageBox(TooManySubnets, TitleError, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            
            // A new row learns the management port already chosen on the management network, if
            // there is one, so its port choices stay consistent with it.
            var mgmtNetwork = Networks.FirstOrDefault(network => network.IsManagement);
            var managementPortOfOtherNetworks = mgmtNetwork != null ? mgmtNetwork.SelectedManagementPort : null;
                
            _networksCount++;
            // The fourth argument is true only for the very first row, because Any() is evaluated
            // before the Add below.
            var network = new Network(this, _networksCount, SystemSetupWizardModel.ClusterNodes,
                !Networks.Any(), managementPortOfOtherNetworks);

            Networks.Add(network);
            // Recomputes port locks and management availability across all rows now that the new
            // row exists, before its visuals and the single-row flag are refreshed.
            DisableLockedInput();

            network.UpdateVisualProperties();
            UpdateDefaultFlag();
            UpdateValidationProperties();
        }

        private string _domainName;

        public override string Name
        {
            get { return "FullSteamNetworkingPage"; }
        }

        public override string Description
        {
            get { return "Networks"; }
        }

        [Required]
        [DisplayName("Domain Name")]
        [Domain(0, 60)]
        public string DomainName
        {
            get { return _domainName; }
            set { ChangeProperty(ref _domainName, value, () => DomainName); }
        }

        private string _primaryDnsServer;

        [IP]
        [OneIsRequired("OneIsRequired")]
        [DisplayName("Preferred DNS Server")]
        [UniqueIP1("IP!")]
        public string PrimaryDnsServer
        {
            get { return _primaryDnsServer; }
            set { ChangeProperty(ref _primaryDnsServer, value, () => PrimaryDnsServer); }
        }

        private string _secondaryDnsServer;

        [UniqueIP1("IP!")]
        [OneIsRequired("OneIsRequired")]
        [IP]
        [DisplayName("Alternate DNS Server")]
        public string SecondaryDnsServer
        {
            get { return _secondaryDnsServer; }
            set { ChangeProperty(ref _secondaryDnsServer, value, () => SecondaryDnsServer); }
        }

        private string _primaryTimeServer;

        [UniqueIP1("IP2")]
        [DisplayName("Preferred Time Server")]
        [RequiredIf("SecondaryTimeServer")]
        [RequiredIf("PrimaryTimeServer")]
        [RequiredIfAllAndValidIfAny(new[] { "PrimaryTimeServer" }, new[] { typeof(IPAttribute), typeof(DefaultDomainAttribute) })]
        [RequiredIfAllAndGroupValidate(new[] { "PrimaryTimeServer" }, "HostName", typeof(UniqueHostNameAttribute))]
        public string PrimaryTimeServer
        {
            get { return _primaryTimeServer; }
            set { ChangeProperty(ref _primaryTimeServer, value, () => PrimaryTimeServer); }
        }

        private string _secondaryTimeServer;

        [RequiredIf("SecondaryTimeServer")]
        [RequiredIfAllAndGroupValidate(new[] { "SecondaryTimeServer" }, "HostName", typeof(UniqueHostNameAttribute))]
        [DisplayName("Alternate Time Server")]
        [RequiredIfAllAndValidIfAny(new[] { "SecondaryTimeServer" }, new[] { typeof(IPAttribute), typeof(DefaultDomainAttribute) })]
        [UniqueIP1("IP2")]
        public string SecondaryTimeServer
        {
            get { return _secondaryTimeServer; }
            set { ChangeProperty(ref _secondaryTimeServer, value, () => SecondaryTimeServer); }
        }

        private System.Collections.ObjectModel.ObservableCollection<Network> _networks;

        public System.Collections.ObjectModel.ObservableCollection<Network> Networks
        {
            get { return _networks; }
            // Replacing the whole collection raises a change notification for Networks; changes
            // inside the collection are reported by the ObservableCollection itself.
            set
            {
                ChangeProperty(ref _networks, value, () => Networks);
            }
        }
        #endregion
        
        #region StepViewModel implementation
                
        /// <summary>
        /// Each step can cancel navigation: attribute validation, then cross-network checks and
        /// prompts, then saving and running the workflow; a failed run leaves the saved
        /// configuration in the model but keeps the wizard on this page.
        /// </summary>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            base.OnWizardNext(e);
            if (!ValidateAllInput())
            {
                e.Cancel = true;
                return;
            }

            if (!NetworkingValidation())
            {
                e.Cancel = true;
                return;
            }

            // Must run before the workflow is created, since the workflow reads the configuration
            // this call writes into ClusterNodes.Config.
            SaveConfigurationData();

            var runner = _clusterSetupWorkflow.CreateFullSteamNetworksFlow();
            var result = Run(runner, SystemSetupWizardModel.ClusterNodes, TitleNetworks);
            
            if (!result)
            {
                e.Cancel = true;
                return;
            }
            e.Cancel = false;

            //For Reconfigure: Mark subnets as being configured, so that unconfigured subnets can be identified
            SetSubnetsConfigured();
        }

        /// <summary>
        /// Flags every configuration subnet that is the same object as some row's Subnet; this
        /// depends on SaveConfigurationData having just assigned or created those Subnet instances,
        /// including new ones added to the configuration list.
        /// </summary>
        private void SetSubnetsConfigured()
        {
            var reconfiguredSubnets = SystemSetupWizardModel.ClusterNodes.Config.Subnets
                    .Where(subnet => Networks.Any(network => ReferenceEquals(subnet, network.Subnet)));
            foreach (var subnet in reconfiguredSubnets)
            {
                subnet.IsReconfigure = true;
            }
        }

        /// <summary>
        /// Writes the page state into the shared cluster configuration: DNS and NTP settings, then
        /// subnet deletions, updates and additions, then the ports of each subnet and the
        /// management settings.
        /// </summary>
        public override void SaveConfigurationData()
        {
            #region Collect Infromation

            var context = SystemSetupWizardModel.ClusterNodes;
            var clusterConfig = SystemSetupWizardModel.ClusterNodes.Config;
            context.Config.DnsDomainName = DomainName;
            // The DNS list is rebuilt from scratch; blank or unparsable entries that convert to
            // null are simply not added, so zero, one or two servers may result.
            context.Config.DnsServers.Clear();
            context.Config.NtpServerMain = PrimaryTimeServer;
            context.Config.NtpServerAlternate = SecondaryTimeServer;
			var dnsIP1 = PrimaryDnsServer.ToIPAddress();
            if (dnsIP1 != null)
            {
                context.Config.DnsServers.Add(dnsIP1);
            }
            var dnsIP2 = SecondaryDnsServer.ToIPAddress();
            if (dnsIP2 != null)
            {
                context.Config.DnsServers.Add(dnsIP2);
            }

            #endregion

            #region Subnets
            // Subnets with no matching row are only flagged as deleted, not removed, so
            // PopulateView later skips them. This runs before new subnets are added below, so
            // those can never be flagged.
            foreach (var subnet in context.Config.Subnets.Where(subnet => Networks.None(network => ReferenceEquals(subnet, network.Subnet))))
            {
                subnet.IsDeleted = true;
            }
            foreach (var network in Networks.Where(network => network.Subnet != null))
            {
                FillOutSubnet(network, context);
            }
            // Rows without a Subnet are new: each gets a fresh Subnet that is filled and then
            // added to the configuration list, which lets SetSubnetsConfigured find it by
            // reference afterwards.
            foreach (var network in Networks.Where(network => network.Subnet == null))
            {
                network.Subnet = new DataONTAP.SystemSetup.Model.Subnet();
                FillOutSubnet(network, context);
                clusterConfig.Subnets.Add(network.Subnet);
            }

            foreach (var network in Networks)
            {
                // FillOutSubnet has already given every subnet a new port list; this clears it
                // again so the list holds only the ports selected now.
                network.Subnet.Ports.Clear();

                foreach (var nodePort in network.Ports)
                {
                    var pairs = nodePort.SelectedPorts;
                    // Each selected pair is resolved to the node's real port by node name and port
                    // name; pairs that resolve to null are dropped, so an unknown port is silently
                    // left out.
                    var ports = pairs.Select(pair => GetPort(nodePort.Node.Name, pair.Name)).Where(port => port != null);
                    network.Subnet.Ports.AddRange(ports);
                }
            }
            
            // Only the first management row is used here; NetworkingValidation has already
            // rejected having more than one.
            var mgmtNetwork = Networks.FirstOrDefault(network => network.IsManagement);
            if (mgmtNetwork != null)
            {
                context.Config.ConfigureServiceProcessor = mgmtNetwork.IncludeServiceProcessor;
                context.Config.ManagementPort = mgmtNetwork.SelectedManagementPort;
            }

            #endregion
        }

        /// <summary>
        /// Loads the page from the configuration: one DNS server fills only the preferred field,
        /// two or more fill preferred with the first and alternate with the last, and every subnet
        /// not flagged deleted becomes a numbered row.
        /// </summary>
        public override void PopulateView()
        {
            var context = SystemSetupWizardModel.ClusterNodes;
            DomainName = context.Config.DnsDomainName;
            PrimaryDnsServer = context.Config.DnsServers.Count > 0 ? context.Config.DnsServers.First().ToString() : "";
            SecondaryDnsServer = context.Config.DnsServers.Count > 1 ? context.Config.DnsServers.Last().ToString() : "";
            Networks.Clear();
            _networksCount = 0;
            Networks.AddRange(context.Config.Subnets.Where(Subnet => !Subnet.IsDeleted).Select(subnet =>
            {
                // Rows for non-management subnets receive the configured management port;
                // management rows receive null instead.
                var network = subnet.Type != SubnetType.Management
                                  ? new Network(this, ++_networksCount, context, subnet, context.Config.ManagementPort)
                                  : new Network(this, ++_networksCount, context, subnet, null);
                return network;
            }
            ));

            DisableLockedInput();

            // Guarantees at least one row, so an empty or fully deleted configuration still shows
            // an editable network numbered 1.
            if (!Networks.Any())
            {
                AddSubnet();
            }
            UpdateDefaultFlag();
        }

        /// <summary>
        /// Locks each port that is checked and locked on the same node in any other row, so one
        /// port cannot be taken by two networks. If any management row has its management option
        /// disabled, the management option is disabled on every row.
        /// </summary>
        private void DisableLockedInput()
        {
            var mgmtAvailable = Networks.Any(network => network.IsManagement && !network.IsManagementEnabled);
            foreach (var subnet in Networks)
            {
                foreach (var nodePort in subnet.Ports)
                {
                    foreach (var port in nodePort.Ports)
                    {
                        var port1 = port;
                        // First throws if another row has no entry for this node, so every row is
                        // expected to hold one node-port entry per cluster node.
                        bool mgmtPortAvailable = Networks.Where(network => network != subnet).
                            Any(network => network.Ports.First(np => np.Node.Name == nodePort.Node.Name).SelectedPorts.
                            Any(p => p.Name == port1.Name && p.Checked && p.Locked));
                        if (mgmtPortAvailable)
                        {
                            port.Locked = true;
                        }
                    }
                }
                if (mgmtAvailable)
                {
                    subnet.IsManagementEnabled = false;
                }
            }
        }

        /// <summary>
        /// Collects a message for each unchecked port that is still the home port of an existing
        /// network interface, because such a port cannot leave the network. Returns null when
        /// nothing is found; the caller relies on that.
        /// </summary>
        private IEnumerable<string> CheckIfPortsCanBeRemovedFromTheBroadCastDomain()
        {

            List<string> errors = null, ports = null;

            

            var context = SystemSetupWizardModel.ClusterNodes;
            var netInterfaces = context.NetInterfaces;
            // All with a lambda that always returns true is used only to visit every row, node and
            // port; nothing stops early.
            Networks.All(network =>
                             {
                                 network.Ports.All(nodePorts =>
                                                       {
                                                           nodePorts.Ports.All(
                                                               pair =>
                                                                   {
                                                                       var isHostedPortPartOfMgmtLif = IsPortUsedByLifAsTheHomeNode(network, pair);
                                                                       if (!string.IsNullOrEmpty( isHostedPortPartOfMgmtLif ))
                                                                       {
                                                                           errors  =errors ?? new List<string>();
                                                                           ports = ports  ?? new List<string>();
                                                                           // The ports list spans all rows and nodes, so a port
                                                                           // name is reported only once even if it appears
                                                                           // unchecked on several nodes or networks.
                                                                           if(!ports.Contains(pair.Name))
                                                                           {
                                                                               ports.Add(pair.Name);
                                                                               errors.Add(SelectTheHostedPorts.Format(pair.Name,isHostedPortPartOfMgmtLif , network.Name)); 
                                                                           }
                                                                       }
                                                                       return true;
                                                                   });
                                                           return true;
                                                       });
                                 return true;
                             });
            return errors;
        }

        /// <summary>
        /// Returns a comma-separated list of interface names homed on this pair's port, an empty
        /// string when none match, or null when the pair is checked. Checked ports are never in
        /// conflict.
        /// </summary>
        private string IsPortUsedByLifAsTheHomeNode(Network network, Pair pair)
        {
            var context = SystemSetupWizardModel.ClusterNodes;
            var netInterfaces = context.NetInterfaces;
            if (!pair.Checked)
            {
                // Because && binds tighter than ||, an interface matches either as a node_mgmt
                // interface with no subnet name on the management row whose pair role is
                // node_mgmt, or as a non-automatic interface whose home port is this pair and
                // whose subnet name equals this row's name.
                return string.Join(",",
                             netInterfaces.Where(
                                 interfaceinfo =>
                                     interfaceinfo.SubnetName.IsNullEmptyOrDefault() && pair.Role.Equals(interfaceinfo.Role) && pair.Role.Equals("node_mgmt") && network.IsManagement ||
                                     !ClusterManagementNetworkingTask.IsAutoNodeManagementLif(
                                         interfaceinfo.InterfaceName)
                                     && interfaceinfo.HomePort != null
                                     && interfaceinfo.HomePort == pair.Name
                                     && interfaceinfo.SubnetName != null && interfaceinfo.SubnetName == network.Name
                                 ).Select(
                                     interfaceinfo => interfaceinfo.InterfaceName).ToArray());
            }
            return null;
        }


        /// <summary>
        /// Called by a row after its roles change, so every other row can refresh its role options;
        /// the changed row itself is skipped by Equals.
        /// </summary>
        public void UpdateOtherNetworks(Network changeNetwork)
        {
            Networks.All(network =>
                             {
                                 if (!changeNetwork.Equals(network))
                                 {
                                     network.UpdateRoles();
                                 }
                                 return true;
                             });
        }

        /// <summary>
        /// Copies the management row's selected port into the private field of every non-management
        /// row; nothing changes when no management row exists.
        /// </summary>
        public void UpdateSelectedManagementPort()
        {
            var managementNetwork = Networks.FirstOrDefault(network => network.IsManagement);
            Networks.All(network =>
                             {
                                 if (!network.IsManagement && managementNetwork != null)
                                 {
                                     network._managementPort = managementNetwork.SelectedManagementPort;
                                 }
                                 return true;
                             });
        }

        /// <summary>
        /// Gathers all blocking errors first and shows them together, returning false without any
        /// prompts. Only when none exist does it ask at most one of the two protocol questions,
        /// then the service processor question, and any No answer returns false.
        /// </summary>
        public bool NetworkingValidation()
        {
            bool noProtocolWarning = false;
            bool noIscsiWarning = false;
            bool haveProcessorAddress = false;
            var messages = new List<string>();
            var errors = CheckIfPortsCanBeRemovedFromTheBroadCastDomain();
            if (errors != null)
                messages.AddRange(errors);
            // A row with none of the management, data and iSCSI roles is an error, listed by name.
            var subnetsNeedingRoles = Networks.Where(network => !network.IsManagement && !network.IsData && !network.IsIscsi).Select(network => network.Name).ToList();
            if (subnetsNeedingRoles.Any())
                messages.Add(NoRolesSpecified.Format(subnetsNeedingRoles));

            // The name "Default" is reserved; the comparison is case-sensitive, so "default"
            // passes.
            if (Networks.Any(network => network.Name.Equals("Default")))
                messages.Add(DefaultNameTaken);

            var managementNetworks = Networks.Where(network => network.IsManagement).ToList();
            if (!managementNetworks.Any())
            {
                messages.Add(OneManagementNetworkRequired);
            }
            else if (managementNetworks.Count > 1)
            {
                messages.Add(MoreThanOneManagementNetworks.Format(managementNetworks.Select(n => n.Name)));
            }

            // With no data row, any iSCSI row is an error; with neither data nor iSCSI rows, only
            // a warning is raised later and the user may continue.
            var dataNetwork = Networks.Where(network => network.IsData);
            if (!dataNetwork.Any())
            {
                var iscsiNetwork = Networks.Where(network => network.IsIscsi).ToList();
                if (iscsiNetwork.Any())
                {
                    messages.Add(IscsiWithoutData);
                }
                else
                {
                    noProtocolWarning = true;
                }
            }

            var iscsiNetworks = Networks.Where(network => network.IsIscsi);
            if (!iscsiNetworks.Any())
            {
                noIscsiWarning = true;
            }

            var mgmtNetwork = Networks.FirstOrDefault(network => network.IsManagement);
            // The override prompt appears only when the management row includes the service
            // processor and the nodes already report pre-configured service processor addresses.
            if (mgmtNetwork != null && mgmtNetwork.IncludeServiceProcessor)
            {
                var context = SystemSetupWizardModel.ClusterNodes;
                if (context.ServiceProcessorPreConfiguredIpAddresses.IsNotNullEmptyOrDefault())
                {
                    haveProcessorAddress = true;
                }
            }

            // A data or iSCSI row fails when any node entry in it has no selected port flagged
            // IsData; one node lacking such a port is enough.
            var networksWithoutDataPorts =
                Networks.Where(network => network.IsIscsi || network.IsData).
                    Where(network => network.Ports.Any(
                    nodePorts => !nodePorts.SelectedPorts.Any(port => port.IsData)))
                    .ToList();
            if (networksWithoutDataPorts.Any())
            {
                    messages.Add(
                        DataNetworksWithoutPorts.Format(networksWithoutDataPorts.Select(network => network.Name)));
            }

            
            // Rows whose start and count are both empty are treated as blank and ignored; others
            // that fail IsValid are listed as start#count, one per line.
            var invalidRanges = Networks.SelectMany(network => network.Ranges.Where(r => !r.IsValid()))
                .Where(r => !String.IsNullOrEmpty(r.Start) || !String.IsNullOrEmpty(r.Count)).ToList();
            if (invalidRanges.Any())
            {
                messages.Add("Invalid ranges:" + Environment.NewLine + invalidRanges.Select(r => r.Start+"#"+r.Count).StringJoin(Environment.NewLine));
            }
            var addressMap = Networks.SelectMany(network => network.Ranges.Where(r => r.IsValid()).SelectMany(range => range.ToEnumerable(false).ToDictionary(addr => addr, addr => network))).ToList();
            var rangesOutsideOfSubnets = addressMap.Where(grouping =>
                                                          IPAddressUtils.GetNetworkAddress(grouping.Key,
                                                                                         grouping.Value.NetworkMask.ToIPAddress()).Equals(
                                                                                         grouping.Key)).ToList();
            if (rangesOutsideOfSubnets.Any())
                messages.Add(RangeOutsideOfSubnet.Format(rangesOutsideOfSubnets.Select(pair=>string.Format("{0}: {1}",pair.Value.Name,pair.Key )).StringJoin(Environment.NewLine)));

            // Within each row the values from ToEnumerable(true) are made distinct, then grouped
            // across rows; a value found in two or more rows marks those rows as overlapping.
            // Groups with the same joined names collapse into one line, so rows A and B sharing
            // many values produce a single "A, B".
            var rangesThatInterceptEachOther = Networks.SelectMany(network => network.Ranges.Where(r => r.IsValid()).SelectMany(range => range.ToEnumerable(true)).Distinct().ToDictionary(addr => addr, addr => network.Name)).
                GroupBy(pair => pair.Key).Where(grouping => grouping.Count() > 1).ToList();
            var listOfSubnetGroupsThatIntercept = rangesThatInterceptEachOther.Select(grouping => grouping.Select(pair => pair.Value)).DistinctBy(list=>list.StringJoin(", ")).ToList();
            if (listOfSubnetGroupsThatIntercept.Any())
                messages.Add(RangesIntercept.Format(listOfSubnetGroupsThatIntercept.Select(list => list.StringJoin(", ")).StringJoin("\n")));

            // Compares each row's Required count with the sum of its valid range counts; for
            // example Required 10 with valid ranges of 4 and 3 gives 7, so the row is reported,
            // using Defined to pick between the two messages.
            var requiredMoreThanDefined = Networks.Where(
                n => n.Required > n.Ranges.Where(r => r.IsValid()).Sum(r => r.GetCount())).ToList();
            if(requiredMoreThanDefined.Any())
            {
                messages.Add(requiredMoreThanDefined.Select(n =>
                    n.Defined > 0
                        ? RequiredMoreThanDefined.Format(n.Name, n.Required, n.Defined)
                        : NotDefined.Format(n.Name, n.Required)).StringJoin(Environment.NewLine));
            }
            
            if (messages.Any())
            {
                WizardViewModel.MVVMServices.ShowValidationErrors(messages, "");
                return false;
            }

            bool confirmation = true;
            // When neither data nor iSCSI rows exist both flags are set, and only the no-protocol
            // question is asked, because the else branch is skipped.
            if (noProtocolWarning)
            {
                confirmation = WizardViewModel.MVVMServices.ShowMessageBox(NoProtocols, TitleNetworks,
                                                                     MessageBoxButton.YesNo, MessageBoxImage.Error);
            }
            else if (noIscsiWarning)
            {
                confirmation = WizardViewModel.MVVMServices.ShowMessageBox(NoIscsiProtocols, TitleNetworks,
                                                                     MessageBoxButton.YesNo, MessageBoxImage.Error);
            }
            if (!confirmation)
            {
                return false;
            }
            if (confirmation && !haveProcessorAddress)
            {
                return true;
            }
            // The answer to the override question becomes the result, so No keeps the wizard on
            // this page.
            return WizardViewModel.MVVMServices.ShowMessageBox(ServiceProcessorWarning, TitleNetworks,
                                                                     MessageBoxButton.YesNo, MessageBoxImage.Error);
        }

        /// <summary>
        /// Copies one row's values into its Subnet and gives the subnet a new, empty port list that
        /// the caller fills afterwards. Virtual and internal, so it can be replaced in a subclass.
        /// </summary>
        internal virtual void FillOutSubnet(Network network, ClusterContext context)
        {
            network.Subnet.Name = network.Name;
            network.Subnet.AddressFamily = network.AddressFamily;
            // Roles combine as bit flags: a row with management and iSCSI roles gets Management |
            // IscsiAccess, and a row with no role gets 0.
            network.Subnet.Type = (SubnetType)((network.IsManagement? (int)SubnetType.Management : 0) |
                                               (network.IsData ? (int)SubnetType.FileAccessOrSvmManagement : 0) |
                                               (network.IsIscsi ? (int)SubnetType.IscsiAccess : 0));

            // Only valid ranges are saved, ordered by their Format() text, so the order is textual
            // rather than numeric.
            network.Subnet.IpRanges = network.Ranges
                .Where(range => range.IsValid())
                .OrderBy(range => range.Format())
                .Select(range => new IpRange { StartingAddress = range.Start.ToIPAddress(), Count = range.Count.ToUInt64() })
                .ToList();
            network.Subnet.NetmaskOrPrefix = network.NetworkMask.ToIPAddress();
            network.Subnet.GatewayAddress = network.Gateway.ToIPAddress();
            network.Subnet.MtuSize = network.MtuSize.ToInt();
            network.Subnet.CreateVlan = network.CreateVlan;
            network.Subnet.Tags = network.Tags;
            network.Subnet.Ports = new System.Collections.Generic.List<NetPortInfo>();

            if (network.IsManagement)
            {
                // The management row also sets the service processor flag here;
                // SaveConfigurationData sets the same flag again from the first management row.
                context.Config.ConfigureServiceProcessor = network.IncludeServiceProcessor;
            }
        }

        /// <summary>
        /// Marks the single remaining row so it can behave as the only network; with two or more
        /// rows every flag is cleared, and with zero rows nothing changes.
        /// </summary>
        public void UpdateDefaultFlag()
        {
            if (Networks.Count == 1)
                Networks[0].IsTheOnlyOne = true;
            else
                Networks.ToList().ForEach(network => network.IsTheOnlyOne = false);
        }

        /// <summary>
        /// Looks up a node by name and then a port by its Port name among all of that node's ports;
        /// returns null when either lookup fails, which SaveConfigurationData filters out.
        /// </summary>
        public NetPortInfo GetPort(string nodeName, string portName)
        {
            var context = SystemSetupWizardModel.ClusterNodes;
            var node = context.Nodes.FirstOrDefault(n => n.Name == nodeName);
            if (node == null)
            {
                return null;
            }
            return node.AllPorts.FirstOrDefault(port => port.Port == portName);
        }

        #endregion

    }
}
