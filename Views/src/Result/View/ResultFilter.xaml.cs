/*
 * A column filter for a C1 data grid with three switches, Ok, Warning and Ng, that choose which
 * result kinds stay visible. OnFilterOpened loads the switches from FilterValue, or turns all
 * three on when nothing is saved. It holds isOpened false during this, so loading causes no
 * filter. After that, each switch change replaces Filter with an empty DataGridFilterState and
 * announces it. OnFilterChanged then stores the three switches in a new ResultFilterValue, or
 * clears FilterValue when Filter is null.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using C1.WPF;
using C1.WPF.DataGrid;
using SyneRia.Extensions.Object;
using ModelService.Component.Result;

namespace Views.Result.View {
    /// <summary>
    /// ResultFilter.xaml の相互作用ロジック
    /// </summary>
    public partial class ResultFilter : UserControl, IResultListFilter, IDataGridFilterUnity, INotifyPropertyChanged {
        /// <summary>
        /// Keeps the switch settings between openings; null means no saved selection.
        /// </summary>
        public static readonly DependencyProperty FilterValueProperty = DependencyProperty.Register(
            "FilterValue", typeof(ResultFilterValue), typeof(ResultFilter)
        );

        /// <summary>
        /// フィルタ表示メニューを開いている
        /// </summary>
        private bool isOpened;


        /// <summary>
        /// Okを表示する
        /// </summary>
        private bool _ok;


        /// <summary>
        /// Warningを表示する
        /// </summary>
        private bool _warning;


        /// <summary>
        /// Ngを表示する
        /// </summary>
        private bool _ng;


        /// <summary>
        /// フィルタの検索条件
        /// </summary>
        DataGridFilterState _filter;


        /// <summary>
        /// FilterValueとフィルタ条件を結び付けるプロパティ
        /// </summary>
        public ResultFilterValue FilterValue {
            get { return (ResultFilterValue)GetValue(FilterValueProperty); }
            set { SetValue(FilterValueProperty, value); }
        }


        /// <summary>
        /// Okを表示する
        /// </summary>
        public bool Ok {
            get { return _ok; }

            set {
                // Unchanged values are ignored, so setting a switch to its current value neither
                // creates a filter nor notifies.
                if (_ok != value) {
                    _ok = value;

                    // Filter is replaced before Ok is announced, so listeners see the two changes
                    // in that order.
                    SetEmptyFilter();

                    RaisePropertyChanged("Ok");
                }
            }
        }

        /// <summary>
        /// Warningを表示する
        /// </summary>
        public bool Warning {
            get { return _warning; }

            set {
                if (_warning != value) {
                    _warning = value;

                    // Same pattern as Ok: a real change first replaces the filter, then announces
                    // the switch.
                    SetEmptyFilter();

                    RaisePropertyChanged("Warning");
                }
            }
        }

        /// <summary>
        /// Ngを表示する
        /// </summary>
        public bool Ng {
            get { return _ng; }

            set {
                if (_ng != value) {
                    _ng = value;

                    // Same pattern again for Ng.
                    SetEmptyFilter();

                    RaisePropertyChanged("Ng");
                }
            }
        }


        /// <summary>
        /// フィルタの検索条件
        /// </summary>
        public DataGridFilterState Filter {
            get { return _filter; }
            set {
                // Replaced and announced only when EqualsAllowNull reports a difference.
                if (!_filter.EqualsAllowNull(value)) {
                    _filter = value;
                    RaisePropertyChanged("Filter");
                }
            }
        }


        /// <summary>
        /// 初期化する
        /// </summary>
        public ResultFilter() {
            InitializeComponent();
        }

        /// <summary>
        /// プロパティ値変化イベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// プロパティの変化を知らせる
        /// </summary>
        /// <param name="propertyName">プロパティの名前</param>
        private void RaisePropertyChanged(string propertyName) {
            var e = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// フィルタメニューが開いた時
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        public void OnFilterOpened(object sender, DataGridColumnValueEventArgs<IDataGridFilter> e) {
            // Held false while the switches are loaded, so the assignments below leave Filter as
            // it is.
            isOpened = false;

            // Saved switches are restored; without a saved value, all three start on.
            if (FilterValue != null) {
                Ok = FilterValue.Ok;
                Warning = FilterValue.Warning;
                Ng = FilterValue.Ng;
            } else {
                Ok = true;
                Warning = true;
                Ng = true;
            }

            // Only after this point do switch changes create a filter.
            isOpened = true;
        }

        /// <summary>
        /// フィルタに変更があった時
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        public void OnFilterChanged(object sender, PropertyChangedEventArgs<DataGridFilterState> e) {
            // A cleared filter drops the saved switches. Otherwise the current settings are
            // captured: Ok on, Warning off and Ng on give ResultFilterValue(true, false, true).
            FilterValue = Filter != null ? new ResultFilterValue(Ok, Warning, Ng) : null;
        }

        /// <summary>
        /// KeyDownイベントを捕獲する
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            // Return is marked as handled, so it stops routing up the element tree.
            if (e.Key == Key.Return) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// FilterValueに値が入っているのにフィルタが空のときに作る
        /// </summary>
        private void SetEmptyFilter() {
            // Keeps OnFilterOpened from creating a filter while it loads the switches.
            if (isOpened) {
                // The state holds an empty FilterInfo list; the actual selection travels through
                // the switches into FilterValue in OnFilterChanged.
                Filter = new DataGridFilterState() { FilterInfo = new List<DataGridFilterInfo>() };
            }
        }
    }
}
