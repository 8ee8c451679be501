/*
 * Drives a demo window that lets the user describe storage systems and disk batches, then runs the
 * system setup wizard's storage pool logic on them to show recommended aggregates. The window only
 * creates the view model. The view model holds the input collections and builds a fresh wizard
 * view model through SetupViewModels. On the recommend command it turns each system into a test
 * availability unit with root and spare disk details. It then hands the disk counts to the storage
 * pool page view model and lists the resulting aggregates per valid pool option in Aggregates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.Api.Cluster.Aggr;
using DataONTAP.SystemSetup.Service.ClusterMode;
using DataONTAP.SystemSetup.Tasks.ClusterMode;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Demo
{
	/// <summary>
	/// Interaction logic for DiskProvisioningView.xaml
	/// </summary>
	public partial class DiskProvisioningView : Window
	{
		public DiskProvisioningView()
		{
			InitializeComponent();
			// Passing false makes a shortage of root disks show a message box instead of throwing.
			DataContext = new DiskProvisioningViewModel(false);
		}
	}

	public class DiskProvisioningViewModel : DialogViewModelBase
	{
		public DiskProvisioningViewModel()
		{
		}

        /// <summary>
        /// Quiet makes a shortage of root disks throw instead of showing a message box.
        /// </summary>
        public DiskProvisioningViewModel(bool quiet)
		{
            Quiet = quiet;
			Nodes = new List<string> { "1", "2" };
			// Model names come from the supported model patterns with leading ^ characters
			// stripped; names starting with N are dropped and the rest are sorted.
			Systems = ControllerInfo.SupportedModels
				.Select((System.Text.RegularExpressions.Regex regEx) => { return regEx.ToString().TrimStart('^'); })
				.Where((string model) => { return !model.StartsWith("N"); }).ToList();
			Systems.Sort();
			DiskTypes = new List<DiskType>
				{
					new DiskType("300 GB FCAL"),
					new DiskType("450 GB FCAL"),
					new DiskType("600 GB FCAL"),
                    new DiskType("3 TB MSATA"),
                    new DiskType("4 TB MSATA"),
                    new DiskType("4 TB NL-SAS"),
					new DiskType("300 GB SAS"),
					new DiskType("450 GB SAS"),
					new DiskType("600 GB SAS"),
					new DiskType("900 GB SAS"),
					new DiskType("500 GB SATA"),
					new DiskType("1 TB SATA"),
					new DiskType("2 TB SATA"),
					new DiskType("3 TB SATA"),
					new DiskType("4 TB SATA"),
					new DiskType("5 TB SATA"),
					new DiskType("6 TB SATA"),
					new DiskType("100 GB SSD"),
					new DiskType("200 GB SSD"),
					new DiskType("800 GB SSD")					
				};
			Versions = new List<GaldalorVersion>
				{
					GaldalorVersion.Sn0,
					GaldalorVersion.Sn1,
					GaldalorVersion.Sn2,
					GaldalorVersion.Fs0,
					GaldalorVersion.Fs1
				};
			// This is set before StorageSystems exists, so the setter's null check skips the
			// partition update here.
			SelectedVersion = GaldalorVersion.Fs0;
			StorageSystems = new ObservableCollection<Storage> { new Storage(this) };
			Aggregates = new ObservableCollection<Aggregate>();
			// Creates the wizard view model so ClusterStoragePoolConfigurationPageViewModel is
			// non-null from the start, with its page collapsed.
			SetupViewModels();
			RecommendCommand = new RelayCommand(RecommendLayout);
			ExitCommand = new RelayCommand(Exit);
			AddSystemCommand = new RelayCommand(AddSystem);
			Errors = new ObservableCollection<string>();
		}

		private ISystemSetupWizardModel SystemSetupWizardModel { get; set; }
		private SystemSetupWizardViewModel SystemSetupWizardViewModel { get; set; }
		public ClusterStoragePoolConfigurationPageViewModel ClusterStoragePoolConfigurationPageViewModel { get; set; }

        public bool Quiet { get; private set; }

		private bool _close;
		public bool Close
		{
			get { return _close; }
			set { ChangeProperty(ref _close, value, "Close"); }
		}

		private ObservableCollection<Storage> _storageSystems;
		public ObservableCollection<Storage> StorageSystems
		{
			get
			{
				return _storageSystems;
			}
			set
			{
				ChangeProperty(ref _storageSystems, value, "StorageSystems");
			}
		}

		private List<DiskType> _diskTypes;
		public List<DiskType> DiskTypes
		{
			get
			{
				return _diskTypes;
			}
			set
			{
				ChangeProperty(ref _diskTypes, value, "DiskTypes");
			}
		}

		private List<string> _nodes;
		public List<string> Nodes
		{
			get
			{
				return _nodes;
			}
			set
			{
				ChangeProperty(ref _nodes, value, "Nodes");
			}
		}

		private List<string> _systems;
		public List<string> Systems
		{
			get
			{
				return _systems;
			}
			set
			{
				ChangeProperty(ref _systems, value, "Systems");
			}
		}

		private List<GaldalorVersion> _versions;
		public List<GaldalorVersion> Versions
		{
			get
			{
				return _versions;
			}
			set
			{
				ChangeProperty(ref _versions, value, "Versions");
			}
		}

		private ObservableCollection<Aggregate> _aggregates;
		public ObservableCollection<Aggregate> Aggregates
		{
			get { return _aggregates; }
			set { ChangeProperty(ref _aggregates, value, () => Aggregates); }
		}

		private GaldalorVersion _selectedVersion;
		public GaldalorVersion SelectedVersion
		{
			get
			{
				return _selectedVersion;
			}
			set
			{
				// Only on a real change, every disk batch of each system that has a batch list is
				// told the new version through UpdatePartitionsEnabled.
				if (ChangeProperty(ref _selectedVersion, value, "SelectedVersion"))
				{
					if (StorageSystems != null)
					{
						StorageSystems.Where(system => system.Disks != null).ToList().ForEach(storageSystem =>
						{
							storageSystem.Disks.ToList().ForEach(disks =>
							{
								disks.UpdatePartitionsEnabled(value);
							});
						});
					}
				}
			}
		}
		private ObservableCollection<string> _errors;
		public ObservableCollection<string> Errors
		{
			get
			{
				return _errors;
			}
			set
			{
				ChangeProperty(ref _errors, value, "Errors");
			}
		}

        /// <summary>
        /// Shown or thrown from RecommendLayout when the batch chosen for root disks cannot supply
        /// three disks per node.
        /// </summary>
        public static readonly StringResource NotEnoughDisks = "First batch of disks should be more or equal than 3*node numbers since we take 3 root disks from it for each node";

		private Visibility _layoutVisibility;
		public Visibility LayoutVisibility
		{
			get { return _layoutVisibility; }
			set { ChangeProperty(ref _layoutVisibility, value, "LayoutVisibility"); }
		}

		private string _info;
		public string Info
		{
			get { return _info; }
			set { ChangeProperty(ref _info, value, "Info"); }
		}

		public RelayCommand RecommendCommand { get; set; }
		public RelayCommand ExitCommand { get; set; }
		public RelayCommand AddSystemCommand { get; set; }

		/// <summary>
		/// New systems start with the Storage defaults and one empty batch.
		/// </summary>
		public void AddSystem()
		{
			StorageSystems.Add(new Storage(this));
		}

        public void SetupViewModels()
        {
            // A new wizard view model is built on every call, so each recommendation starts from
            // an empty cluster node list and a collapsed pool page; the model and pool page
            // references are refreshed from it.
            SystemSetupWizardViewModel = new SystemSetupWizardViewModel();
            SystemSetupWizardViewModel.SetClustered(true);
            SystemSetupWizardViewModel.RebuildSequenceMap();
             
            SystemSetupWizardModel = SystemSetupWizardViewModel.SystemSetupWizardModel;
             
            ClusterStoragePoolConfigurationPageViewModel = SystemSetupWizardViewModel.ClusterStoragePoolConfigurationPageViewModel;
            SystemSetupWizardModel.ClusterNodes.Nodes.Clear();
            ClusterStoragePoolConfigurationPageViewModel.PageVisibility = System.Windows.Visibility.Collapsed;
        }

		public void RecommendLayout()
		{
	        List<DiskDetails> aggrDiskLayouts = new List<DiskDetails>();
	   		List<AggrAttributes> aggrAggregates = new List<AggrAttributes>();

            SetupViewModels();

			// When every batch of every system has zero disks, or there are no systems, the pool
			// page is hidden and nothing is computed.
			if (StorageSystems.All(system => system.Disks.All(disks => disks.DisksNumberInt == 0)))
			{
				ClusterStoragePoolConfigurationPageViewModel.PageVisibility = Visibility.Collapsed;
				RaisePropertyChanged("ClusterStoragePoolConfigurationPageViewModel");
				return;
			}

			// Zero-count batches are removed first, then systems left without batches, directly
			// from the user's collections; each list is copied with ToList first because the
			// collections are modified while iterating.
			StorageSystems.Where(system => system.Disks.Any()).ToList().ForEach(
				system => system.Disks.Where(disks => disks.DisksNumberInt == 0).ToList().ForEach(
							disks => system.Disks.Remove(disks)));
			StorageSystems.Where(system => !system.Disks.Any()).ToList().ForEach(
				system => StorageSystems.Remove(system));

			foreach (Storage storageSystem in StorageSystems)
			{
		        List<DiskDetails> diskDetails = new List<DiskDetails>();
				List<AggrAttributes> aggrs = new List<AggrAttributes>();

                // Adds one availability unit with the requested node count, model and version to
                // the fresh cluster context.
                Helpers.AddTestUnit(SystemSetupWizardModel.ClusterNodes, storageSystem.NodeNamePrefix, storageSystem.NodesNumberInt, storageSystem.System, SelectedVersion);
				// a little bit artificial way to take last added availability unit we have just added
                AvailabilityUnit lastAvailabilityUnit = SystemSetupWizardModel.ClusterNodes.AvailabilityUnits.Last();

				// checking whether we have partitioned disks in this system
                bool partitioned = storageSystem.Disks.Any(batch => batch.Partitioned);

				// checking whether we have hybrid system ( both ssd and ordinary disks exist in system)
                bool mixed = storageSystem.Disks.Any(d => d.SelectedDiskType.Type != "SSD") &&
                             storageSystem.Disks.Any(d => d.SelectedDiskType.Type == "SSD");

				// choosing the disks to take root disks from. If disks are partitioned we don't take disks for root
				Disks rootDisks = partitioned? null : (mixed? storageSystem.Disks.FirstOrDefault(b => b.SelectedDiskType.Type != "SSD") :
                    	storageSystem.Disks.FirstOrDefault());

				// This is skipped when any batch is partitioned. Otherwise each node gets root
				// disk details for aggr0 and one root aggregate, and the root batch loses 3 disks
				// per node so spares come from what remains; for example, 24 disks on 2 nodes
				// leave 18.
				if (!partitioned && rootDisks != null)
				{
	                foreach (ClusterNodeContext node in lastAvailabilityUnit.Nodes)
	                {
		                diskDetails.AddRange(Helpers.CreateRootDisks("aggr0", node.Name, rootDisks.SelectedDiskType.Type, rootDisks.SelectedDiskType.Size));
		                aggrs.AddRange(Helpers.CreateAggregates(1, node.Name));
	                }
					// Calculating the number for disks left in the pool
                    rootDisks.DisksNumberInt -= lastAvailabilityUnit.Nodes.Count * 3;

					// Checking whether number of disk is sufficient. If not - there is something wrong and maybe definition of minimum number of disks
					// to be done in early on stage
	                if (rootDisks.DisksNumberInt < 0)
			        {
                        // In quiet mode the shortage throws; otherwise a message box is shown and
                        // the layout continues with the negative count.
                        if (Quiet) throw new Exception(NotEnoughDisks);
                        MessageBox.Show(NotEnoughDisks);
			        }
				}
	            // Each batch is split evenly across the unit's nodes by integer division, so 18
	            // disks on 2 nodes give 9 spares per node and any remainder is dropped;
	            // partitioned disks are reported 50 GB smaller, in the same 512-byte units.
	            foreach (Disks disks in storageSystem.Disks)
	            {
		            foreach (ClusterNodeContext node in lastAvailabilityUnit.Nodes)
		            {
			            IList<DiskDetails> disksNode = null;
			            if (disks.Partitioned)
				            disksNode = Helpers.CreateSpareDisks(disks.DisksNumberInt/lastAvailabilityUnit.Nodes.Count, node.Name,
				                                                 disks.SelectedDiskType.Type,
				                                                 disks.SelectedDiskType.Size - DiskType.RightSize( 50,"GB"),true);
			            else
				            disksNode = Helpers.CreateSpareDisks(disks.DisksNumberInt/lastAvailabilityUnit.Nodes.Count, node.Name,
				                                                 disks.SelectedDiskType.Type, disks.SelectedDiskType.Size);
			            diskDetails.AddRange(disksNode);
		            }
	            }
				// Restoring keeps the batch counts the user sees unchanged, so a later
				// recommendation subtracts from the full number again.
				if (!partitioned && rootDisks != null)
				{
					// Restoring the number of disks taken for root
					rootDisks.DisksNumberInt += lastAvailabilityUnit.Nodes.Count * 3;
				}
                // The unit's flash pool limit is the smallest limit among its nodes, and its disk
                // counts cover only this system's disks and aggregates.
                long aggrMaxFlashPoolCapacity = lastAvailabilityUnit.Nodes.Select(n => n.Info.MaxFlashPoolCapacity).Min();
                lastAvailabilityUnit.DiskCounts = new ClusterDiskCounts(diskDetails, aggrs, Helpers.MaxAggrCapacity) { MaxFlashPoolCapacity = aggrMaxFlashPoolCapacity };

		        aggrDiskLayouts.AddRange(diskDetails);
                aggrAggregates.AddRange(aggrs);
			}

            // The cluster-wide counts combine disk details and aggregates from all systems, after
            // each unit has received its own counts.
            SystemSetupWizardModel.ClusterNodes.DiskCounts = new ClusterDiskCounts(aggrDiskLayouts, aggrAggregates, Helpers.MaxAggrCapacity);

            // The pool page derives its configuration from those counts and is made visible, and
            // the aggregate table is then rebuilt from its valid options.
            ClusterStoragePoolConfigurationPageViewModel.DefineCurrentConfiguration();
			ClusterStoragePoolConfigurationPageViewModel.PageVisibility = Visibility.Visible;
			RaisePropertyChanged("ClusterStoragePoolConfigurationPageViewModel");
			FillOutAggregates();
			RaisePropertyChanged("Aggregates");
		}

		private void FillOutAggregates()
		{
            // Rows are rebuilt from scratch: for each valid pool option except the last one, a
            // blank spacer row and a row labelled with the option text come before that option's
            // aggregates.
            Aggregates.Clear();
            ClusterContext context = SystemSetupWizardModel.ClusterNodes;
            var tasks = new ClusterCreateAggregatesTask();
			List<ClusterStoragePoolConfigurationPageViewModel.PoolOption> validOptions = ClusterStoragePoolConfigurationPageViewModel.GetValidOptions();
			validOptions.Remove(validOptions.Last());
            foreach (ClusterStoragePoolConfigurationPageViewModel.PoolOption validOption in validOptions)
            {
                // The name counter restarts for every option and is passed by reference, so names
                // keep counting across all node layouts within one option.
                int index = 1;
				Aggregates.Add(new Aggregate("")); 
				Aggregates.Add(new Aggregate(validOption.RadioText));
				// Aggregate layouts per node come from the create aggregates task for the option's
				// setting, using the cluster context just built.
				List<IClusterDiskLayout> diskLayouts = tasks.GetDiskLayouts(context, validOption.Option);
                foreach (IClusterDiskLayout diskLayout in diskLayouts)
                {
                    string nodeName = diskLayout.NodeName;
                    IEnumerable<Aggregate> aggrsToAdd = diskLayout.AggregatesToCreate.Select(
						aggr => new Aggregate(ClusterCreateAggregatesTask.GenerateAggrName(context, aggr, ref index), nodeName, aggr));
                    Aggregates.AddRange(aggrsToAdd);
                }
            }
		}

		public void Exit()
		{
			// Exit only sets Close and raises its change notification.
			Close = true;
		}
	}
}
