/*
 * Code-behind for the drive selection user control; it only loads its XAML through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Views.DriveSelection.View
{
    /// <summary>
    /// DriveSelectionView.xaml の相互作用ロジック
    /// </summary>
    public partial class DriveSelectionView : UserControl
    {
        public DriveSelectionView()
        {
            InitializeComponent();
        }
    }
}
