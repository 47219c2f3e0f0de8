// Stand-in for ComponentOne (C1.WPF.DataGrid): a plain stand-in.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace C1.WPF.DataGrid
{
    /// <summary>
    /// A row of a C1DataGrid, at Index in its Rows.
    /// </summary>
    public class DataGridRow
    {
        internal DataGridRow(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }

    /// <summary>
    /// The rows of a C1DataGrid.
    /// </summary>
    public class DataGridRowCollection : ReadOnlyCollection<DataGridRow>
    {
        internal DataGridRowCollection(IList<DataGridRow> rows)
            : base(rows)
        {
        }
    }

    /// <summary>
    /// The cell of a row and a column.
    /// </summary>
    public class DataGridCell
    {
        internal DataGridCell(DataGridRow row, DataGridColumn column)
        {
            Row = row;
            Column = column;
        }

        public DataGridRow Row { get; }

        public DataGridColumn Column { get; }

        /// <summary>
        /// The element showing the cell; the stand-in draws no cells, so this is null.
        /// </summary>
        public Control Presenter { get; internal set; }
    }

    /// <summary>
    /// The selected cells of a C1DataGrid.
    /// </summary>
    public class DataGridSelection
    {
        private readonly List<DataGridCell> _cells = new List<DataGridCell>();

        public void Clear()
        {
            _cells.Clear();
        }

        public void Add(DataGridCell cell)
        {
            _cells.Add(cell);
        }
    }
}
