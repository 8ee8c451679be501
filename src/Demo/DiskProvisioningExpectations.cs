/*
 * Checks a disk provisioning view model against expected results and throws an Exception with a
 * message on the first mismatch. Validate reads every option from the cluster storage pool page
 * and requires one to be selected. For each LayoutExpectation, it finds the option with the same
 * radio text and compares visibility, enabled state and the per-node disk counts in its layouts.
 * LayoutExpectation is the plain record that holds one option's expected values.
 */
using System;
using System.Linq;
using System.Windows;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Demo
{
    public class DiskProvisioningExpectations
    {
        public DiskProvisioningExpectations(LayoutExpectation[] layoutExpectations, int @default)
        {
            Default = @default;
            LayoutExpectations = layoutExpectations;
        }

        public void Validate(DiskProvisioningViewModel viewModel)
        {
            var options = viewModel.ClusterStoragePoolConfigurationPageViewModel.GetAllOptions().ToList();
            // An option counts as selected when its Radio flag is set. Only the presence of a
            // selected option is checked, not which one it is.
            var option = options.FirstOrDefault(Op => Op.Radio);
            if (option == null)
            {
                throw new Exception("Nothing is selected");
            }

            foreach (LayoutExpectation t in LayoutExpectations)
            {
                // A local copy used by the lambda below, so each search uses this iteration's
                // expectation.
                var uut = t;
                var firstOption = options.FirstOrDefault(Op => Op.RadioText == uut.Name);
                if (firstOption == null)
                {
                    throw new Exception("First option is missing");
                }
                if (t.IsVisible != (firstOption.Visibility == Visibility.Visible))
                {
                    throw new Exception("Option visibility is incorrect");
                }
                if (t.IsEnabled != firstOption.Enabled)
                {
                    throw new Exception("Option IsEnabled is incorrect");
                }

                var layouts = firstOption.Layouts;
                for (int i = 0; i < layouts.Count; i++)
                {
                    var layout = layouts[i];
                    // A null Layout skips all count checks for this option. The length check below
                    // only runs when the option has at least one layout.
                    if (t.Layout == null) continue;
                    if (t.Layout.Length < 4)
                    {
                        throw new Exception("Wrong number of numbers");
                    }
                    // Layout[0..3] holds node 1's root, HDD spare, HDD parity and HDD data counts,
                    // compared against the current layout.
                    if (layout.DiskLayout.RootCount != t.Layout[0]
                        ||
                        layout.DiskLayout.HddSpareCount != t.Layout[1]
                        ||
                        layout.DiskLayout.HddParityCount != t.Layout[2]
                        ||
                        layout.DiskLayout.HddDataCount != t.Layout[3])
                    {
                        throw new Exception("First option, node1 numbers are incorrect");
                    }
                    // With 8 or more numbers, the next layout is taken as node 2 and compared
                    // against Layout[4..7]. A full check therefore moves i past both layouts of
                    // the pair.
                    if (t.Layout.Length < 8) continue;
                    i = i + 1;
                    layout = layouts[i];
                    if (layout.DiskLayout.RootCount != t.Layout[4]
                        ||
                        layout.DiskLayout.HddSpareCount != t.Layout[5]
                        ||
                        layout.DiskLayout.HddParityCount != t.Layout[6]
                        ||
                        layout.DiskLayout.HddDataCount != t.Layout[7])
                    {
                        throw new Exception("First option, node2 numbers are incorrect");
                    }
                    if (t.Layout.Length < 11) continue;
                    // Steps back to node 1's layout to compare its SSD spare, parity and data
                    // counts with Layout[8..10].
                    i = i - 1;
                    layout = layouts[i];
                    if (layout.DiskLayout.SsdSpareCount != t.Layout[8]
                        ||
                        layout.DiskLayout.SsdParityCount != t.Layout[9]
                        ||
                        layout.DiskLayout.SsdDataCount != t.Layout[10])
                    {
                        throw new Exception("First option, node1 numbers for SSD Disks, are incorrect");
                    }
                    if (t.Layout.Length < 14) continue;
                    // Returns to node 2 for Layout[11..13]. Worked example: with 2 layouts and 14
                    // numbers, i goes 0, 1, 0, 1, then the loop's increment makes it 2 and the
                    // loop ends.
                    i = i + 1;
                    layout = layouts[i];
                    if (layout.DiskLayout.SsdSpareCount != t.Layout[11]
                        ||
                        layout.DiskLayout.SsdParityCount != t.Layout[12]
                        ||
                        layout.DiskLayout.SsdDataCount != t.Layout[13])
                    {
                        throw new Exception("First option, node2 numbers for SSD Disks, are incorrect");
                    }
                }
            }
        }

        public int Default { get; set; }

        public LayoutExpectation[] LayoutExpectations { get; set; }
    }

    /// <summary>
    /// One option's expected state. Layout holds 4, 8, 11 or 14 counts in the order Validate reads
    /// them.
    /// </summary>
    public class LayoutExpectation
    {
        public LayoutExpectation(string name, bool isVisible, bool isEnabled, int[] layout)
        {
            Name = name;
            IsVisible = isVisible;
            IsEnabled = isEnabled;
            Layout = layout;
        }

        public string Name { get; set; }

        public bool IsVisible { get; set; }

        public bool IsEnabled { get; set; }

        public Int32[] Layout { get; set; }
    }
}
