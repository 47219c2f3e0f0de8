// Stand-in for ComponentOne (C1.WPF.FlexGrid): a plain stand-in deriving from Panel. It holds
// the cell values of one part of the grid but creates no cell elements.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.FlexGrid
{
    /// <summary>
    /// One part of a grid (cells, column headers, row headers or the top-left corner): its rows,
    /// its columns and the values of its cells.
    /// </summary>
    public class GridPanel : Panel
    {
        internal GridPanel(RowCollection rows, ColumnCollection columns)
        {
            Rows = rows;
            Columns = columns;
        }

        public RowCollection Rows { get; }

        public ColumnCollection Columns { get; }

        public object this[int row, int column]
        {
            get { return Rows[row][Columns[column]]; }
            set { Rows[row][Columns[column]] = value; }
        }

        /// <summary>
        /// The element showing the cell; the stand-in shows no cells, so this is null.
        /// </summary>
        public FrameworkElement GetCellElement(CellRange range)
        {
            return null;
        }
    }
}
