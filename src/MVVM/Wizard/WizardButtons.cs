/*
 * Combinable bit flags for wizard buttons; None (0) means no button.
 */
namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    [System.Flags]
    public enum WizardButtons
    {
        None = 0,
        Back = 0x1,
        Next = 0x2,
        Finish = 0x4,
        Close = 0x8,
        Cancel = 0x10
    }
}
