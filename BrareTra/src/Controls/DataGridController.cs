/*
 * Makes the C1 grids found in the given sequence recompute their column widths. DataGrid columns
 * are forced to Auto, while FlexGrid data columns are auto-sized and its row header columns set to
 * Auto. Only objects directly in the sequence are examined, not their descendants, and the
 * sequence is enumerated twice, once per grid type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SyneRia.Extensions;

namespace BrareTra.Controls
{
    /// <summary>
    /// 表の幅を調整する関数を提供するクラスです。
    /// </summary>
    public static class DataGridController
    {
        /// <summary>
        /// コントロールの幅をリセットします。
        /// </summary>
        /// <param name="allControls">リセットするコントロール</param>
        public static void Reset(IEnumerable<DependencyObject> allControls)
        {
            // 列幅の再設定
            var dataGrids = allControls.OfType<C1.WPF.DataGrid.C1DataGrid>();

            dataGrids.ForEach(grid =>
            {
                grid.Columns.ForEach(column =>
                {
                    // Assigning a fixed 0 first means the Auto assignment below is always a change
                    // from another value, whatever width the column held before.
                    column.Width = new C1.WPF.DataGrid.DataGridLength(0);
                    column.Width = new C1.WPF.DataGrid.DataGridLength(0, C1.WPF.DataGrid.DataGridUnitType.Auto);
                });
            });

            var flexGrids = allControls.OfType<C1.WPF.FlexGrid.C1FlexGrid>();

            flexGrids.ForEach(grid =>
            {
                // Row header columns sit in RowHeaders.Columns, outside grid.Columns, so they are
                // sized separately below.
                grid.AutoSizeColumns(0, grid.Columns.Count, 10);

                // ヘッダー
                grid.RowHeaders.Columns.ForEach(
                    column => column.Width = new GridLength(0, GridUnitType.Auto));
            });
        }
    }
}
