/*
 * Code-behind for a WPF user control whose only logic is the constructor, which loads the
 * control's XAML-defined layout through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.View {
    /// <summary>
    /// FullSteamProtocolsPageView.xaml 的交互逻辑
    /// </summary>
    public partial class FullSteamProtocolsPageView : UserControl {
        public FullSteamProtocolsPageView() {
            InitializeComponent();
        }
    }
}
