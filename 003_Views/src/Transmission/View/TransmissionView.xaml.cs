using System.Windows;
using System.Windows.Controls;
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

    }
}
