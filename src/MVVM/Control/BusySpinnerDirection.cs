/*
 * Chooses which way a busy spinner rotates: clockwise or counterclockwise.
 */
namespace DataONTAP.SystemSetup.MVVM.Control {
    public enum BusySpinnerDirection {
        Clockwise,
        CounterClockwise,
    }
}
