using BrareTra.Extensions;
using C1.WPF.FlexGrid;
using System.Collections.Generic;
using System.Linq;

namespace BrareTra
{
    /// <summary>
    /// The grid cells a paste writes to, each row and column paired with its index in the pasted
    /// data. Hidden rows and columns are skipped.
    /// </summary>
    public class PasteRange
    {
        private PasteRange(IEnumerable<Index> rows, IEnumerable<Index> columns)
        {
            this.Rows = rows.ToArray();
            this.Columns = columns.ToArray();
        }

        /// <summary>Target rows.</summary>
        public IEnumerable<Index> Rows { get; }

        /// <summary>Target columns.</summary>
        public IEnumerable<Index> Columns { get; }

        /// <summary>
        /// With one selected cell, the data is pasted from that cell on, over as many visible rows
        /// and columns as it has (less at the grid's end). With more cells selected, it is pasted
        /// into the selected visible cells only, as far as the data reaches.
        /// </summary>
        public static PasteRange Create(C1FlexGrid grid, FlexGridPasteData data)
        {
            var selection = grid.Selection;
            var isSingleCell = selection.Row == selection.Row2 && selection.Column == selection.Column2;

            var rows = isSingleCell
                ? Enumerable.Range(selection.Row, grid.Rows.Count - selection.Row).Where(r => grid.Rows[r].Visible)
                : grid.VisibleAndSelectedRows();
            var columns = isSingleCell
                ? Enumerable.Range(selection.Column, grid.Columns.Count - selection.Column).Where(c => grid.Columns[c].Visible)
                : grid.VisibleAndSelectedCols();

            return new PasteRange(
                rows.Take(data.RowCount).Select((r, i) => new Index(r, i)),
                columns.Take(data.ColumnCount).Select((c, i) => new Index(c, i)));
        }

        /// <summary>
        /// The grid range from the first to the last target cell; an empty range when nothing is
        /// pasted.
        /// </summary>
        public CellRange ToCellRange()
        {
            if (!this.Rows.Any() || !this.Columns.Any())
            {
                return new CellRange(-1, -1, -1, -1);
            }

            return new CellRange(this.Rows.First().IndexForGrid, this.Columns.First().IndexForGrid, this.Rows.Last().IndexForGrid, this.Columns.Last().IndexForGrid);
        }

        /// <summary>
        /// A row or column of the grid and the matching row or column of the pasted data.
        /// </summary>
        public class Index
        {
            public Index(int indexForGrid, int indexForPasteRange)
            {
                this.IndexForGrid = indexForGrid;
                this.IndexForPasteRange = indexForPasteRange;
            }

            public int IndexForGrid { get; }

            public int IndexForPasteRange { get; }
        }
    }
}
