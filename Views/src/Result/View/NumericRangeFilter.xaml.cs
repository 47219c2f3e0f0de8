/*
 * A column filter for a C1 data grid that lets the user pick a lower and an upper bound over the
 * numeric values of that column. When the menu opens, OnFilterOpened sets the slider range from
 * Items and restores the bounds from FilterValue, or falls back to the full range. It holds
 * isOpened false during this, so the restore creates no filter. After that, each bound change
 * replaces Filter with an empty DataGridFilterState and announces it. OnFilterChanged then copies
 * the bounds into FilterValue, or clears FilterValue when Filter is null. The text properties
 * format and parse the bounds and keep them in order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using C1.WPF;
using C1.WPF.DataGrid;
using SyneRia.Extensions.Object;
using ModelService.Component.Result;
using ModelService.Exceptions;

namespace Views.Result.View {
    /// <summary>
    /// NumericRangeFilter.xaml の相互作用ロジック
    /// </summary>
    public partial class NumericRangeFilter : UserControl, IResultListFilter, IDataGridFilterUnity, INotifyPropertyChanged {
        /// <summary>
        /// Holds the chosen range between openings of the menu; OnFilterOpened reads it and
        /// OnFilterChanged rewrites it.
        /// </summary>
        public static readonly DependencyProperty FilterValueProperty = DependencyProperty.Register(
            "FilterValue", typeof(NumericRangeFilterValue), typeof(NumericRangeFilter)
        );
        /// <summary>
        /// A numeric format string spliced into the text of both bounds, for example "F2".
        /// </summary>
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register(
            "Format", typeof(string), typeof(NumericRangeFilter)
        );
        /// <summary>
        /// The source of the column values that set the slider range each time the menu opens.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register(
            "Items", typeof(IEnumerable<object>), typeof(NumericRangeFilter)
        );

        /// <summary>
        /// フィルタ表示メニューを開いているか
        /// </summary>
        private bool isOpened;


        /// <summary>
        /// 下限値
        /// </summary>
        private double _lowerValue;

        /// <summary>
        /// 上限値
        /// </summary>
        private double _upperValue;


        /// <summary>
        /// フィルタの検索条件
        /// </summary>
        DataGridFilterState _filter;


        /// <summary>
        /// FilterValueとフィルタ条件を結び付けるプロパティ
        /// </summary>
        public NumericRangeFilterValue FilterValue {
            get { return (NumericRangeFilterValue)GetValue(FilterValueProperty); }
            set { SetValue(FilterValueProperty, value); }
        }


        /// <summary>
        /// 値の書式
        /// </summary>
        public string Format {
            get { return (string)GetValue(FormatProperty); }
            set { SetValue(FormatProperty, value); }
        }

        /// <summary>
        /// フィルタ対象のプロパティから取得できる値のシーケンス
        /// DataGrid.ItemSourceを与える
        /// </summary>
        public IEnumerable<object> Items {
            get { return (IEnumerable<object>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// 下限値
        /// </summary>
        public double LowerValue {
            get { return _lowerValue; }

            set {
                // Assigning the same value does nothing, so no filter is created and no
                // notification is raised.
                if (_lowerValue != value) {
                    _lowerValue = value;

                    // Filter is replaced before LowerValue is announced, so listeners of
                    // LowerValue already see the new Filter.
                    SetEmptyFilter();

                    RaisePropertyChanged("LowerValue");
                    // The text form derives from LowerValue, so it is announced as well.
                    RaisePropertyChanged("LowerValueText");
                }
            }
        }

        /// <summary>
        /// 上限値
        /// </summary>
        public double UpperValue {
            get { return _upperValue; }

            set {
                if (_upperValue != value) {
                    _upperValue = value;

                    // Same order as in LowerValue: the filter first, then the value and its text.
                    SetEmptyFilter();

                    RaisePropertyChanged("UpperValue");
                    RaisePropertyChanged("UpperValueText");
                }
            }
        }

        /// <summary>
        /// 下限値の文字表現
        /// </summary>
        public string LowerValueText {
            get {
                // The composite format is built on every read; with Format "F1", a LowerValue of
                // 2.46 reads as "2.5".
                return String.Format("{0:" + Format + "}", LowerValue);
            }

            set {
                double newValue;
                // Text that fails to parse, falls below the slider minimum or exceeds UpperValue
                // is dropped, and LowerValue keeps its old value. With a range of 0 to 10 and an
                // UpperValue of 6, "4" is accepted and "7" is not.
                if (Double.TryParse(value, out newValue) &&
                    newValue >= slider.Minimum && newValue <= UpperValue) {
                    LowerValue = newValue;
                }
            }
        }

        /// <summary>
        /// 上限値の文字表現
        /// </summary>
        public string UpperValueText {
            get {
                return String.Format("{0:" + Format + "}", UpperValue);
            }

            set {
                double newValue;
                // Mirrors the lower check: the new upper bound must lie between LowerValue and the
                // slider maximum, so text entry never makes the two bounds cross.
                if (Double.TryParse(value, out newValue) &&
                    newValue >= LowerValue && newValue <= slider.Maximum) {
                    UpperValue = newValue;
                }
            }
        }


        /// <summary>
        /// フィルタの検索条件
        /// </summary>
        public DataGridFilterState Filter {
            get { return _filter; }
            set {
                // The new state is stored and announced only when EqualsAllowNull reports that it
                // differs from the current one.
                if (!_filter.EqualsAllowNull(value)) {
                    _filter = value;
                    RaisePropertyChanged("Filter");
                }
            }
        }


        /// <summary>
        /// 初期化する
        /// </summary>
        public NumericRangeFilter() {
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
            // Cleared first, so that restoring the bounds below does not count as a user edit and
            // leaves Filter untouched.
            isOpened = false;

            // Min and Max each enumerate the sequence. An empty Items gives a range of 0 to 0.
            // A null property value converts to 0.
            IEnumerable<double> values =
                Items.Select(item => Convert.ToDouble(item.GetPropertyValue(e.Column.FilterMemberPath)));

            slider.Minimum = values.DefaultIfEmpty().Min();
            slider.Maximum = values.DefaultIfEmpty().Max();

            // A saved range wins over the fresh column range. Without one, the full range is
            // selected: column values 3, 8 and 5 give the bounds 3 and 8.
            if (FilterValue != null) {
                LowerValue = FilterValue.LowerValue;
                UpperValue = FilterValue.UpperValue;
            } else {
                LowerValue = slider.Minimum;
                UpperValue = slider.Maximum;
            }

            // From here on, every change to a bound replaces Filter.
            isOpened = true;
        }

        /// <summary>
        /// フィルタに変更があった時
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        public void OnFilterChanged(object sender, PropertyChangedEventArgs<DataGridFilterState> e) {
            // A null Filter means the grid filter was cleared, so the saved range is dropped too.
            // Otherwise the current bounds are captured in a new NumericRangeFilterValue.
            FilterValue = Filter != null ? new NumericRangeFilterValue(LowerValue, UpperValue) : null;
        }

        /// <summary>
        /// KeyDownイベントを捕獲する
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            // Marking Return as handled stops the key press from routing further up the element
            // tree.
            if (e.Key == Key.Return) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// スライダーのTabナビゲーションをハンドリングする
        /// </summary>
        /// <param name="sender">イベントを発行したオブジェクト</param>
        /// <param name="e">イベントの引数</param>
        private void OnSliderPreviewKeyDown(object sender, KeyEventArgs e) {
            // Tab on the slider puts focus on prev or next and then moves it one more step in the
            // same direction, so focus lands beyond that neighbour; Shift+Tab goes backwards.
            if (e.Key == Key.Tab) {
                if (Keyboard.Modifiers == ModifierKeys.Shift) {
                    prev.Focus();
                    prev.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                } else {
                    next.Focus();
                    next.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                // Marked handled so the default Tab navigation does not move focus a second time.
                e.Handled = true;
            }
        }

        /// <summary>
        /// FilterValueに値が入っているのにフィルタが空のときに作る
        /// </summary>
        private void SetEmptyFilter() {
            // isOpened is false while the menu is being set up, so only user changes create a
            // filter.
            if (isOpened) {
                // The new state has an empty FilterInfo list; the range itself is carried by the
                // bounds, which OnFilterChanged copies into FilterValue.
                Filter = new DataGridFilterState() { FilterInfo = new List<DataGridFilterInfo>() };
            }
        }
    }
}
