namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    /// <summary>
    /// Sets a delegate for handling wizard pages.
    /// </summary>
    public delegate void WizardPageEventHandler(object sender, WizardPageEventArgs e);
}
