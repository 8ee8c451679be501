/*
 * Code-behind whose only job is loading the page's XAML layout.
 */
using log4net;
using System.Windows;
using System.Windows.Controls;

namespace DataONTAP.SystemSetup.MVVM.View
{
    public partial class ClusterNetworkConfigurationPageView : UserControl
    {
        public ClusterNetworkConfigurationPageView()
        {
            InitializeComponent();
        }
    }
}
