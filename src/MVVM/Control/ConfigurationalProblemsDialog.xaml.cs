namespace DataONTAP.SystemSetup.MVVM.Control
{
    /// <summary>
    /// Represents an error dialog, used for the custom dialog box
    /// </summary>
    public partial class ConfigurationalProblemsDialog
    {

        /// <summary>
        /// Loads the XAML layout holding the scroll viewer.
        /// </summary>
        public ConfigurationalProblemsDialog()
        {
            InitializeComponent();
        }
    }
}
