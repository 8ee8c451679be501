/*
 * Base form that gives every derived setup window the OEM icon.
 */
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    public class SystemSetupFormBase : Form
    {
        public SystemSetupFormBase()
        {
            Icon = OemInfo.AppIcon;
        }
    }
}
