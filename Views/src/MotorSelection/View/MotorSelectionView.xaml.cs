/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Views.MotorSelection.View
{
    /// <summary>
    /// MotorSelectionView.xaml の相互作用ロジック
    /// </summary>
    public partial class MotorSelectionView : UserControl
    {
        public MotorSelectionView()
        {
            // Builds the elements declared in the markup.
            InitializeComponent();
        }
    }
}
