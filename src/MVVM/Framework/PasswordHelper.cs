/*
 * Lets a PasswordBox take part in data binding through an attached Password property, and draws a
 * Caps Lock warning under the box that has focus. The first change of the property hooks focus and
 * change handlers onto the box. From then on, typing and losing focus copy the box's text into the
 * property and push it to the binding source, while values coming from the source are written into
 * the box. One static CurrentPasswordBox tracks focus. On focus, FollowCapsLock attaches a
 * PasswordAdorner and subscribes to the wizard's key events, so the warning follows the Caps Lock
 * state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DataONTAP.SystemSetup.MVVM.Wizard;

namespace DataONTAP.SystemSetup.MVVM.Framework
{
    public static class PasswordHelper
    {
        #region Attached property handlers

        /// <summary>
        /// Binds two-way by default, with LostFocus as the default update trigger. The null is the
        /// coerce callback, and true prohibits animation.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached(
            "Password", typeof (string), typeof (PasswordHelper),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnPasswordPropertyChanged, null, true, System.Windows.Data.UpdateSourceTrigger.LostFocus));

        /// <summary>
        /// Marks a box whose focus and change handlers are already hooked, so they are hooked once.
        /// </summary>
        private static readonly DependencyProperty _isAttachedProperty = DependencyProperty.RegisterAttached(
            "IsAttached", typeof (bool), typeof (PasswordHelper), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Marks a box already set up for Caps Lock tracking, so it gets one adorner and one
        /// subscription.
        /// </summary>
        private static readonly DependencyProperty _isWatchedProperty = DependencyProperty.RegisterAttached(
            "IsWatched", typeof (bool), typeof (PasswordHelper), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Holds the adorner created for a box, or null when no adorner layer was available.
        /// </summary>
        private static readonly DependencyProperty _passwordAdornerProperty =
            DependencyProperty.RegisterAttached("PasswordAdorner", typeof (PasswordAdorner), typeof (PasswordHelper),
                new PropertyMetadata(null));

        /// <summary>
        /// The focused password box, or null. Every box shares this single field, and the handlers
        /// show or redraw the warning through it.
        /// </summary>
        public static PasswordBox CurrentPasswordBox { get; private set; }

        public static string GetPassword(DependencyObject dp)
        {
            return (string) dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        private static bool GetIsAttached(DependencyObject dp)
        {
            return (bool) dp.GetValue(_isAttachedProperty);
        }

        private static void SetIsAttached(DependencyObject dp, bool value)
        {
            dp.SetValue(_isAttachedProperty, value);
        }

        private static bool GetIsWatched(DependencyObject dp)
        {
            return (bool) dp.GetValue(_isWatchedProperty);
        }

        private static void SetIsWatched(DependencyObject dp, bool value)
        {
            dp.SetValue(_isWatchedProperty, value);
        }

        private static PasswordAdorner GetPasswordAdorner(DependencyObject dp)
        {
            return (PasswordAdorner) dp.GetValue(_passwordAdornerProperty);
        }

        private static void SetPasswordAdorner(DependencyObject dp, PasswordAdorner value)
        {
            dp.SetValue(_passwordAdornerProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the effective value changes, so the handlers are hooked on the
        /// first such change. Any element other than a PasswordBox throws.
        /// </summary>
        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox == null)
            {
                throw new ArgumentException("Object should be PasswordBox", "sender");
            }

            if (!GetIsAttached(passwordBox))
            {
                passwordBox.LostFocus += PasswordLostFocus;
                passwordBox.GotFocus += PasswordGotFocus;
                passwordBox.PasswordChanged += PasswordChanged;
                SetIsAttached(passwordBox, true);
            }

            string newValue = (string) e.NewValue;
            // Skips the write when the box already holds the value, as happens when the value came
            // from the box itself through PasswordChanged. Writing it again would raise
            // PasswordChanged once more.
            if (!string.Equals(passwordBox.Password, newValue))
            {
                passwordBox.Password = (string) e.NewValue;
            }
        }

        /// <summary>
        /// Sets up a box once. The DataContext must be a PageViewModel, since any other type throws
        /// on the cast. With no DataContext or no wizard, the method returns before marking the
        /// box, so the setup is tried again on the next focus.
        /// </summary>
        private static void FollowCapsLock(PasswordBox passwordBox)
        {
            if (GetIsWatched(passwordBox))
            {
                return;
            }

            var pageViewModel = (PageViewModel) passwordBox.DataContext;
            if (pageViewModel == null || pageViewModel.WizardViewModel == null)
            {
                return;
            }

            var wizardViewModel = pageViewModel.WizardViewModel;

            // The handler is static and acts only on CurrentPasswordBox, so it needs no reference
            // to this particular box.
            wizardViewModel.WindowKeyPressed += WizardViewModel_KeyPressed;

            // AddAdorner returns null when no adorner layer exists; the handlers then skip it.
            SetPasswordAdorner(passwordBox, PasswordAdorner.AddAdorner(passwordBox, "Caps Lock is on"));

            SetIsWatched(passwordBox, true);
        }

        /// <summary>
        /// Reacts only to the Caps Lock key, and reads the toggle state from Console.CapsLock
        /// rather than flipping the warning on each press.
        /// </summary>
        private static void WizardViewModel_KeyPressed(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Capital && CurrentPasswordBox != null && GetPasswordAdorner(CurrentPasswordBox) != null)
            {
                GetPasswordAdorner(CurrentPasswordBox).Show(System.Console.CapsLock);
            }
        }

        /// <summary>
        /// Focus makes this box current, sets up Caps Lock tracking if needed, and shows the
        /// warning if Caps Lock is already on.
        /// </summary>
        private static void PasswordGotFocus(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                CurrentPasswordBox = passwordBox;
                FollowCapsLock(passwordBox);

                if (GetPasswordAdorner(CurrentPasswordBox) != null)
                {
                    GetPasswordAdorner(CurrentPasswordBox).Show(System.Console.CapsLock);
                }
            }
        }

        /// <summary>
        /// Hides the warning and clears the current box, then pushes the final text into the
        /// property and the binding source.
        /// </summary>
        private static void PasswordLostFocus(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                if (CurrentPasswordBox != null && GetPasswordAdorner(CurrentPasswordBox) != null)
                {
                    GetPasswordAdorner(CurrentPasswordBox).Show(false);
                }
                CurrentPasswordBox = null;

                SetPassword(passwordBox, passwordBox.Password);

                // Pushes the value to the source now; the ?. skips boxes that have no binding on
                // Password.
                passwordBox.GetBindingExpression(PasswordProperty)?.UpdateSource();

                // deal with not-changed password box
                passwordBox.GetBindingExpression(PasswordProperty)?.UpdateTarget();
            }
        }

        /// <summary>
        /// Runs on every keystroke, so the bound source is updated each time instead of waiting for
        /// the LostFocus trigger. It also redraws the warning of the current box.
        /// </summary>
        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;
            if (passwordBox != null)
            {
                if (CurrentPasswordBox != null && GetPasswordAdorner(CurrentPasswordBox) != null)
                {
                    GetPasswordAdorner(CurrentPasswordBox).InvalidateVisual();
                }

                SetPassword(passwordBox, passwordBox.Password);
                passwordBox.GetBindingExpression(PasswordProperty)?.UpdateSource();
            }
        }

        #endregion
    }

    /// <summary>
    /// Draws a Caps Lock warning box just below the adorned password box, and redraws when the
    /// box's focus, visibility or text changes.
    /// </summary>
    public class PasswordAdorner : Adorner
    {
        private string _warning;
        private readonly PasswordBox _passwordBox;

        /// <summary>
        /// Returns null when the box has no adorner layer above it in the visual tree, for example
        /// before it is loaded, so callers must check the result.
        /// </summary>
        public static PasswordAdorner AddAdorner(PasswordBox passwordBox, string hintText)
        {
            PasswordAdorner adorner;
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(passwordBox);
            if (layer != null)
            {
                adorner = new PasswordAdorner(passwordBox, hintText);
                layer.Add(adorner);
                return adorner;
            }
            return null;
        }

        public static void RemoveAdorner(PasswordBox passwordBox)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(passwordBox);
            if (layer != null)
            {
                var adorners = layer.GetAdorners(passwordBox).ToList();
                adorners.ForEach(layer.Remove);
            }
        }

        public PasswordAdorner(PasswordBox passwordBox, string warning) : base(passwordBox)
        {
            _passwordBox = passwordBox;
            _warning = warning;

            // Turning hit testing off lets clicks and mouse movement reach the controls under the
            // warning.
            IsHitTestVisible = false;

            // The box holds these handlers, and through them the adorner, for as long as the box
            // lives.
            passwordBox.GotFocus += (s, e) => InvalidateVisual();
            passwordBox.LostFocus += (s, e) => InvalidateVisual();
            passwordBox.IsVisibleChanged += (s, e) => InvalidateVisual();
            passwordBox.PasswordChanged += (s, e) => InvalidateVisual();
        }

        /// <summary>
        /// Reads the live Caps Lock state; OnRender draws nothing while it is false.
        /// </summary>
        public bool IsWarningNeded
        {
            get { return System.Console.CapsLock; }
        }

        public string Warning
        {
            get { return _warning; }
            set
            {
                _warning = value;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Hidden keeps the adorner's layout slot, unlike Collapsed; the redraw then shows the
        /// current Caps Lock state.
        /// </summary>
        public void Show(bool show)
        {
            Visibility = show ? Visibility.Visible : Visibility.Hidden;
            InvalidateVisual();
        }

        /// <summary>
        /// Draws nothing while Caps Lock is off or the box is not visible, so Show(true) alone does
        /// not bring up the warning.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            if (!IsWarningNeded || !AdornedElement.IsVisible)
            {
                base.OnRender(drawingContext);
                return;
            }

            // A fresh ToolTip is created only to supply the Foreground and Background brushes for
            // the text and the box.
            var toolTip = new ToolTip { Content = "" };

            var typeface = new System.Windows.Media.Typeface(_passwordBox.FontFamily, _passwordBox.FontStyle,
                _passwordBox.FontWeight, _passwordBox.FontStretch);
            var formattedText = new System.Windows.Media.FormattedText(_warning,
                System.Globalization.CultureInfo.CurrentCulture, _passwordBox.FlowDirection, typeface,
                _passwordBox.FontSize, toolTip.Foreground);

            // dimensions of the background
            var rectangle = new Rect(new Size(25 /*icon*/+ formattedText.Width + 6 /*padding*/, 22));
            // Places the box 20 units right of the password box's left edge, just under its bottom
            // edge. For text 100 units wide under a box 23 units high, the warning spans x 20 to
            // 151 and y 23 to 45.
            rectangle.Offset(20, AdornedElement.RenderSize.Height);

            // dimensions of the shadow under the background
            var waRectangle = rectangle;
            // In that example the shadow spans x 30 to 154 and y 29 to 48. It shows 3 units past
            // the right and bottom edges and is drawn first, so the box covers the rest.
            waRectangle.Offset(10, 6);
            waRectangle.Width -= 7;
            waRectangle.Height -= 3;

            // dimensions of the icon
            var waIcon = rectangle.TopLeft;
            // The 16 by 16 icon sits 3 units in from the top-left corner, inside the 25 units of
            // width set aside for it.
            waIcon.Offset(3, 3);
            var waIconRect = new Rect(waIcon, new Size(16, 16));

            // dimensions for the text
            var waWarning = rectangle.TopLeft;
            // The text starts just after the icon allowance, 6 units down.
            waWarning.Offset(25, 6);

            // draw everything
            drawingContext.DrawRectangle(System.Windows.Media.Brushes.LightGray, null, waRectangle);
            drawingContext.DrawRectangle(toolTip.Background,
                new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 0.25), rectangle);
            // Draws the system warning icon, converted through Dialog.GetSource.
            drawingContext.DrawImage(
                Dialog.GetSource(
                    System.Drawing.SystemIcons.Warning), waIconRect);
            drawingContext.DrawText(formattedText, waWarning);
        }
    }
}
