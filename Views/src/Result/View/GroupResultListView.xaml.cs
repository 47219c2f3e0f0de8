using System.Windows.Controls;

namespace Views.Result.View
{
    /// <summary>
    /// GroupResultListView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class GroupResultListView : UserControl
    {
        #region Constructors
        /// <summary>
        /// Holds no logic of its own; everything is defined in XAML.
        /// </summary>
        public GroupResultListView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
