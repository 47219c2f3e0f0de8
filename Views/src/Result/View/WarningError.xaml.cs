/*
 * A message control whose IsWarning flag switches between a red message with a warning icon and a
 * black message with an information icon. ErrorIcon and ErrorMessage are plain string properties
 * that the inner panel binds to.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views.Result.View
{
    /// <summary>
    /// WarningError.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class WarningError : UserControl
    {
        #region Properties
        public static readonly DependencyProperty ErrorIconProperty = DependencyProperty.Register("ErrorIcon", typeof(string), typeof(WarningError), new UIPropertyMetadata(null));
        public string ErrorIcon
        {
            get { return (string)this.GetValue(ErrorIconProperty); }
            set { this.SetValue(ErrorIconProperty, value); }
        }

        public static readonly DependencyProperty ErrorMessageProperty = DependencyProperty.Register("ErrorMessage", typeof(string), typeof(WarningError), new UIPropertyMetadata(null));
        public string ErrorMessage
        {
            get { return (string)this.GetValue(ErrorMessageProperty); }
            set { this.SetValue(ErrorMessageProperty, value); }
        }

        public static readonly DependencyProperty IsWarningProperty = DependencyProperty.Register("IsWarning", typeof(bool), typeof(WarningError), new PropertyMetadata(false, OnIsWarningChanged));
        public bool IsWarning
        {
            get { return (bool)this.GetValue(IsWarningProperty); }
            set { this.SetValue(IsWarningProperty, value); }
        }
        #endregion
        #region Constructors
        public WarningError()
        {
            InitializeComponent();
            // Only the inner panel points at the control, so its bindings read the control's own
            // properties. The control's own DataContext stays free to inherit from its parent.
            this.panel.DataContext = this;
        }
        #endregion
        #region Methods
        /// <summary>
        /// The callback runs only when IsWarning actually changes, not for the default false, so
        /// the initial look comes from the XAML until the first change.
        /// </summary>
        private static void OnIsWarningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as WarningError;
            var isWarning = (bool)e.NewValue;

            if (isWarning)
            {
                control.WarningIcon.Visibility = Visibility.Visible;
                // Hidden rather than Collapsed keeps the icon's layout space, so swapping icons
                // does not shift the message.
                control.InformationIcon.Visibility = Visibility.Hidden;
                control.WarningMessage.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                control.WarningIcon.Visibility = Visibility.Hidden;
                control.InformationIcon.Visibility = Visibility.Visible;
                control.WarningMessage.Foreground = System.Windows.Media.Brushes.Black;
            }
        }
        #endregion
    }
}
