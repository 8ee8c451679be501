using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.View.FullSteam;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using MVVM.Component;
using MVVM.Model;
using MVVM.Service;

namespace DataONTAP.SystemSetup.MVVM.View {
    /// <summary>
    /// FullSteamProtocolsPageView.xaml 的交互逻辑
    /// </summary>
    public partial class FullSteamProtocolsPageView : UserControl {
        /// <summary>
        /// Code-behind only loads the XAML; the protocol page carries no logic of its own here.
        /// </summary>
        public FullSteamProtocolsPageView() {
            InitializeComponent();
        }
    }
}
