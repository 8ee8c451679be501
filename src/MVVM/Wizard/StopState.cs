namespace DataONTAP.SystemSetup.MVVM.Wizard
{
    [System.Flags]
    public enum StopState
    {
        Done = 0x1,
        Current = 0x2,
        ToDo = Done | Current,
        Disabled = 0x4
    }
}
