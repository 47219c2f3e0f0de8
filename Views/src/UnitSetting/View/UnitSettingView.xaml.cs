/*
 * Code-behind for a user control whose constructor only loads its markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Views.UnitSetting.View
{
    /// <summary>
    /// UnitSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class UnitSettingView : UserControl
    {
        public UnitSettingView()
        {
            InitializeComponent();
        }
    }
}
