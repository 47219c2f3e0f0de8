/*
 * Code-behind of the result detail screen; apart from loading its markup, it only opens the
 * calculation process window on a button click.
 */
using System.Windows;
using System.Windows.Controls;
using C1.WPF.DataGrid;
using SyneRia.Localization;
using SyneRia.Core;
using ModelService.Component.Result;
using ModelService.Exceptions;
using BrareTra;
using BrareTra.UIKit;
using Views.Project;

namespace Views.Result.View {
    /// <summary>
    /// ResultDetailView.xaml の相互作用ロジック
    /// </summary>
    public partial class ResultDetailView : UserControl {
        public ResultDetailView() {
            InitializeComponent();
        }

        /// <summary>
        /// 計算過程を見る
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void ShowCalculationProcess_Click(object sender, RoutedEventArgs e) {
            // The factory lambda defers creating CalculationProcessView until WindowManager
            // invokes it.
            WindowManager.ShowOrActivate(() => new CalculationProcessView());
        }
    }
}
