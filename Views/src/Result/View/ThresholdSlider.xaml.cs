/*
 * A range slider for a lower and upper threshold, together with a tick bar that draws marks and
 * value labels. The slider's handle values are pushed to their binding sources only on key up,
 * mouse up, or when the main window is deactivated, and only when they differ from the control's
 * properties. On load the control sizes the slider from BaseWidth and the Minimum to Maximum span.
 * It registers for main window deactivation in the constructor and on load, and unregisters on
 * unload.
 */
using C1.WPF;
using BrareTraService.Component;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Views.Result.View
{
    /// <summary>
    /// ThresholdSlider.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ThresholdSlider : UserControl
    {
        #region Properties
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(ThresholdSlider));
        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(ThresholdSlider));
        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(ThresholdSlider));
        public double LowerValue
        {
            get { return (double)this.GetValue(LowerValueProperty); }
            set { this.SetValue(LowerValueProperty, value); }
        }

        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(ThresholdSlider));
        public double UpperValue
        {
            get { return (double)this.GetValue(UpperValueProperty); }
            set { this.SetValue(UpperValueProperty, value); }
        }

        /// <summary>
        /// Width in pixels for a span of 100 units; OnLoaded scales it by the actual span.
        /// </summary>
        public double BaseWidth { get; set; } = 100;
        #endregion
        #region Constructors
        public ThresholdSlider()
        {
            InitializeComponent();

            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            // Subscribed here as well as in OnLoaded, which removes and then re-adds the handler,
            // so repeated Loaded events leave a single subscription.
            Application.Current.MainWindow.Deactivated += OnDeactivated;
        }
        #endregion
        #region Events
        #region OnPreviewKeyDown
        /// <summary>
        /// Tab and Shift+Tab are taken over: focus jumps to the prev or next element and then moves
        /// one step beyond it. Handled stops the default tab navigation from running as well.
        /// </summary>
        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    prev.Focus();
                    prev.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
                else
                {
                    next.Focus();
                    next.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                e.Handled = true;
            }
        }
        #endregion
        #region OnPreviewKeyUp
        private void OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            this.UpdateValue();
        }
        #endregion
        #region OnPreviewMouseUp
        private void OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.UpdateValue();
        }
        #endregion
        #region OnLoaded
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Example: BaseWidth 100, Minimum 0, Maximum 50 gives 100 × 0.5 + 24 = 74 px. The tick
            // bar then gets 50 px, leaving 24 px outside the tick range.
            this.slider.Width = BaseWidth * ((this.Maximum - this.Minimum) / 100) + 24;
            this.tickBar.Width = this.slider.Width - 24;

            Application.Current.MainWindow.Deactivated -= OnDeactivated;
            Application.Current.MainWindow.Deactivated += OnDeactivated;
        }
        #endregion
        #region OnUnloaded
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Without this removal, the main window's event would keep the unloaded control alive
            // and keep calling UpdateValue on it.
            Application.Current.MainWindow.Deactivated -= OnDeactivated;
        }
        #endregion
        #region OnDeactivated
        private void OnDeactivated(object sender, EventArgs e)
        {
            this.UpdateValue();
        }
        #endregion
        #endregion
        #region Methods
        /// <summary>
        /// The write order follows the direction of the move. If the lower handle moved below the
        /// bound LowerValue, lower is written first; otherwise upper goes first. Example: source
        /// 20–40 and slider 50–70 writes upper 70 first, giving 20–70 and then 50–70, never the
        /// inverted 50–40.
        /// </summary>
        private void UpdateValue()
        {
            if (this.slider.LowerValue < this.LowerValue)
            {
                this.UpdateLowerValue();
                this.UpdateUpperValue();
            }
            else
            {
                this.UpdateUpperValue();
                this.UpdateLowerValue();
            }
        }
        private void UpdateLowerValue()
        {
            if(this.slider.LowerValue != this.LowerValue)
            {
                // UpdateSource copies the slider's current value to the bound source only when it
                // has changed, so an unchanged handle causes no write.
                this.slider.GetBindingExpression(C1RangeSlider.LowerValueProperty).UpdateSource();
            }
        }
        private void UpdateUpperValue()
        {
            if (this.slider.UpperValue != this.UpperValue)
            {
                this.slider.GetBindingExpression(C1RangeSlider.UpperValueProperty).UpdateSource();
            }
        }
        #endregion
    }
    #region ThresholdTickBar
    /// <summary>
    /// A tick bar that draws short marks every TickFrequency units and a text label every
    /// TickValueFrequency units.
    /// </summary>
    public class ThresholdTickBar : System.Windows.Controls.Primitives.TickBar
    {
        public static readonly DependencyProperty TickValueFrequencyProperty = DependencyProperty.Register("TickValueFrequency", typeof(double), typeof(ThresholdTickBar));
        public double TickValueFrequency
        {
            get { return (double)this.GetValue(TickValueFrequencyProperty); }
            set { this.SetValue(TickValueFrequencyProperty, value); }
        }

        #region Methods
        #region OnRender
        protected override void OnRender(DrawingContext dc)
        {
            // Pixels per unit. Example: ActualWidth 200 over Minimum 0 and Maximum 100 gives 2, so
            // the mark at 50 is drawn at x = 100.
            double width = this.ActualWidth / (Maximum - Minimum);

            Pen pen = new Pen(this.Fill, 1);
            for(double i = Minimum; i <= Maximum; i += TickFrequency)
            {
                dc.DrawLine(pen, new Point(width * i, 0), new Point(width * i, 2));
            }

            for(double i = Minimum; i <= Maximum; i += TickValueFrequency)
            {
                string tickValue = i.ToString();
                // Only the last label gets "%". With TickValueFrequency 25 and Maximum 100, 100 +
                // 25 exceeds the maximum, so the final label reads "100%".
                if(i + TickValueFrequency > Maximum)
                {
                    tickValue += "%";
                }
                FormattedText txt = new FormattedText(tickValue, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(SystemFonts.MessageFontFamily.Source), 10, Fill);
                // Shifting left by half the text width centers each label under its mark, 2 px
                // below the top where the marks end.
                dc.DrawText(txt, new Point(width * i - txt.Width / 2, 2));
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
