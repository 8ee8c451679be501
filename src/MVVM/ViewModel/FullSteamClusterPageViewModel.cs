/*
 * Wizard page that collects a cluster name, an admin password entered twice, a name for each node
 * and an optional base license key. PopulateView fills these from the wizard model's shared
 * ClusterContext. On Next, the page validates all input, copies the values back into that context
 * and runs the full cluster creation task flow. The ClusterName setter keeps node names that still
 * follow the cluster-name pattern in step with the cluster name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using DataONTAP.Api;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using log4net;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class FullSteamClusterPageViewModel : SystemSetupPageViewModel
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// One workflow instance per page; OnWizardNext asks it for a fresh task flow on each Next.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();
        private ICommand _navigateCommand;
        private ObservableCollection<NodeItem> _nodeItems = new ObservableCollection<NodeItem>();
        private bool _allowLicense;
        private string _clusterName;
        private string _password;
        private string _againPassword;
        private string _textLicense;

        public static readonly StringResource TitleCluster = "Cluster configuration";

        public FullSteamClusterPageViewModel()
        {
        }

        public FullSteamClusterPageViewModel(ISystemSetupWizardModel wizardModel,
            ISystemSetupWizardViewModel wizardViewModel) : base(wizardModel, wizardViewModel)
        {
        }

        public ICommand NavigateCommand
        {
            // Created lazily on first access and reused after that.
            get { return _navigateCommand ?? (_navigateCommand = new RelayCommand(DoNavigate)); }
        }

        private void DoNavigate()
        {
            Util.Instance.StartProcess(OemInfo.KeyAccessUrl);
        }

        public override string Name
        {
            get { return "ClusterPage"; }
        }

        public override string Description
        {
            get { return "Cluster"; }
        }

        public bool AllowLicense
        {
            get { return _allowLicense; }
            // True only while the cluster has not been created yet; PopulateView sets it.
            set { this.ChangeProperty(ref _allowLicense, value, () => AllowLicense); }
        }

        public ObservableCollection<NodeItem> NodeItems
        {
            get { return _nodeItems; }
            set { this.ChangeProperty(ref _nodeItems, value, () => NodeItems); }
        }

        [UniqueCluster]
        [UniqueVserver]
        [Required]
        [DisplayName("Cluster name")]
        [HostName(0, 44)]
        [Keywords("cluster", "local", "localhost", "vserver", "default")]
        public string ClusterName
        {
            get { return _clusterName; }
            set
            {
                string oldValue = _clusterName;
                if (this.ChangeProperty(ref _clusterName, value, () => ClusterName))
                {
                    // Runs only when a name is set or cleared, not when both old and new values
                    // are empty.
                    if (!String.IsNullOrEmpty(oldValue) || !String.IsNullOrEmpty(value))
                    {
                        // Builds the default names under the old cluster name, one per node, with
                        // two-digit numbers: old "cl" and 2 nodes give "cl-01" and "cl-02". Counts
                        // of 100 or more give three digits, for example "cl-100".
                        List<string> oldValues =
                            Enumerable.Range(1, NodeItems.Count)
                                .Select(num => String.Format("{0}-{1:D2}", oldValue, num))
                                .ToList();
                        // Node names change only if the new cluster name is valid or the name was
                        // cleared, so an invalid name being typed doesn't spread to the nodes.
                        if (IsValid("ClusterName") || String.IsNullOrEmpty(value))
                        {
                            Enumerable.Range(0, NodeItems.Count).ToList().ForEach(
                                num =>
                                {
                                    NodeItem node = NodeItems[num];
                                    // Only empty names and names still equal to the old default
                                    // are replaced. With the cluster renamed from "cl" to "prod",
                                    // a node named "cl-01" becomes "prod-01", but a node renamed
                                    // to "db" keeps its name. Clearing the cluster name empties
                                    // the default names.
                                    if (String.IsNullOrEmpty(node.NodeName) ||
                                        String.Equals(oldValues[num], node.NodeName))
                                    {
                                        NodeItems[num].NodeName = String.IsNullOrEmpty(value)
                                            ? String.Empty
                                            : String.Format("{0}-{1:D2}", value, num + 1);
                                    }
                                });
                        }
                    }
                }
            }
        }

        [Required]
        [DisplayName("Password")]
        [Password]
        [PasswordsMatch]
        public string Password
        {
            get { return _password; }
            set { this.ChangeProperty(ref _password, value, () => Password); }
        }

        [Required]
        [Password]
        [DisplayName("Password")]
        [PasswordsMatch]
        public string AgainPassword
        {
            get { return _againPassword; }
            set { this.ChangeProperty(ref _againPassword, value, () => AgainPassword); }
        }

        [DisplayName("Base license key")]
        [RequiredIf("TextLicense")]
        [RequiredIfAllAndValidIfAny(new[] { "TextLicense" }, new[] { typeof (LicenseAttribute) })]
        public string TextLicense
        {
            get
            {
                return _textLicense;
            }
            set
            {
                // Surrounding whitespace is trimmed before storing; null stays null.
                value = value == null ? null : value.Trim();
                this.ChangeProperty(ref _textLicense, value, () => TextLicense);
            }
        }

        public override void OnWizardNext(WizardPageEventArgs e)
        {
            base.OnWizardNext(e);
            // If validation fails, Next is cancelled before anything is saved or run.
            if (!ValidateAllInput())
            {
                e.Cancel = true;
                return;
            }
            SaveConfigurationData();
            TaskRunner<ClusterContext> createFullSteamClusterFlow = _clusterSetupWorkflow.CreateFullSteamClusterFlow();
            // Next goes ahead only if Run reports success for the flow on the shared
            // ClusterContext.
            e.Cancel = !Run(createFullSteamClusterFlow, SystemSetupWizardModel.ClusterNodes, TitleCluster);
            if (e.Cancel)
            {
                // After a failed run, Back is enabled only if CannotQuit returns false.
                SystemSetupWizardViewModel.EnableBackButton(!CannotQuit());
            }
        }

        public override void SaveConfigurationData()
        {
            ClusterContext context = SystemSetupWizardModel.ClusterNodes;
            ClusterConfig clusterConfig = SystemSetupWizardModel.ClusterNodes.Config;
            clusterConfig.ClusterName = ClusterName;
            clusterConfig.NewPassword = Password;
            // Pairs NodeItems with context.Nodes by index, so the two lists must line up in order
            // and count.
            Enumerable.Range(0, NodeItems.Count).ToList().ForEach(
                num => context.Nodes[num].Config.NodeName = NodeItems[num].NodeName);

            clusterConfig.ClusterBaseLicense = TextLicense;
        }

        public override void PopulateView()
        {
            ClusterContext clusterContext = SystemSetupWizardModel.ClusterNodes;
            AllowLicense = !clusterContext.IsClusterCreated;
            // Both password fields get the stored value, so they match on load.
            Password = clusterContext.Config.NewPassword;
            AgainPassword = clusterContext.Config.NewPassword;
            // The list is rebuilt in place, so any binding to the collection sees the change
            // without replacing NodeItems.
            NodeItems.Clear();
            // Numbering runs on across all availability units; nodeIndex restarts at 1 in each
            // unit.
            int number = 0;
            clusterContext.AvailabilityUnits.ToList().ForEach(unit =>
                {
                    int nodeIndex = 1;
                    foreach (ClusterNodeContext nodeContext in unit.Nodes)
                    {
                        NodeItems.Add(new NodeItem(++number)
                            {
                                ParentViewModel = this,
                                NodeName = nodeContext.Config.NodeName,
                                SerialNumber = nodeContext.Info.SerialNumber,
                                Model = nodeContext.Info.Model,
                                NodeMargin = new Thickness(0, nodeIndex==1?6:0, 0, nodeIndex == unit.Nodes.Count ? 6 : 0),
                                IsMultiNode = clusterContext.AvailabilityUnits.Count > 1
                            });
                        nodeIndex++;
                    }
                });
            DoEvents();
            NodeItems.ToList().ForEach(node=>node.UpdateNodeName());
            DoEvents();
            TextLicense = clusterContext.Config.ClusterBaseLicense;
            // Set last, after NodeItems is filled, because its setter derives default node names
            // from the current NodeItems.
            ClusterName = clusterContext.Config.ClusterName;
        }
    }
}
