/*
 * Decides cell merging for a FlexGrid by joining neighbours whose display text is equal. For each
 * range the grid asks about, it picks the row and column collections and the text reader of the
 * matching region. It then grows the range outward, first along the row and then along the column.
 * Data cells follow the configured merge mode, while header and corner regions always merge both
 * ways.
 */
using System;
using C1.WPF.FlexGrid;

namespace BrareTra.C1Controls
{
	public class SameNameMergeManager : IMergeManager
	{
		public SameNameMergeManager(MergeMode cellMergeMode)
		{
			this.CellMergeMode = cellMergeMode;
		}

		MergeMode CellMergeMode { get; }

		public CellRange GetMergedRange(C1FlexGrid grid, CellType cellType, CellRange rng)
		{
			if (cellType == CellType.Cell)
			{
				return GetSameNameMergedRange(
					grid.Rows, grid.Columns, rng,
					(r, c) => grid[r, c]?.ToString(),
					this.CellMergeMode);
			}
			else if (cellType == CellType.RowHeader)
			{
				return GetSameNameMergedRange(
					grid.RowHeaders.Rows, grid.RowHeaders.Columns, rng,
					(r, c) => grid.RowHeaders[r, c]?.ToString(),
					MergeMode.All);
			}
			else if (cellType == CellType.ColumnHeader)
			{
				return GetSameNameMergedRange(
					grid.ColumnHeaders.Rows, grid.ColumnHeaders.Columns, rng,
					(r, c) => grid.ColumnHeaders[r, c]?.ToString(),
					MergeMode.All);
			}
			else if (cellType == CellType.TopLeft)
			{
				return GetSameNameMergedRange(
					grid.TopLeftCells.Rows, grid.TopLeftCells.Columns, rng,
					(r, c) => grid.TopLeftCells[r, c]?.ToString(),
					MergeMode.All);
			}
			// Cell types other than the four handled regions are never merged.
			return rng;
		}

		private static CellRange GetSameNameMergedRange(RowCollection rows, ColumnCollection columns, CellRange rg, Func<int, int, string> getDataDisplay, MergeMode mergeMode)
		{
			// Growth stops at the first differing neighbour, so only contiguous runs merge. Null
			// texts compare equal, so adjacent empty cells merge too.
			if (mergeMode == MergeMode.All || mergeMode == MergeMode.Horizontal)
			{
				for (int i = rg.Column; i < columns.Count - 1; i++)
				{
					if (getDataDisplay(rg.Row, i) != getDataDisplay(rg.Row, i + 1))
						break;
					else
						rg.Column2 = i + 1;
				}
				for (int i = rg.Column; i > 0; i--)
				{
					if (getDataDisplay(rg.Row, i) != getDataDisplay(rg.Row, i - 1))
						break;
					else
						rg.Column = i - 1;
				}
			}
			// Vertical growth compares only rg.Column, which may already have moved left. Example:
			// in a row "A A B" queried at column 1, the range first widens to columns 0-1, then
			// rows are compared in column 0 only.
			if (mergeMode == MergeMode.All || mergeMode == MergeMode.Vertical)
			{
				for (int i = rg.Row; i < rows.Count - 1; i++)
				{
					if (getDataDisplay(i, rg.Column) != getDataDisplay(i + 1, rg.Column))
						break;
					else
						rg.Row2 = i + 1;
				}
				for (int i = rg.Row; i > 0; i--)
				{
					if (getDataDisplay(i, rg.Column) != getDataDisplay(i - 1, rg.Column))
						break;
					else
						rg.Row = i - 1;
				}
			}
			return rg;
		}
	}
}
