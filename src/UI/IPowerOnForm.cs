/*
 * A modal form whose single member shows it and returns its DialogResult.
 */
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    public interface IPowerOnForm
    {
        DialogResult ShowDialog();
    }
}
