/*
 * User control that shows a help item through its HelpContent dependency property. It shows
 * NaviText when no item is set and BindHelp when one is.
 */
using System.Windows;
using System.Windows.Controls;
using ModelService.Component;

namespace Views.HelpViewer.View
{
    /// <summary>
    /// HelpViewerView.xaml の相互作用ロジック
    /// </summary>
    public partial class HelpViewerView : UserControl
    {
        public static readonly DependencyProperty HelpContentProperty =
            DependencyProperty.Register("HelpContent", typeof(IHelp), typeof(HelpViewerView), new PropertyMetadata(null, OnHelpContentChanged));

        public IHelp HelpContent
        {
            get { return (IHelp)GetValue(HelpContentProperty); }
            set { SetValue(HelpContentProperty, value); }
        }

        private static void OnHelpContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var helpViewerView = (HelpViewerView)d;

            // The two visibilities are always opposite, so exactly one element shows. The callback
            // does not run for the null default, so these lines first take effect when HelpContent
            // is set.
            helpViewerView.NaviText.Visibility = (e.NewValue == null) ? Visibility.Visible : Visibility.Collapsed;
            helpViewerView.BindHelp.Visibility = (e.NewValue != null) ? Visibility.Visible : Visibility.Collapsed;
        }

        public HelpViewerView()
        {
            InitializeComponent();
        }
    }
}
