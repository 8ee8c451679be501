/*
 * Hosts the setup wizard window. On load it turns on layout rounding under .NET 4 or later. It
 * then measures every wizard page by placing each one in the Page host in turn, and fixes the
 * window size to the largest width and height seen. After that it swaps the hosted page on the
 * view model's SetActive event and closes when the view model's Close flag becomes true. By
 * Loaded, DataContext must be an ISystemSetupWizardViewModel that also implements
 * INotifyPropertyChanged, or the casts throw.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using DataONTAP.SystemSetup.MVVM.ViewModel;
using DataONTAP.SystemSetup.Wizard.UI;
using log4net;
using WindowsFormsUserControl = System.Windows.Forms.Control;
using UserControl = System.Windows.Controls.UserControl;

namespace DataONTAP.SystemSetup.MVVM.View
{
    /// <summary>
    /// Interaction logic for SystemSetupWizardView.xaml
    /// </summary>
    public partial class SystemSetupWizardView
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public SystemSetupWizardView()
        {
            InitializeComponent();

            Loaded += SystemSetupWizardView_Loaded;
        }
        private void SystemSetupWizardView_Loaded(object sender, RoutedEventArgs e)
        {
            UseLayoutRounding();
            SetWindowSize();
        }

        private void UseLayoutRounding()
        {
            try
            {
                // The property is set by reflection, so it is simply skipped when absent. Any
                // exception is logged at debug level and swallowed.
                if (Environment.Version.Major >= 4)
                {
                    _log.DebugFormat("Turning on UseLayoutRounding on .Net {0}", Environment.Version);
                    var prop = GetType().GetProperty("UseLayoutRounding");
                    if (prop != null) 
                        prop.SetValue(this, true, null);
                }
            }
            catch (Exception ex)
            {
                _log.DebugFormat("Unable to set UseLayoutRounding: {0}", ex.Message);
            }
        }

        private void SetWindowSize()
        {
            ISystemSetupWizardViewModel viewModel = (ISystemSetupWizardViewModel)DataContext;
            // WidthAndHeight makes the window resize to each inserted page, so ActualWidth and
            // ActualHeight report that page's fitted size.
            SizeToContent = SizeToContent.WidthAndHeight;

            double maxW = 0, maxH = 0;
            // Pages that are not WizardPage become null through "as" and are skipped. Example:
            // pages measuring 500x300 and 450x400 give maxW 500 and maxH 400.
            foreach (var view in from object page in viewModel.Pages select page as WizardPage)
            {
                if (view == null)
                    continue;
                Page.Child = view;
                // Forces a synchronous layout pass, so the actual size reflects the page just
                // inserted rather than the previous one.
                UpdateLayout();

                if (maxH < ActualHeight)
                    maxH = ActualHeight;
                if (maxW < ActualWidth)
                    maxW = ActualWidth;
            }
            foreach (var view in from object page in viewModel.SevenModePages select page as WizardPage)
            {
                if (view == null)
                    continue;
                Page.Child = view;
                UpdateLayout();

                if (maxH < ActualHeight)
                    maxH = ActualHeight;
                if (maxW < ActualWidth)
                    maxW = ActualWidth;
            }
            foreach (var view in from object page in viewModel.ClusterModePages select page as WizardPage)
            {
                if (view == null)
                    continue;
                Page.Child = view;
                UpdateLayout();

                if (maxH < ActualHeight)
                    maxH = ActualHeight;
                if (maxW < ActualWidth)
                    maxW = ActualWidth;
            }

            // The host is emptied and sizing switched to Manual, so the window keeps the measured
            // size. Setting the minimums equal to it stops the window from shrinking below the
            // largest page.
            Page.Child = null;
            SizeToContent = SizeToContent.Manual;
            Height = maxH;
            Width = maxW;

            MinHeight = maxH;
            MinWidth = maxW;

            // Page.Child stays null until SetActive next fires, so no page is shown before then.
            viewModel.SetActive += viewModel_SetActive;
            ((INotifyPropertyChanged)viewModel).PropertyChanged += viewModel_PropertyChanged;
        }

        private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The wizard is finished or cancelled when its Close flag becomes true.
            if (e.PropertyName == "Close" && ((ISystemSetupWizardViewModel)DataContext).Close)
                Close();
        }

        /// <summary>
        /// An ActivePage that is not a WizardPage leaves the host empty.
        /// </summary>
        private void viewModel_SetActive(object sender, EventArgs e)
        {
            ISystemSetupWizardViewModel viewModel = (ISystemSetupWizardViewModel)DataContext;
            Page.Child = viewModel.ActivePage as WizardPage;
        }
    }
}
