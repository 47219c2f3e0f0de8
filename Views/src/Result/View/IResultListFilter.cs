using System.ComponentModel;
using C1.WPF;
using C1.WPF.DataGrid;

namespace Views.Result.View
{
    /// <summary>
    /// Filter callbacks for result list columns; implementers also raise property change
    /// notifications so bindings can follow the filter state.
    /// </summary>
    internal interface IResultListFilter : IDataGridFilterUnity, INotifyPropertyChanged
    {
        /// <summary>
        /// フィルタが開いた時に呼ばれる
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        void OnFilterOpened(
            object sender,
            DataGridColumnValueEventArgs<IDataGridFilter> e);

        /// <summary>
        /// フィルタの設定が変わった時に呼ばれる
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント引数</param>
        void OnFilterChanged(
            object sender,
            PropertyChangedEventArgs<DataGridFilterState> e);
    }
}
