/*
 * Code-behind that only builds the control's XAML-defined content.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for ClusterDataNetworkConfigurationPageView.xaml
    /// </summary>
    public partial class ClusterDataNetworkConfigurationPageView : UserControl
    {
        public ClusterDataNetworkConfigurationPageView()
        {
            // Loads the XAML layout; the class has no other logic or state.
            InitializeComponent();
        }
    }
}
