/*
 * Code-behind of the result list screen; it only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using SyneRia.Localization;

namespace Views.Result.View {
    /// <summary>
    /// ResultListView.xaml の相互作用ロジック
    /// </summary>
    public partial class ResultListView : UserControl {
        public ResultListView() {
            InitializeComponent();
        }
    }
}
