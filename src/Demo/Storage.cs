/*
 * Holds one storage system entry of the demo form: node count, node name prefix, model, and a list
 * of disk batches that a command appends new batches to. Setting the node count as text updates
 * the parsed count, the list of node indexes and the count held by every batch.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.Demo
{
	public class Storage : ViewModelBase
	{
		public Storage(DiskProvisioningViewModel parentViewModel)
		{
			ParentViewModel = parentViewModel;
			Disks = new ObservableCollection<Disks>();
			NodeNumber = "2";
			NodeNamePrefix = "Node";
			System = "FAS2240";
			Disks.Add(new Disks(this));
			AddDisksCommand = new RelayCommand(AddDisks);
		}

		public DiskProvisioningViewModel ParentViewModel { get; set; }

		public RelayCommand AddDisksCommand { get; set; }

		public void AddDisks()
		{
			Disks.Add(new Disks(this));
		}

		private string _nodeNamePrefix;
		public string NodeNamePrefix
		{
			get { return _nodeNamePrefix; }
			set { ChangeProperty(ref _nodeNamePrefix, value, "NodeNamePrefix"); }
		}

		private string _system;
		public string System
		{
			get { return _system; }
			set { ChangeProperty(ref _system, value, "SelectedSystem"); }
		}

		/// <summary>
		/// This is the parsed node count read by the parent view model; it is left at 0 when the
		/// text does not parse, because TryParse zeroes its out argument.
		/// </summary>
		public int NodesNumberInt;
		private string _nodeNumber;
		public string NodeNumber
		{
			get { return _nodeNumber; }
			set
			{
				ChangeProperty(ref _nodeNumber, value, "NodeNumber");
				if (Int32.TryParse(_nodeNumber, out NodesNumberInt))
				{
					// A count of 3 yields the indexes "1", "2" and "3", formatted with the
					// invariant culture.
					NodeIndexes = Enumerable.Range(1, NodesNumberInt).Select(
            			num => num.ToString(global::System.Globalization.CultureInfo.InvariantCulture)).ToList();
					Disks.ToList().ForEach(disk => { disk.NodesNumberInt = NodesNumberInt; });
				}
			}
		}

		private List<string> _nodeIndexes;
		public List<string> NodeIndexes
		{
			get
			{
				return _nodeIndexes;
			}
			set
			{
				ChangeProperty(ref _nodeIndexes, value, "NodeIndexes");
			}
		}

		private ObservableCollection<Disks> _disks;
		public ObservableCollection<Disks> Disks
		{
			get { return _disks; }
			set { ChangeProperty(ref _disks, value, () => Disks); }
		}
	}
}
