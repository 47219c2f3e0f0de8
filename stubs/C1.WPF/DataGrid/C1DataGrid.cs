// Stand-in for ComponentOne (C1.WPF.DataGrid): a plain stand-in deriving from Control. It keeps
// columns, the current cell, sort and filter states, but draws no cells and sorts or filters no
// items itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.DataGrid
{
    /// <summary>
    /// A data grid: one row per item of ItemsSource, and Columns.
    /// </summary>
    public class C1DataGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(C1DataGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty FrozenColumnCountProperty =
            DependencyProperty.Register("FrozenColumnCount", typeof(int), typeof(C1DataGrid),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty FrozenTopRowsCountProperty =
            DependencyProperty.Register("FrozenTopRowsCount", typeof(int), typeof(C1DataGrid), new PropertyMetadata(0));

        private readonly List<DataGridColumn> _sortedColumns = new List<DataGridColumn>();
        private DataGridRow _currentRow;
        private DataGridColumn _currentColumn;

        public event EventHandler<DataGridAutoGeneratingColumnEventArgs> AutoGeneratingColumn;

        public event EventHandler<DataGridFilterChangedEventArgs> FilterChanged;

        public event EventHandler<DataGridColumnValueEventArgs<IDataGridFilter>> FilterOpened;

        public event EventHandler<DataGridSortChangingEventArgs> SortChanging;

        public event EventHandler<DataGridSortChangedEventArgs> SortChanged;

        public event EventHandler<C1DragStartedEventArgs> ColumnHeaderDragStarted;

        public event EventHandler<DataGridColumnReorderingEventArgs> ColumnReordering;

        public event EventHandler<DataGridColumnEventArgs> ColumnReordered;

        public event EventHandler<DataGridColumnEventArgs> ColumnResized;

        public event EventHandler<DataGridColumnEventArgs> LoadedColumnHeaderPresenter;

        public event EventHandler<DataGridCellEventArgs> LoadedCellPresenter;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public int FrozenColumnCount
        {
            get { return (int)GetValue(FrozenColumnCountProperty); }
            set { SetValue(FrozenColumnCountProperty, value); }
        }

        public int FrozenTopRowsCount
        {
            get { return (int)GetValue(FrozenTopRowsCountProperty); }
            set { SetValue(FrozenTopRowsCountProperty, value); }
        }

        public DataGridColumnCollection Columns { get; } = new DataGridColumnCollection();

        /// <summary>
        /// One row for each item of ItemsSource as it is now.
        /// </summary>
        public DataGridRowCollection Rows =>
            new DataGridRowCollection((ItemsSource ?? new object[0]).Cast<object>().Select((item, i) => new DataGridRow(i)).ToList());

        public DataGridSelection Selection { get; } = new DataGridSelection();

        /// <summary>
        /// The cell of CurrentRow and CurrentColumn, or null while either is unset.
        /// </summary>
        public DataGridCell CurrentCell
        {
            get { return _currentRow != null && _currentColumn != null ? new DataGridCell(_currentRow, _currentColumn) : null; }
            set
            {
                _currentRow = value?.Row;
                _currentColumn = value?.Column;
            }
        }

        public DataGridRow CurrentRow
        {
            get { return _currentRow; }
            set { _currentRow = value; }
        }

        public DataGridColumn CurrentColumn
        {
            get { return _currentColumn; }
            set { _currentColumn = value; }
        }

        /// <summary>
        /// The area the grid shows its cells in.
        /// </summary>
        public Rect Viewport => new Rect(RenderSize);

        /// <summary>
        /// The columns that have a filter, in column order.
        /// </summary>
        public DataGridColumn[] FilteredColumns => Columns.Where(c => c.FilterState != null).ToArray();

        /// <summary>
        /// The sorted columns, in the order of the last SortBy.
        /// </summary>
        public DataGridColumn[] SortedColumns => _sortedColumns.ToArray();

        public DataGridCell GetCell(int row, int column)
        {
            return new DataGridCell(Rows[row], Columns[column]);
        }

        /// <summary>
        /// Brings the current cell into view; the stand-in draws no cells.
        /// </summary>
        public void ScrollIntoView()
        {
        }

        /// <summary>
        /// Redraws the given parts of the grid; the stand-in draws no cells.
        /// </summary>
        public void Refresh(params bool[] parts)
        {
        }

        /// <summary>
        /// Replaces the filters of all columns by the given ones.
        /// </summary>
        public void FilterBy(DataGridColumnValue<DataGridFilterState>[] filters)
        {
            foreach (var column in Columns)
            {
                column.FilterState = null;
            }
            foreach (var filter in filters)
            {
                filter.Column.FilterState = filter.Value;
            }
        }

        /// <summary>
        /// Replaces the sort by the given columns and directions, first key first.
        /// </summary>
        public void SortBy(params DataGridColumnValue<DataGridSortDirection>[] sorts)
        {
            foreach (var column in _sortedColumns)
            {
                column.SortState.Direction = DataGridSortDirection.None;
            }
            _sortedColumns.Clear();
            foreach (var sort in sorts.Where(s => s.Value != DataGridSortDirection.None))
            {
                sort.Column.SortState.Direction = sort.Value;
                _sortedColumns.Add(sort.Column);
            }
        }
    }
}
