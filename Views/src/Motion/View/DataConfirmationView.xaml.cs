/*
 * Window that shows a MotionPointData through data binding and closes itself when the command
 * handled by CloseWindow executes.
 */
using System.Windows;
using ModelService.Component.Motion;
using System.Windows.Input;

namespace Views.Motion.View
{
    /// <summary>
    /// DataConfirmationView.xaml の相互作用ロジック
    /// </summary>
    public partial class DataConfirmationView : Window
    {
        public DataConfirmationView(MotionPointData data)
        {
            InitializeComponent();
            // Every binding in the XAML resolves against the point data passed in.
            DataContext = data;
        }

        /// <summary>
        /// Closeのイベントハンドラ
        /// </summary>
        private void CloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
    }
}
