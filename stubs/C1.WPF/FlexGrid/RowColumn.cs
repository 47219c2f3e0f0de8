// Stand-in for ComponentOne (C1.WPF.FlexGrid): a plain stand-in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;

namespace C1.WPF.FlexGrid
{
    /// <summary>
    /// A grid row; it keeps the values set into its cells, and otherwise shows its DataItem's
    /// property for a column bound to one.
    /// </summary>
    public class Row
    {
        private readonly Dictionary<Column, object> _values = new Dictionary<Column, object>();

        public object DataItem { get; set; }

        public double Height { get; set; } = double.NaN;

        public bool Visible { get; set; } = true;

        /// <summary>
        /// The cell's value in this row as text, or null when there is none.
        /// </summary>
        public string GetDataFormatted(Column column)
        {
            return this[column]?.ToString();
        }

        internal object this[Column column]
        {
            get
            {
                if (_values.TryGetValue(column, out var value))
                {
                    return value;
                }
                return DataItem != null && column.PropertyInfo != null ? column.PropertyInfo.GetValue(DataItem) : null;
            }
            set
            {
                _values[column] = value;
            }
        }
    }

    /// <summary>
    /// A grid column, bound to PropertyInfo of the rows' data items when that is set.
    /// </summary>
    public class Column
    {
        public Type DataType { get; set; } = typeof(object);

        public PropertyInfo PropertyInfo { get; set; }

        public GridLength Width { get; set; } = GridLength.Auto;

        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// The rows of a grid part.
    /// </summary>
    public class RowCollection : ObservableCollection<Row>
    {
    }

    /// <summary>
    /// The columns of a grid part; MinSize is the least width of each column.
    /// </summary>
    public class ColumnCollection : ObservableCollection<Column>
    {
        public double MinSize { get; set; }
    }
}
