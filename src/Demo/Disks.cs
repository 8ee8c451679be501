/*
 * A view model for one row of disks under a Storage entry: a disk type, a count entered as text,
 * and a partitioning flag. The constructor copies the quiet flag, node count and disk type list
 * from the parent storage and its view model. It then defaults the type to SATA and sets
 * partitioning from the selected version. The DisksNumber setter parses the text into
 * DisksNumberInt and warns through message boxes unless Quiet is set. DeleteCommand removes the
 * row from its parent's collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Demo
{
    public class Disks : ViewModelBase
    {
        private DiskType _selectedDiskType;
        private bool _partitioned;
        private bool _partitionsEnabled;
        private string _disksNumber;
        /// <summary>
        /// The parsed form of DisksNumber. It is kept in step by the DisksNumber setter and is 0
        /// when the text is empty or unparsable.
        /// </summary>
        public int DisksNumberInt;


        public Disks(Storage parentViewModel)
        {
            ParentViewModel = parentViewModel;
            // Quiet and NodesNumberInt are copied before DisksNumber is assigned, because its
            // setter reads both.
            Quiet = parentViewModel.ParentViewModel.Quiet;
            NodesNumberInt = parentViewModel.NodesNumberInt;
            DiskTypes = parentViewModel.ParentViewModel.DiskTypes;
            // Becomes null if the parent's list has no type named "SATA".
            SelectedDiskType = DiskTypes.FirstOrDefault(Op => Op.Type == "SATA");
            DisksNumber = "";
            DisksNumberInt = 0;
            DeleteCommand = new RelayCommand(Delete);
            // Called last, so the default Partitioned value of false is checked against the
            // version.
            UpdatePartitionsEnabled(parentViewModel.ParentViewModel.SelectedVersion);
        }

        public RelayCommand DeleteCommand { get; set; }

        public void Delete()
        {
            ParentViewModel.Disks.Remove(this);
        }

        #region public properties

        public Storage ParentViewModel { get; set; }

        public bool Quiet { get; set; }

        public int NodesNumberInt { get; set; }

        public List<DiskType> DiskTypes { get; set; }

        public DiskType SelectedDiskType
        {
            get { return _selectedDiskType; }
            set { ChangeProperty(ref _selectedDiskType, value, "SelectedDiskType"); }
        }

        public bool Partitioned
        {
            get { return _partitioned; }
            set { ChangeProperty(ref _partitioned, value, "Partitioned"); }
        }

        /// <summary>
        /// Versions below Fs0 disable partitioning. The &amp;= keeps Partitioned true only while
        /// partitioning is enabled, so an older version also clears an existing selection.
        /// </summary>
        public void UpdatePartitionsEnabled(GaldalorVersion version)
        {
            PartitionsEnabled = version >= GaldalorVersion.Fs0;
            Partitioned &= PartitionsEnabled;
        }

        public bool PartitionsEnabled
        {
            get { return _partitionsEnabled; }
            set { ChangeProperty(ref _partitionsEnabled, value, "PartitionsEnabled"); }
        }

        public string DisksNumber
        {
            get { return _disksNumber; }
            // Change notification goes out first, so the raw text is stored and shown even when
            // parsing or the checks below fail.
            set
            {
                ChangeProperty(ref _disksNumber, value, "DisksNumber");
                if (string.IsNullOrEmpty(_disksNumber))
                {
                    DisksNumberInt = 0;
                    return;
                }
                // On failure, TryParse leaves DisksNumberInt at 0. Text such as "-3" parses
                // successfully, so it gets past this check.
                if (!int.TryParse(_disksNumber, out DisksNumberInt))
                {
                    if (!Quiet)
                        MessageBox.Show("Disk number must be non-negative integer");
                    return;
                }

                // Worked example: 7 disks on 2 nodes gives 7 % 2 = 1 and shows the warning, while
                // 8 disks do not. The value is kept either way.
                if (NodesNumberInt != 1)
                {
                    if (DisksNumberInt%NodesNumberInt != 0 && !Quiet)
                    {
                        MessageBox.Show("Aggregate recommender only works with disk number equally divided between all nodes");
                    }
                }
            }
        }
        #endregion
    }
}
