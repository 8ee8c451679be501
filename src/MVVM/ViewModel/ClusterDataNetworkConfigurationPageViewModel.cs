/*
 * Drives the wizard page that collects the storage virtual machine's name, primary IP address,
 * network mask, gateway and password, and lists each cluster node's data ports. The base
 * OnSetActive calls PopulateView, which fills defaults on the first visit, rebuilds the port rows
 * through UpdateDataPorts and starts a SequentialTimer. On each tick the timer re-queries the
 * nodes' ports with ClusterQueryDataPortsTask and rebuilds the rows. On Next, the input is
 * validated and any node without ports blocks navigation; otherwise the values are saved into the
 * ClusterContext and the data-network task flow runs. NodeDataPorts is the per-node row built from
 * a ClusterNodeContext's data ports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using log4net;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.MVVM.Validation;
using DataONTAP.SystemSetup.MVVM.Wizard;
using DataONTAP.SystemSetup.Tasks;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using DataONTAP.SystemSetup.UI;
using DataONTAP.C.Types.Net;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// Represents the interaction logic for the ClusterDataNetworkConfigurationPage.xaml
    /// </summary>
    public class ClusterDataNetworkConfigurationPageViewModel : SystemSetupPageViewModel
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly SequentialTimer _dataPortsTimer;
        /// <summary>
        /// Interval handed to the timer on every Start.
        /// </summary>
        private readonly TimeSpan _dataPortsTick = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Supplies the task flow that OnWizardNext runs once the entered values are saved.
        /// </summary>
        private readonly ClusterSetupWorkflow _clusterSetupWorkflow = new ClusterSetupWorkflow();
        /// <summary>
        /// Shared across ticks; each tick runs it against the wizard's ClusterNodes.
        /// </summary>
        private readonly ClusterQueryDataPortsTask _timerTask;

        /// <summary>
        /// Sets nothing, so NodeDataPorts, the timer and the query task stay null, and the timer
        /// and port methods need an instance built with the two-argument constructor.
        /// </summary>
        public ClusterDataNetworkConfigurationPageViewModel()
        {
        }

        public ClusterDataNetworkConfigurationPageViewModel(
            ISystemSetupWizardModel wizardModel, ISystemSetupWizardViewModel wizardViewModel)
            : base(wizardModel, wizardViewModel)
        {
            // Created once; UpdateDataPorts clears and refills this same instance instead of
            // replacing it.
            NodeDataPorts = new ObservableCollection<NodeDataPorts>();
            _timerTask = new ClusterQueryDataPortsTask();
            _dataPortsTimer = new SequentialTimer();
        }


        #region UI Controls

        private string _vserver;
        /// <summary>
        /// Gets or sets the Vserver.
        /// </summary>
        [HostName(0, 15)]
        [DisplayName("Storage virtual machine name")]
        [VserverName]
        [Keywords("cluster", "local", "localhost", "vserver")]
        [Required]
        public string Vserver
        {
            get { return _vserver; }
            set { this.ChangeProperty(ref _vserver, value, "Vserver"); }
        }

        /// <summary>
        /// Defaulted on the first visit from the wizard's first available address, and registered
        /// with the wizard under the key "FirstAddress" when saved.
        /// </summary>
        private IPAddress _firstAddress;
        /// <summary>
        /// Gets or sets the first Address en the range of addresses.
        /// </summary>
        [SameSubnet(
            "Not all IP addresses are on the same subnet as {0} ({1})")]
        [IsInUse]
        [UniqueIP]
        [DisplayName("Storage virtual machine primary IP address")]
        [Required]
        public IPAddress FirstAddress
        {
            get { return _firstAddress; }
            set { ChangeProperty(ref _firstAddress, value, "FirstAddress"); }
        }

        /// <summary>
        /// Defaults to the management subnet mask on the first visit.
        /// </summary>
        private IPAddress _vsNetworkMask;
        /// <summary>
        /// Gets or sets the VSNetworkMask.  Used for the storage virtual machine ip address.
        /// </summary>
        [DisplayName("Network mask")]
        [Required]
        [SameSubnet(
            "Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [NetworkMask]
        public IPAddress VSNetworkMask
        {
            get { return _vsNetworkMask; }
            set { ChangeProperty(ref _vsNetworkMask, value, "VSNetworkMask"); }
        }

        /// <summary>
        /// Defaults to the management default gateway on the first visit.
        /// </summary>
        private IPAddress _vsGateway;
        /// <summary>
        /// Gets or sets the gateway IP address.  Used for the storage virtual machine ip address.
        /// </summary>
        [Required]
        [SameSubnet(
            "Not all IP addresses are on the same subnet as {0} ({1})")]
        [UniqueIP]
        [DisplayName("Storage virtual machine Gateway IP address")]
        public IPAddress VSGateway
        {
            get { return _vsGateway; }
            set { ChangeProperty(ref _vsGateway, value, "VSGateway"); }
        }

        /// <summary>
        /// Both password properties carry PasswordsMatch, so a mismatch can be reported against
        /// either field.
        /// </summary>
        private string _vsPassword;
        /// <summary>
        /// Gets or sets the storage virtual machine password.
        /// </summary>
        [DisplayName("Password")]
        [Required]
        [PasswordsMatch]
        [Password]
        public string VSPassword
        {
            get { return _vsPassword; }
            set { ChangeProperty(ref _vsPassword, value, "VSPassword"); }
        }

        private string _confirmVSPassword;
        /// <summary>
        /// Gets or sets the confirmed password.
        /// </summary>
        [PasswordsMatch]
        [Required]
        [DisplayName("Password")]
        [Password]
        public string ConfirmVSPassword
        {
            get { return _confirmVSPassword; }
            set { ChangeProperty(ref _confirmVSPassword, value, "ConfirmVSPassword"); }
        }

        /// <summary>
        /// Holds one row per cluster node, in node order, rebuilt by UpdateDataPorts.
        /// </summary>
        private ObservableCollection<NodeDataPorts> _nodeDataPorts;
        /// <summary>
        /// Gets or sets the NodeDataPorts collection for an observable collection of NodeDataPort.
        /// </summary>        
        public ObservableCollection<NodeDataPorts> NodeDataPorts
        {
            get { return _nodeDataPorts; }
            set { ChangeProperty(ref _nodeDataPorts, value, "NodeDataPorts"); }
        }


        /// <summary>
        /// Visible exactly when at least one row has HasError set.
        /// </summary>
        private Visibility _dataPortWarningVisibility;
        /// <summary>
        /// Gets or sets the visibility of the data port warning message.
        /// </summary>
        public Visibility DataPortWarningVisibility
        {
            get { return _dataPortWarningVisibility; }
            set { ChangeProperty(ref _dataPortWarningVisibility, value, "DataPortWarningVisibility"); }
        }

        private string _dataPortsMessage;
        /// <summary>
        /// Gets or sets the message shown about the data ports.
        /// </summary>
        public string DataPortsMessage
        {
            get { return _dataPortsMessage; }
            set { ChangeProperty(ref _dataPortsMessage, value, "DataPortsMessage"); }
        }
        #endregion


        #region DataPort Timer

        /// <summary>
        /// Starts only when the timer is idle, so repeated PopulateView calls do not start a second
        /// polling loop; otherwise it only logs.
        /// </summary>
        public virtual void StartTimer()
        {
            if (!_dataPortsTimer.IsRunning)
            {
                _dataPortsTimer.Start(DataPortsTimer_Tick, _dataPortsTick);
                _log.InfoFormat("ClusterDataNetworkConfigurationPage: started timer for polling data ports");
            }
            else
            {
                _log.InfoFormat("ClusterDataNetworkConfigurationPage: an attempt to start the protocol timer when it's already running");
            }
        }

        /// <summary>
        /// Stopping an idle timer only logs, so OnPageLeave can call this whatever the timer's
        /// state.
        /// </summary>
        public virtual void StopTimer()
        {
            if (_dataPortsTimer.IsRunning)
            {
                _dataPortsTimer.Stop();
                _log.InfoFormat("ClusterProtocolConfigurationPage: stop timer for polling data ports");
            }
            else
            {
                _log.InfoFormat("ClusterDataNetworkConfigurationPage: an attempt to start the protocol timer when it's already stopped");
            }
        }
        
        internal bool TimerIsRunning()
        {
            return _dataPortsTimer.IsRunning;
        }

        /// <summary>
        /// Exceptions from the port query are caught and logged, so a failed poll still reaches the
        /// row rebuild below, which then uses whatever port data the nodes already hold.
        /// </summary>
        private void DataPortsTimer_Tick()
        {
            try
            {
                _log.InfoFormat("ClusterProtocolConfigurationPage: query ports quietly");
                _timerTask.RunQuetly(SystemSetupWizardModel.ClusterNodes);
            }
            catch (Exception e)
            {
                _log.InfoFormat("ClusterProtocolConfigurationPage: error querying ports: {0}", e.Message);
            }

            // Update without disrupting user input.
            CheckAccessExecute(UpdateDataPorts);
        }
        #endregion

        #region Event Handler Methods
        /// <summary>
        /// Gets the Name of this page.
        /// </summary>
        public override string Name { get { return "ClusterDataNetworkConfigurationPage"; } }

        /// <summary>
        /// Gets the Description of this page.
        /// </summary>
        public override string Description { get { return "Data Network"; } }

        /// <summary>
        /// Reached through PageViewModel.OnWizardNext and OnWizardBack, so polling stops when the
        /// user moves in either direction.
        /// </summary>
        public override void OnPageLeave(WizardPageEventArgs e)
        {
            base.OnPageLeave(e);

            // Stop port polling.
            StopTimer();
        }

        /// <summary>
        /// Handles the user clicking next to this page..
        /// </summary>
        /// <param name="e">The event arguments.</param>
        public override void OnWizardNext(WizardPageEventArgs e)
        {
            // The base call runs OnPageLeave and stops polling before any check; every cancelled
            // path below ends in PopulateView, which restarts it.
            base.OnWizardNext(e);

            // ValidateAllInput shows its own error list, so this branch only cancels.
            if (!ValidateAllInput())
            {
                e.Cancel = true;
            }
            // If any data connection doesn't have a link, show the errors and stay on this page.
            else if (NodeDataPorts.Any(ndp => ndp.HasError))
            {
                // The general message comes first, then one line per failed node made of its
                // NodeName followed by its Message.
                var list = new List<string>{ResourceStrings.NoDataPortConnections()};
                list.AddRange(NodeDataPorts.Where(ndp => ndp.HasError).Select( ndp => String.Format("{0} {1}", ndp.NodeName,ndp.Message)));

                SystemSetupWizardViewModel.MVVMServices.ShowValidationErrors(list, "");

                e.Cancel = true;
            }
            else
            {
                // Must run before the flow is created and run, because the flow works on the
                // values written into the ClusterContext.
                SaveConfigurationData();

                TaskRunner<ClusterContext> dataTask = _clusterSetupWorkflow.CreateDataNetworkFlow();
                // Run installs a TaskRunnerUI titled with the page title, returns its result and
                // always clears it afterwards.
                bool success = Run(dataTask, SystemSetupWizardModel.ClusterNodes,
                                          ResourceStrings.ClusterDataNetworkConfigurationPage_Title());

                if (!success)
                {
                    // There was a problem, do not navigate away from this page.
                    e.Cancel = true;
                }
                else
                {
                    // Do not show a user warning, go to next page.
                    e.Cancel = false;
                }
            }
            // clear any 'uncommitted' data changes on this page.
            if (e.Cancel)
                PopulateView();
        }

        /// <summary>
        /// Also called by SystemSetupPageViewModel.OnWizardBack without validation, so values
        /// entered are kept when going back. Each address is stored in the cluster config and
        /// registered with the wizard under its property name, with its display name.
        /// </summary>
        public override void SaveConfigurationData()
        {
            ClusterContext cluster = SystemSetupWizardModel.ClusterNodes;

            //persist to the context for the logic to work on.
            cluster.Config.VserverName = Vserver;
            cluster.Config.VserverPrimaryAddress = FirstAddress;
            SystemSetupWizardViewModel.AddIPAddress("FirstAddress", FirstAddress, GetDisplayName("FirstAddress"));
            cluster.Config.VserverNetworkMask = VSNetworkMask;
            SystemSetupWizardViewModel.AddIPAddress("VSNetworkMask", VSNetworkMask, GetDisplayName("VSNetworkMask"));
            cluster.Config.VserverGateway = VSGateway;
            SystemSetupWizardViewModel.AddIPAddress("VSGateway", VSGateway, GetDisplayName("VSGateway"));
            cluster.Config.VserverPassword = VSPassword;
        }

        /// <summary>
        /// Called by the base OnSetActive before WasActivated is set, so on the first visit it sees
        /// false and loads defaults. On later visits, including the re-population after a cancelled
        /// Next, the entered values are kept and only Vserver validation is triggered again.
        /// </summary>
        public override void PopulateView()
        {
            ClusterContext cluster = SystemSetupWizardModel.ClusterNodes;
            if (!WasActivated)
            {
                Vserver = String.Empty;
                FirstAddress = SystemSetupWizardViewModel.GetFirstAvailableIPAddress("IpAddress", 1);
                VSNetworkMask = cluster.Config.MgmtSubnetMask;
                VSGateway = cluster.Config.MgmtDefaultGateway;
                VSPassword = String.Empty;
                ConfirmVSPassword = String.Empty;
                // Drops any address still registered with the wizard under the "FirstAddress" key.
                SystemSetupWizardViewModel.RemoveIPAddress("FirstAddress");
            }
            else
            {
                TriggerValidation("Vserver");
            }
            // The rows are rebuilt at once and polling starts on every activation.
            UpdateDataPorts();
            StartTimer();
        }

        /// <summary>
        /// Rebuilds one row per node in order, passing main = true only for the first node (index
        /// 0). Example: if node B, which is not first, reports ports e0c and e0d, its row gets an
        /// empty ActiveDataPort and ConnectedPorts "e0c, e0d".
        /// </summary>
        internal void UpdateDataPorts()
        {
            NodeDataPorts.Clear();

            var nodeDataPorts = SystemSetupWizardModel.ClusterNodes.Nodes.Select(
                (n, i) => new NodeDataPorts(n, i == 0));
            foreach (var nodeDataPort in nodeDataPorts)
                NodeDataPorts.Add(nodeDataPort);

            // A single node without ports turns on the warning and switches the message.
            if (NodeDataPorts.Any(port => port.HasError))
            {
                DataPortWarningVisibility = Visibility.Visible;
                DataPortsMessage = ResourceStrings.NoDataPortConnections();
            }
            else
            {
                DataPortWarningVisibility = Visibility.Collapsed;
                DataPortsMessage = ResourceStrings.UseThesePorts();
            }
        }
        #endregion
    }

    /// <summary>
    /// One display row per cluster node. HasError marks a node that reported no data ports, and
    /// Message then carries the text shown for it.
    /// </summary>
    public class NodeDataPorts
    {
        /// <summary>
        /// With main true, the first port becomes ActiveDataPort and ConnectedPorts gets ", " plus
        /// each further port appended. With main false, ActiveDataPort stays empty and all ports go
        /// to ConnectedPorts, separated by ", ".
        /// </summary>
        public NodeDataPorts(ClusterNodeContext node, bool main)
        {
            string[] availPorts = node.DataPorts.Select(p => (string)p.Port).ToArray();
            // check if ports are available.
            NodeName = node.Name + ": ";
            if (availPorts.Any())
            {
                HasError = false;

                ActiveDataPort = (main) ? availPorts[0] : "";
                ConnectedPorts = (!main) ? availPorts[0] : "";
                for (int i = 1; i < availPorts.Length; i++)
                {
                    ConnectedPorts = ConnectedPorts + ", " + availPorts[i];
                }
            }
            else
            {
                HasError = true;
                Message = "no connections";
            }


        }

        /// <summary>
        /// Picks the single port at index as ActiveDataPort, and sets HasError when the node has
        /// fewer than index + 1 ports. NodeName and ConnectedPorts are not set here.
        /// </summary>
        public NodeDataPorts(ClusterNodeContext node, int index)
        {
            string[] availPorts = node.DataPorts.Select(p => (string)p.Port).ToArray();

            if (index < availPorts.Length)
            {
                HasError = false;
                ActiveDataPort = availPorts[index];
            }
            else
            {
                HasError = true;
                Message = "no connections";
            }
        }

        /// <summary>
        /// Sets every text property to empty except NodeName, which stays null.
        /// </summary>
        public NodeDataPorts()
        {
            HasError = false;
            Message = "";
            ActiveDataPort = "";
            ConnectedPorts = "";
        }

        public string NodeName
        {
            get;
            set;
        }

        public string ActiveDataPort
        {
            get;
            set;
        }

        public string ConnectedPorts
        {
            get;
            set;
        }

        public string Message
        {
            get; 
            set;
        }

        public bool HasError
        {
            get; 
            set; 
        }
    }
}
