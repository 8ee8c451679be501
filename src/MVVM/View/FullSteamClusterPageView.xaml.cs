/*
 * Code-behind that only loads the cluster page's XAML layout.
 */
using System.Windows.Controls;

namespace DataONTAP.SystemSetup.MVVM.View
{
    public partial class FullSteamClusterPageView : UserControl
    {
        public FullSteamClusterPageView()
        {
            InitializeComponent();
        }
    }
}
