/*
 * Sets up a disk provisioning view model from a fixed scenario of system, node count, disk counts
 * and partitioning flags. The constructor only stores the values. Apply then writes them into the
 * view model, replacing its first storage system with one holding an HDD entry and, when SSDs are
 * requested, an SSD entry.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Demo
{
    public class DiskProvisioningConfiguration
    {
        public DiskProvisioningConfiguration(string system, int nodesNumber, string diskType, int hddNumber,
            int ssdNumber, bool isHddPartitioned = false, bool isSsdPartitioned = false)
        {
            System = system;
            NodesNumber = nodesNumber;
            HddType = new DiskType(diskType);
            HddNumber = hddNumber;
            SsdNumber = ssdNumber;
            IsHddPartitioned = isHddPartitioned;
            IsSsdPartitioned = isSsdPartitioned;

        }
        /// <summary>
        /// Needs StorageSystems to already hold at least one element, because slot 0 is replaced by
        /// index rather than added.
        /// </summary>
        public void Apply(DiskProvisioningViewModel viewModel)
        {
            // NodesNumberInt is set in the initializer, before any Disks is built, because the
            // Disks constructor copies the node count from its parent storage.
            viewModel.StorageSystems[0] = new Storage(viewModel) {System = System, NodesNumberInt = NodesNumber};
            viewModel.StorageSystems[0].Disks = new ObservableCollection<Disks>();
            // The HDD entry is added even when HddNumber is 0. The count is written as an
            // invariant-culture string (24 becomes "24") and parsed back by the Disks setter,
            // which may warn when the count doesn't divide evenly between the nodes.
            viewModel.StorageSystems[0].Disks.Add(
                new Disks(viewModel.StorageSystems[0]) 
                { 
                    DisksNumber =  HddNumber.ToString(CultureInfo.InvariantCulture),
                    SelectedDiskType = HddType,
                    Partitioned = IsHddPartitioned
                });
            // With zero SSDs, no SSD entry exists at all, not even an entry with a count of 0.
            if (SsdNumber > 0)
            {
                viewModel.StorageSystems[0].Disks.Add(
                    new Disks(viewModel.StorageSystems[0]) 
                    { 
                        DisksNumber = SsdNumber.ToString(CultureInfo.InvariantCulture),
                        SelectedDiskType = new DiskType("100 GB SSD"),
                        Partitioned = IsSsdPartitioned                        
                    });
            }
        }

        public int NodesNumber { get; set; }

        public string System { get; set; }

        public DiskType HddType { get; set; }

        public int HddNumber { get; set; }

        public int SsdNumber { get; set; }

        public bool IsHddPartitioned { get; set; }

        public bool IsSsdPartitioned { get; set; }
    }
}
