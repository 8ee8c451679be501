/*
 * Maps Escape and Return in the EnterText box to routed commands that edit the license keys of the
 * page's view model. Return copies the typed text into EnterLicenseKeys and runs ApplyCommand,
 * while Escape empties EnterLicenseKeys. Two handlers show and hide tooltips.
 */
using DataONTAP.SystemSetup.MVVM.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for ClusterSupportConfigurationPageView.xaml
    /// </summary>
    public partial class ClusterSupportConfigurationPageView : UserControl
    {
        #region constructor

        public ClusterSupportConfigurationPageView()
        {
            InitializeComponent();
            // Every new instance replaces the shared static commands with fresh ones before
            // binding them here.
            this.CommandBindings.Add( new CommandBinding( ClearCommand = new RoutedCommand(), ClearText, CanExecute ) );
            this.CommandBindings.Add( new CommandBinding( EnterCommand = new RoutedCommand(), ChangeText, CanExecute ) );
            // These key bindings are on the text box, so the keys only fire the commands while it
            // has focus.
            EnterText.InputBindings.Add( new KeyBinding(ClearCommand, Key.Escape, ModifierKeys.None ) );
            EnterText.InputBindings.Add( new KeyBinding( EnterCommand, Key.Return, ModifierKeys.None ) );
        }

        #endregion constructor

        #region public method

        public void CanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        public void ClearText(object sender, ExecutedRoutedEventArgs args)
        {
            // The DataContext is cast directly, so the page's view model must already be set as
            // the DataContext.
            ClusterSupportConfigurationPageViewModel viewModel = (ClusterSupportConfigurationPageViewModel)(this.DataContext);

            viewModel.ClusterLicenseViewModel.EnterLicenseKeys = "";
        }

        public void ChangeText(object sender, ExecutedRoutedEventArgs args)
        {
            ClusterSupportConfigurationPageViewModel viewModel = ( ClusterSupportConfigurationPageViewModel )( this.DataContext );

            viewModel.ClusterLicenseViewModel.EnterLicenseKeys = EnterText.Text;

            // The typed text is stored before ApplyCommand runs with a null parameter.
            viewModel.ClusterLicenseViewModel.ApplyCommand.Execute( null );
        }

        #endregion public method

        #region property

        public static ICommand ClearCommand { get; set; }

        public static ICommand EnterCommand { get; set; }

        #endregion property

        #region private method

        // UIの文言にツールチップを表示する
        private void ShowToolTip( object sender, RoutedEventArgs e )
        {
            var element = sender as FrameworkElement;

            if ( element != null )
            {
                var tooltip = element.ToolTip as ToolTip;

                if ( tooltip != null )
                {
                    // The tooltip toggles, so a second trigger closes it. Elements without a
                    // ToolTip object are skipped.
                    tooltip.IsOpen = !tooltip.IsOpen;
                }
            }
        }

        // UIの文言が範囲外に離れたときにツールチップを削除する
        private void HideToolTip( object sender, MouseEventArgs e )
        {
            var element = sender as FrameworkElement;

            if ( element != null )
            {
                var tooltip = element.ToolTip as ToolTip;

                if ( tooltip != null )
                {
                    tooltip.IsOpen = false;
                }
            }
        }


        #endregion private method
    }
}
