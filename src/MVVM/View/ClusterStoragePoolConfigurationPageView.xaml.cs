/*
 * Code-behind for a user control that only builds its XAML content; any page behavior comes from
 * bindings.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;
using log4net;
using System.Windows;
using System.Windows.Controls;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for ClusterStoragePoolConfigurationPageView.xaml
    /// </summary>
    public partial class ClusterStoragePoolConfigurationPageView : UserControl
    {
        public ClusterStoragePoolConfigurationPageView()
        {
            InitializeComponent();
        }
    }
}
