/*
 * Turns a C1FlexGrid selection into lists of visible row or column indices. The two corners of a
 * selection may come in either order, so each method orders them and walks from low to high,
 * dropping hidden rows or columns. A negative Row or Column means nothing is selected and gives an
 * empty list.
 */
namespace BrareTra.Extensions
{
    using C1.WPF.FlexGrid;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// <see cref="C1FlexGrid"/>の選択範囲を扱う拡張を行うクラスです。
    /// </summary>
    public static class C1FlexGridExtensions
    {
        /// <summary>
        /// 選択範囲内の表示されている行のインデックスを上から順に取得します。
        /// </summary>
        public static IEnumerable<int> VisibleAndSelectedRows(this C1FlexGrid grid)
        {
            if (grid.UnSelectedCells())
            {
                return Enumerable.Empty<int>();
            }

            var selection = grid.Selection;
            // Row may be larger than Row2; for example, Row 5 and Row2 2 give top 2 and bottom 5,
            // so Range(2, 4) covers rows 2 to 5.
            var top = Math.Min(selection.Row, selection.Row2);
            var bottom = Math.Max(selection.Row, selection.Row2);
            // ToArray evaluates the filter now, so later changes to the selection or to row
            // visibility do not alter the returned list.
            return Enumerable.Range(top, bottom - top + 1).Where(r => grid.Rows[r].Visible).ToArray();
        }

        /// <summary>
        /// 選択範囲内の表示されている列のインデックスを左から順に取得します。
        /// </summary>
        public static IEnumerable<int> VisibleAndSelectedCols(this C1FlexGrid grid)
        {
            if (grid.UnSelectedCells())
            {
                return Enumerable.Empty<int>();
            }

            var selection = grid.Selection;
            // Columns are ordered the same way, since Column may be larger than Column2.
            var left = Math.Min(selection.Column, selection.Column2);
            var right = Math.Max(selection.Column, selection.Column2);
            return Enumerable.Range(left, right - left + 1).Where(c => grid.Columns[c].Visible).ToArray();
        }

        /// <summary>
        /// 選択されているセルが無いかどうかを取得します。
        /// </summary>
        public static bool UnSelectedCells(this C1FlexGrid grid)
        {
            var selection = grid.Selection;
            // Either index below zero counts as no selection; Row2 and Column2 are not checked.
            return selection.Row < 0 || selection.Column < 0;
        }
    }
}
