using System;
using System.Linq;

namespace BrareTra
{
    /// <summary>
    /// Text from the clipboard as a table of cells: rows split at line breaks, cells at tabs, as
    /// spreadsheets copy them. Short rows are filled with empty cells, so every row has
    /// ColumnCount cells.
    /// </summary>
    public class FlexGridPasteData
    {
        private readonly string[][] _cells;

        private FlexGridPasteData(string[][] cells)
        {
            _cells = cells;
        }

        /// <summary>Number of rows.</summary>
        public int RowCount => _cells.Length;

        /// <summary>Number of cells in the longest row.</summary>
        public int ColumnCount => _cells.Select(r => r.Length).DefaultIfEmpty(0).Max();

        /// <summary>The cells of one row.</summary>
        public string[] this[int row] => _cells[row];

        /// <summary>
        /// Reads the clipboard text. The line break after the last row, as spreadsheets add it,
        /// makes no row of its own, so empty text gives no rows.
        /// </summary>
        public static FlexGridPasteData GetClipboardData()
        {
            var text = System.Windows.Clipboard.GetText();
            var lines = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();
            if (lines.Last() == string.Empty)
            {
                lines.RemoveAt(lines.Count - 1);
            }

            var rows = lines.Select(l => l.Split('\t')).ToArray();
            var columnCount = rows.Select(r => r.Length).DefaultIfEmpty(0).Max();
            return new FlexGridPasteData(rows.Select(r => r.Concat(Enumerable.Repeat(string.Empty, columnCount - r.Length)).ToArray()).ToArray());
        }
    }
}
