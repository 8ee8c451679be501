/*
 * Shows a busy indicator by animating its SpinAngle dependency property from 0 to 360 degrees once
 * per second, repeating forever while the control is enabled. The constructor subscribes to
 * IsEnabledChanged and starts spinning at once if already enabled; the handler then starts or
 * stops it on each enabled transition. ControlSpinning keeps the running animation in
 * _spinAnimation, whose null state marks the spinner as stopped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DataONTAP.SystemSetup.MVVM.Control
{
    public class BusySpinner : System.Windows.Controls.Control
    {
        private const double SpinRate = 1.0;
        public const double Angle = 0;

        private const BusySpinnerDirection SpinDirection = BusySpinnerDirection.Clockwise;

        public static readonly DependencyProperty SpinAngleProperty =
            DependencyProperty.Register(
                "SpinAngle",
                typeof (double),
                typeof (BusySpinner),
                new FrameworkPropertyMetadata((double) 0));

        /// <summary>
        /// Non-null exactly while an animation is applied; ControlSpinning uses it to avoid
        /// rebuilding on start and to ignore a stop when nothing runs.
        /// </summary>
        private DoubleAnimation _spinAnimation;
        private Brush _leaderBrush = new SolidColorBrush(Colors.DarkGray);
        private Brush _tailBrush = new SolidColorBrush(Colors.LightGray);

        public BusySpinner()
            : base()
        {
            // Spinning starts here when the control begins enabled, and again on each IsEnabled
            // change from false to true.
            IsEnabledChanged += IsEnabledChangedHandler;
            if (IsEnabled)
            {
                ControlSpinning(true);
            }
        }

        private void IsEnabledChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (((bool) e.OldValue) == true && ((bool) e.NewValue) == false)
            {
                //stop spinner
                ControlSpinning(false);
            }
            else if (((bool) e.OldValue) == false && ((bool) e.NewValue) == true)
            {
                //start spinner
                ControlSpinning(true);
            }
        }

        public double SpinAngle
        {
            get { return (double) GetValue(SpinAngleProperty); }
            // Private setter: outside code can only read or bind to the angle, which
            // ControlSpinning resets and animates.
            private set { SetValue(SpinAngleProperty, value); }
        }

        private void ControlSpinning(bool flipSpin)
        {
            if (flipSpin)
            {
                if (_spinAnimation == null)
                {
                    // Resets the base value to 0 so the new animation runs 0 to 360, and the angle
                    // reads 0 again once the animation is removed.
                    SpinAngle = 0.0;
                    _spinAnimation = new DoubleAnimation
                                         {
                                             RepeatBehavior = RepeatBehavior.Forever,
                                             Duration = new Duration(System.TimeSpan.FromSeconds(SpinRate)),
                                             From = SpinAngle,
                                             To = SpinAngle + 360
                                         };
                }
            }
            else
            {
                if (_spinAnimation == null)
                {
                    return;
                }
                _spinAnimation = null;
            }
            // On stop this passes null, which removes the animation from SpinAngle; on a repeated
            // start it applies the stored animation again.
            BeginAnimation(SpinAngleProperty, _spinAnimation);
        }
    }
}
