// Stand-in for ComponentOne (C1.WPF.DataGrid): a plain stand-in for the column filter and sort
// model.
using System;
using System.Collections.Generic;

namespace C1.WPF.DataGrid
{
    /// <summary>
    /// How a condition joins the one before it. The stand-in's filters carry no conditions, so no
    /// value is named.
    /// </summary>
    public enum DataGridFilterCombination
    {
    }

    /// <summary>
    /// How a condition compares. The stand-in's filters carry no conditions, so no value is named.
    /// </summary>
    public enum DataGridFilterOperation
    {
    }

    /// <summary>
    /// What kind of filter a condition belongs to. The stand-in's filters carry no conditions, so
    /// no value is named.
    /// </summary>
    public enum DataGridFilterType
    {
    }

    /// <summary>
    /// One condition of a column filter.
    /// </summary>
    public class DataGridFilterInfo
    {
        public DataGridFilterCombination FilterCombination { get; set; }

        public DataGridFilterOperation FilterOperation { get; set; }

        public DataGridFilterType FilterType { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// The filter of a column: its conditions.
    /// </summary>
    public class DataGridFilterState
    {
        public List<DataGridFilterInfo> FilterInfo { get; set; }
    }

    /// <summary>
    /// Sort direction of a column; None for an unsorted column.
    /// </summary>
    public enum DataGridSortDirection
    {
        None,
        Ascending,
        Descending,
    }

    /// <summary>
    /// The sort of a column.
    /// </summary>
    public class DataGridSortState
    {
        public DataGridSortDirection Direction { get; set; }
    }

    /// <summary>
    /// A filter shown for a column.
    /// </summary>
    public interface IDataGridFilter
    {
    }

    /// <summary>
    /// A control that works as a column filter.
    /// </summary>
    public interface IDataGridFilterUnity
    {
    }

    /// <summary>
    /// A column paired with a value for it (a sort direction, a filter state, a filter).
    /// </summary>
    public class DataGridColumnValue<T>
    {
        public DataGridColumnValue(DataGridColumn column, T value)
        {
            Column = column;
            Value = value;
        }

        public DataGridColumn Column { get; }

        public T Value { get; }
    }

    /// <summary>
    /// A filter could not be applied.
    /// </summary>
    public class DataGridFilterException : Exception
    {
        public DataGridFilterException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// A cell edit could not be finished.
    /// </summary>
    public class DataGridFinalizeEditingException : Exception
    {
        public DataGridFinalizeEditingException(string message)
            : base(message)
        {
        }
    }
}
