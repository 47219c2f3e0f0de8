// Stand-in for ComponentOne (C1.WPF.DataGrid): a plain stand-in.
using System;
using System.ComponentModel;

namespace C1.WPF.DataGrid
{
    /// <summary>
    /// An event about a column.
    /// </summary>
    public class DataGridColumnEventArgs : EventArgs
    {
        public DataGridColumnEventArgs(DataGridColumn column)
        {
            Column = column;
        }

        public DataGridColumn Column { get; }
    }

    /// <summary>
    /// A column is about to move to TargetColumnIndex; Cancel keeps it where it is.
    /// </summary>
    public class DataGridColumnReorderingEventArgs : CancelEventArgs
    {
        public DataGridColumnReorderingEventArgs(DataGridColumn column, int targetColumnIndex)
        {
            Column = column;
            TargetColumnIndex = targetColumnIndex;
        }

        public DataGridColumn Column { get; }

        public int TargetColumnIndex { get; }
    }

    /// <summary>
    /// An event about a column and a value for it.
    /// </summary>
    public class DataGridColumnValueEventArgs<T> : EventArgs
    {
        public DataGridColumnValueEventArgs(DataGridColumn column, T value)
        {
            Column = column;
            Value = value;
        }

        public DataGridColumn Column { get; }

        public T Value { get; }
    }

    /// <summary>
    /// The sort is about to change to ChangingColumns; Cancel keeps the current sort.
    /// </summary>
    public class DataGridSortChangingEventArgs : CancelEventArgs
    {
        public DataGridSortChangingEventArgs(DataGridColumnValue<DataGridSortDirection>[] changingColumns)
        {
            ChangingColumns = changingColumns;
        }

        public DataGridColumnValue<DataGridSortDirection>[] ChangingColumns { get; }
    }

    /// <summary>
    /// The sort changed.
    /// </summary>
    public class DataGridSortChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The filter changed.
    /// </summary>
    public class DataGridFilterChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A cell's presenter was loaded.
    /// </summary>
    public class DataGridCellEventArgs : EventArgs
    {
        public DataGridCellEventArgs(DataGridCell cell)
        {
            Cell = cell;
        }

        public DataGridCell Cell { get; }
    }

    /// <summary>
    /// A column is being made for the item property Property.
    /// </summary>
    public class DataGridAutoGeneratingColumnEventArgs : EventArgs
    {
        public DataGridAutoGeneratingColumnEventArgs(DataGridColumn column, PropertyDescriptor property)
        {
            Column = column;
            Property = property;
        }

        public DataGridColumn Column { get; }

        public PropertyDescriptor Property { get; }
    }
}
