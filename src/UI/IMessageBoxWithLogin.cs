/*
 * A dialog that asks for a password and then reports the button that closed it.
 */
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    public interface IMessageBoxWithLogin
    {
        DialogResult Result { get; }
        DialogResult ShowDialog();
        string GetPassword();
    }
}
