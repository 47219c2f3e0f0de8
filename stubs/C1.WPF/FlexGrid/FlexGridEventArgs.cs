// Stand-in for ComponentOne (C1.WPF.FlexGrid): a plain stand-in.
using System.ComponentModel;

namespace C1.WPF.FlexGrid
{
    /// <summary>
    /// A cancellable event about the cell at Row, Column.
    /// </summary>
    public class CellRangeEventArgs : CancelEventArgs
    {
        public CellRangeEventArgs(CellRange range)
        {
            Row = range.Row;
            Column = range.Column;
        }

        public int Row { get; }

        public int Column { get; }
    }

    /// <summary>
    /// A cell's editing is about to start; Cancel stops it.
    /// </summary>
    public class CellEditEventArgs : CellRangeEventArgs
    {
        public CellEditEventArgs(CellRange range)
            : base(range)
        {
        }
    }

    /// <summary>
    /// What lies at a point of the grid.
    /// </summary>
    public class HitTestInfo
    {
        public HitTestInfo(CellType cellType, int row, int column)
        {
            CellType = cellType;
            Row = row;
            Column = column;
        }

        public CellType CellType { get; }

        public int Row { get; }

        public int Column { get; }
    }
}
