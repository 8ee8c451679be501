/*
 * Code-behind for a WPF view whose constructor only loads its XAML layout; the base type comes
 * from the XAML partial.
 */
using System.Windows;
using System.Windows.Controls;
using DataONTAP.SystemSetup.MVVM.ViewModel;

namespace DataONTAP.SystemSetup.MVVM.View {
	/// <summary>
	/// FullSteamSvmConfigurationPageView.xaml 的交互逻辑
	/// </summary>
	public partial class FullSteamSvmConfigurationPageView {
		public FullSteamSvmConfigurationPageView() {
			InitializeComponent();
		}
	}
}
