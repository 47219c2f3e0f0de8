using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ModelService.Component;
using Views.Common;
using BrareTraService.MMvvmLight;

namespace Views.Transmission.View
{
    /// <summary>
    /// TransmissionView.xaml の相互作用ロジック
    /// </summary>
    public partial class TransmissionView : UserControl
    {
        /// <summary>
        /// TransmissionViewの新規インスタンス
        /// </summary>
        public TransmissionView()
        {
            // This creates the named elements vData and vHelp, which are null before this call.
            this.InitializeComponent();
        }

        /// <summary>
        /// The input item being entered is the data context of the box that takes the focus; any
        /// other box leaves the pane to its help navigation.
        /// </summary>
        private void OnDataGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.vHelp.HelpContent = (e.NewFocus as FrameworkElement)?.DataContext as IElementHelp;
        }
    }
}
