// Stand-in for ComponentOne (C1.WPF): a plain stand-in deriving from HeaderedContentControl.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF
{
    /// <summary>
    /// A busy indicator with a header and IsActive; the stand-in shows an indeterminate bar.
    /// </summary>
    public class C1ProgressIndicator : HeaderedContentControl
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(C1ProgressIndicator), new PropertyMetadata(false));

        public C1ProgressIndicator()
        {
            Content = new ProgressBar { IsIndeterminate = true, Height = 8, MinWidth = 100 };
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }
    }
}
