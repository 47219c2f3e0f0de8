// Stand-in for ComponentOne (C1.WPF.FlexGrid): a plain stand-in.
namespace C1.WPF.FlexGrid
{
    /// <summary>
    /// A block of cells from (Row, Column) to (Row2, Column2).
    /// </summary>
    public struct CellRange
    {
        public CellRange(int row, int column)
            : this(row, column, row, column)
        {
        }

        public CellRange(int row, int column, int row2, int column2)
        {
            Row = row;
            Column = column;
            Row2 = row2;
            Column2 = column2;
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public int Row2 { get; set; }

        public int Column2 { get; set; }

        /// <summary>
        /// False for a range that names no cell (a negative index).
        /// </summary>
        public bool IsValid => Row >= 0 && Column >= 0 && Row2 >= 0 && Column2 >= 0;
    }

    /// <summary>
    /// The part of the grid a cell belongs to.
    /// </summary>
    public enum CellType
    {
        None,
        Cell,
        ColumnHeader,
        RowHeader,
        TopLeft,
    }

    /// <summary>
    /// Which headers the grid shows.
    /// </summary>
    [System.Flags]
    public enum HeadersVisibility
    {
        Column = 1,
        Row = 2,
    }
}
