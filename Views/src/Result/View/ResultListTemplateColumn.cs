/*
 * Adds bindable dependency properties to the grid's template column. Only two of them act on the
 * column here: a change to ColumnWidth sets Width and a change to IsVisible sets Visibility, each
 * through its static callback. ColumnIndex, IsExpanded and IsGroupHeader have no callback and only
 * hold their values; nothing in this class reads them.
 */
using System.Windows;
using C1.WPF.DataGrid;

namespace Views.Result.View
{
    /// <summary>
    /// 計算結果一覧の列です。列の幅、並び順、表示状態を計算結果一覧の列設定（ResultColumn）と結び付けます。
    /// Width and visibility follow the bound setting; the grid writes the column's display index
    /// back through ColumnIndex.
    /// </summary>
    public class ResultListTemplateColumn : DataGridTemplateColumn
    {
        /// <summary>
        /// The default is 0.0, which the callback would map to automatic width. WPF runs a change
        /// callback only when the value actually changes, so a column left at the default keeps the
        /// Width it started with.
        /// </summary>
        public static readonly DependencyProperty ColumnWidthProperty =
            DependencyProperty.Register(nameof(ColumnWidth), typeof(double), typeof(ResultListTemplateColumn), new PropertyMetadata(0.0, OnColumnWidthChanged));

        public static readonly DependencyProperty ColumnIndexProperty =
            DependencyProperty.Register(nameof(ColumnIndex), typeof(int), typeof(ResultListTemplateColumn), new PropertyMetadata(0));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(ResultListTemplateColumn), new PropertyMetadata(false));

        public static readonly DependencyProperty IsGroupHeaderProperty =
            DependencyProperty.Register(nameof(IsGroupHeader), typeof(bool), typeof(ResultListTemplateColumn), new PropertyMetadata(false));

        /// <summary>
        /// The default is true, and no callback runs for a default value, so a column keeps its
        /// starting Visibility until IsVisible actually changes.
        /// </summary>
        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(ResultListTemplateColumn), new PropertyMetadata(true, OnIsVisibleChanged));

        /// <summary>
        /// 列の幅（0 以下は自動）
        /// </summary>
        public double ColumnWidth
        {
            get { return (double)GetValue(ColumnWidthProperty); }
            set { SetValue(ColumnWidthProperty, value); }
        }

        /// <summary>
        /// 列の表示順
        /// </summary>
        public int ColumnIndex
        {
            get { return (int)GetValue(ColumnIndexProperty); }
            set { SetValue(ColumnIndexProperty, value); }
        }

        /// <summary>
        /// グループ見出しの列が展開されているか
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// グループ見出しの列か
        /// </summary>
        public bool IsGroupHeader
        {
            get { return (bool)GetValue(IsGroupHeaderProperty); }
            set { SetValue(IsGroupHeaderProperty, value); }
        }

        /// <summary>
        /// 列を表示するか
        /// </summary>
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        private static void OnColumnWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // For example, 120 gives a fixed width of 120, while 0 or -5 gives Auto. NaN also
            // fails the "> 0" test and becomes Auto.
            var width = (double)e.NewValue;
            ((ResultListTemplateColumn)d).Width = width > 0 ? new DataGridLength(width) : DataGridLength.Auto;
        }

        /// <summary>
        /// False maps to Collapsed, the only non-visible value this callback ever sets.
        /// </summary>
        private static void OnIsVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ResultListTemplateColumn)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
