/*
 * Dialog window around a MotionPointLoaderViewModel. The view model is given two callbacks: an
 * apply callback that sets DialogResult to true and closes, and a plain close callback. The view
 * model then becomes the DataContext.
 */
using BrareTra.Controls;
using System.Windows;
using System.Windows.Controls;
using Views.Motion.ViewModel;

namespace Views.Motion.View
{
    /// <summary>
    /// MotionPointLoaderView.xaml の相互作用ロジック
    /// </summary>
    public partial class MotionPointLoaderView
    {
        public MotionPointLoaderView(MotionPointLoaderViewModel content)
        {
            InitializeComponent();
            content.Initialize(
                OnApply,
                Close);
            DataContext = content;
        }

        private void OnApply()
        {
            DialogResult = true;
            Close();
        }

    }
}
