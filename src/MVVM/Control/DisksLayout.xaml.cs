/*
 * A WPF user control shows disk counts by category (root, HDD parity, spare and data, SSD data,
 * parity and spare) for up to two nodes and an unassigned pool. Three dependency properties each
 * hold a ClusterDiskLayout, and they bind two-way by default. Each property's change callback
 * copies the counts into DiskLayout child controls through UpdateBinding and sets labels and
 * visibility. It then calls ShowHeaders to show or collapse six SSD header elements. The last
 * callback to run decides header visibility, so the node 2 and unassigned callbacks also fold in
 * the other layouts' SSD counts, while node 1's callback looks only at its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DataONTAP.SystemSetup.Service.ClusterMode;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// Interaction logic for DisksLayout.xaml
    /// </summary>
    public partial class DisksLayout : UserControl
    {
        /// <summary>
        /// Metadata: default null, two-way binding by default, a change callback, no coerce
        /// callback, animation prohibited, and bound sources are updated on every property change.
        /// </summary>
        public static readonly DependencyProperty Node1DiskLayoutProperty =
            DependencyProperty.Register("Node1DiskLayout", typeof(ClusterDiskLayout), typeof(DisksLayout),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.
                                                                          BindsTwoWayByDefault,
                                                                      Node1DiskLayoutPropertyChanged, null, true,
                                                                      UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// Registered the same way as node 1, with its own callback that also shows or collapses
        /// the second node's label.
        /// </summary>
        public static readonly DependencyProperty Node2DiskLayoutProperty =
            DependencyProperty.Register("Node2DiskLayout", typeof(ClusterDiskLayout), typeof(DisksLayout),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.
                                                                          BindsTwoWayByDefault,
                                                                      Node2DiskLayoutPropertyChanged, null, true,
                                                                      UpdateSourceTrigger.PropertyChanged));

        /// <summary>
        /// Registered the same way; its callback fills the unassigned column, which shows only
        /// spare counts.
        /// </summary>
        public static readonly DependencyProperty UnassignedDiskLayoutProperty =
            DependencyProperty.Register("UnassignedDiskLayout", typeof(ClusterDiskLayout), typeof(DisksLayout),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.
                                                                          BindsTwoWayByDefault,
                                                                      UnassignedDiskLayoutPropertyChanged, null, true,
                                                                      UpdateSourceTrigger.PropertyChanged));

        public DisksLayout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// XAML bindings set the value through SetValue and bypass these wrappers, so all reaction
        /// logic lives in the static change callbacks, not in the setters.
        /// </summary>
        public ClusterDiskLayout Node1DiskLayout
        {
            get { return (ClusterDiskLayout) GetValue(Node1DiskLayoutProperty); }
            set { SetValue(Node1DiskLayoutProperty, value); }
        }

        public ClusterDiskLayout Node2DiskLayout
        {
            get { return (ClusterDiskLayout)GetValue(Node2DiskLayoutProperty); }
            set { SetValue(Node2DiskLayoutProperty, value); }
        }

        public ClusterDiskLayout UnassignedDiskLayout
        {
            get { return (ClusterDiskLayout)GetValue(UnassignedDiskLayoutProperty); }
            set { SetValue(UnassignedDiskLayoutProperty, value); }
        }

        private static void Node1DiskLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and gets the owner as a DependencyObject, so the cast
            // recovers the instance whose named children are updated.
            var layoutControl = d as DisksLayout;

            if (layoutControl == null)
            {
                return;
            }

            // Casting a null NewValue yields null without throwing, so the cast can safely come
            // before the null check.
            var diskLayout = (ClusterDiskLayout)e.NewValue;

            if (e.NewValue != null)
            {
                // The node 1 label is never hidden, and a null layout leaves all node 1 values as
                // they were.
                layoutControl.Node1.Content = diskLayout.NodeName;
                
                layoutControl.UpdateBinding(layoutControl.Root1, diskLayout.RootCount);
                layoutControl.UpdateBinding(layoutControl.Parity1, diskLayout.HddParityCount);
                layoutControl.UpdateBinding(layoutControl.Spare1, diskLayout.HddSpareCount);
                layoutControl.UpdateBinding(layoutControl.Data1, diskLayout.HddDataCount);
                layoutControl.UpdateBinding(layoutControl.Ssd1, diskLayout.SsdDataCount);
                layoutControl.UpdateBinding(layoutControl.SsdParity1, diskLayout.SsdParityCount);
                layoutControl.UpdateBinding(layoutControl.SsdSpare1, diskLayout.SsdSpareCount);

                // Only SSD data and spare counts decide visibility; SSD parity is not checked.
                // Example: data 0, spare 2 gives Visible, and data 0, spare 0 gives Collapsed.
                var ssdPresent = diskLayout.SsdDataCount > 0 || diskLayout.SsdSpareCount > 0 ? Visibility.Visible : Visibility.Collapsed;
                layoutControl.ShowHeaders(ssdPresent);
            }
        }

        private static void Node2DiskLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var layoutControl = d as DisksLayout;

            if (layoutControl == null)
            {
                return;
            }

            if (e.NewValue != null)
            {
                var diskLayout = (ClusterDiskLayout)e.NewValue;

                // The node 2 label is made visible here because a null value collapses it.
                layoutControl.Node2.Visibility = Visibility.Visible;
                layoutControl.Node2.Content = diskLayout.NodeName;

                layoutControl.UpdateBinding(layoutControl.Root2, diskLayout.RootCount);
                layoutControl.UpdateBinding(layoutControl.Parity2, diskLayout.HddParityCount);
                layoutControl.UpdateBinding(layoutControl.Spare2, diskLayout.HddSpareCount);
                layoutControl.UpdateBinding(layoutControl.Data2, diskLayout.HddDataCount);
                layoutControl.UpdateBinding(layoutControl.Ssd2, diskLayout.SsdDataCount);
                layoutControl.UpdateBinding(layoutControl.SsdParity2, diskLayout.SsdParityCount);
                layoutControl.UpdateBinding(layoutControl.SsdSpare2, diskLayout.SsdSpareCount);

                // Node1DiskLayout may still be null here. Node1's SSD counts are folded
                // in so that a node 2 without SSDs does not collapse headers that node 1 still
                // needs.
                var node1Layout = layoutControl.Node1DiskLayout;
                // Example: node 2 has 0 SSD data and 0 SSD spares while node 1 has 4 SSD data, so
                // the result is Visible.
                var ssdPresent = diskLayout.SsdDataCount > 0 || diskLayout.SsdSpareCount > 0 || (node1Layout != null && (node1Layout.SsdDataCount > 0 || node1Layout.SsdSpareCount > 0)) ? Visibility.Visible : Visibility.Collapsed;
                layoutControl.ShowHeaders(ssdPresent);

            }
            else
            {
                // Collapsed removes the label from layout. The node 2 count controls and the SSD
                // headers keep their last values.
                layoutControl.Node2.Visibility = Visibility.Collapsed;
            }
        }

        private static void UnassignedDiskLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var layoutControl = d as DisksLayout;

            if (layoutControl == null)
            {
                return;
            }

            var diskLayout = (ClusterDiskLayout)e.NewValue;

            if (e.NewValue != null)
            {
                layoutControl.Unassigned.Visibility = Visibility.Visible;

                // The unassigned column shows only spares, so every other category is forced to 0
                // and the layout's own counts for those categories are ignored.
                layoutControl.UpdateBinding(layoutControl.Root0, 0);
                layoutControl.UpdateBinding(layoutControl.Parity0, 0);
                layoutControl.UpdateBinding(layoutControl.Spare0, diskLayout.HddSpareCount);
                layoutControl.UpdateBinding(layoutControl.Data0, 0);
                layoutControl.UpdateBinding(layoutControl.Ssd0, 0);
                layoutControl.UpdateBinding(layoutControl.SsdParity0, 0);
                layoutControl.UpdateBinding(layoutControl.SsdSpare0, diskLayout.SsdSpareCount);

                // The SSD counts of both nodes are folded in so that an unassigned layout with no
                // SSD spares does not collapse headers that either node still needs.
                var node1Layout = layoutControl.Node1DiskLayout;
                var node2Layout = layoutControl.Node2DiskLayout;
                // Example: unassigned has 0 SSD spares, node 1 is null and node 2 has 1 SSD spare,
                // so the result is Visible. It is Collapsed only when none of the three shows
                // SSDs.
                var ssdPresent = diskLayout.SsdSpareCount > 0
                                 || (node1Layout != null && (node1Layout.SsdDataCount > 0 || node1Layout.SsdSpareCount > 0))
                                 || (node2Layout != null && (node2Layout.SsdDataCount > 0 || node2Layout.SsdSpareCount > 0))
                                     ? Visibility.Visible : Visibility.Collapsed;
                layoutControl.ShowHeaders(ssdPresent);
            }
            else
            {
                // Hidden keeps the element's space in layout, unlike the Collapsed used for node
                // 2.
                layoutControl.Unassigned.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// All six SSD headers always get the same visibility; no single header is switched on its
        /// own.
        /// </summary>
        private void ShowHeaders(Visibility visibility)
        {
            SsdHeader10.Visibility = visibility;
            SsdHeader20.Visibility = visibility;
            SsdHeader30.Visibility = visibility;

            SsdHeader1.Visibility = visibility;
            SsdHeader2.Visibility = visibility;
            SsdHeader3.Visibility = visibility;
        }

        /// <summary>
        /// The count is set directly on the child control. If DiskCount is data-bound, UpdateTarget
        /// then refreshes the target from the binding source, so the displayed value follows that
        /// source. With no binding, the expression is null and the count set here stays.
        /// </summary>
        public void UpdateBinding(DiskLayout layout, int count)
        {
            layout.DiskCount = count;

            BindingExpression bindingExpression = layout.GetBindingExpression(DiskLayout.DiskCountProperty);
            if (bindingExpression != null )
            {
                bindingExpression.UpdateTarget();
            }
        }
    }
}
