/*
 * Code-behind for a result detail panel whose only logic opens the multi-axis chart window. The
 * button handler hands the construction of that window to WindowManager.
 */
using BrareTra;
using System.Windows;
using System.Windows.Controls;

namespace Views.Result.View
{
    /// <summary>
    /// GroupResultDetailView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GroupResultDetailView : UserControl
    {
        #region Constructors
        public GroupResultDetailView()
        {
            InitializeComponent();
        }
        #endregion

        #region Events

        private void ShowMultiAxisChart_Click(object sender, RoutedEventArgs e)
        {
            // A factory lambda is passed instead of a ready instance, so WindowManager decides
            // whether a new MultiAxisChartView is created at all.
            WindowManager.ShowOrActivate<MultiAxisChartView>(() => new MultiAxisChartView());
        }

        #endregion
    }
}
