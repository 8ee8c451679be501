using DataONTAP.SystemSetup.MVVM.Framework;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// ViewModel for the power-on dialog.
    /// </summary>
    public class PowerOnViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Normal constructor, but note that constructor is the only one in this class.
        /// </summary>
        public PowerOnViewModel()
        {
        }
    }
}
