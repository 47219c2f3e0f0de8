/*
 * Moves and selects the current cell of a C1DataGrid by arrow-style directions. MoveCurrentCell
 * puts the cursor on the first cell when none is current, and otherwise hands off to a row or
 * column offset helper. Horizontal moves wrap to the previous or next row at either end of the
 * visible column order. Each move returns whether the current cell changed, and SelectCurrentCell
 * then makes that cell the sole selection and scrolls to it.
 */
using System;
using System.Linq;
using System.Windows;
using C1.WPF.DataGrid;

namespace BrareTra.C1Controls
{
	public static class C1DataGridExtensions
	{
		/// <summary>
		/// 指定した方向にカレントセルを移動します。
		/// </summary>
		public static bool MoveCurrentCell(this C1DataGrid target, Direction dir)
		{
			// With no current cell, every direction lands on cell (0,0), and this counts as a move
			// only when the grid has at least one row and one column.
			if (target.CurrentCell == null)
			{
				if (target.Rows.Count > 0 && target.Columns.Count > 0)
				{
					target.CurrentCell = target.GetCell(0, 0);
					return true;
				}
				else
					return false;
			}

			switch (dir)
			{
				case Direction.Up:
					return OffsetCurrentRow(target, -1);
				case Direction.Down:
					return OffsetCurrentRow(target, 1);
				case Direction.Left:
					return OffsetCurrentColumn(target, -1);
				case Direction.Right:
					return OffsetCurrentColumn(target, 1);
			}

			// Reached only for a Direction value outside the four named members.
			return false;
		}

		/// <summary>
		/// カレントセルを選択して、その行が見えるようにスクロールします。
		/// </summary>
		public static void SelectCurrentCell(this C1DataGrid target)
		{
			if (target.CurrentCell == null)
				return;

			target.Selection.Clear();
			target.Selection.Add(target.CurrentCell);
			target.ScrollIntoView();
		}

		private static bool OffsetCurrentRow(this C1DataGrid target, int offset)
		{
			var newRow = target.CurrentRow.Index + offset;
			// Moving past the first or last row leaves the current row unchanged and reports
			// false.
			if (0 <= newRow && newRow < target.Rows.Count)
			{
				target.CurrentRow = target.Rows[newRow];
				return true;
			}
			else
				return false;
		}

		private static bool OffsetCurrentColumn(this C1DataGrid target, int offset)
		{
			// Columns are ranked by display order among visible ones, so hidden columns are
			// skipped and reordered columns are followed as shown.
			var cols = target.Columns
				.Where(col => col.Visibility == Visibility.Visible)
				.OrderBy(col => col.DisplayIndex)
				.ToArray();

			var newCol = Array.IndexOf(cols, target.CurrentColumn) + offset;
			// Example: at visible position 0, moving left gives -1. If a previous row exists, the
			// cursor goes to that row's last visible column; otherwise newCol stays -1 and the
			// method returns false.
			if (newCol < 0)
			{
				if (target.OffsetCurrentRow(-1))
					newCol = cols.Length - 1;
			}
			else if (newCol >= cols.Length)
			{
				if (target.OffsetCurrentRow(1))
					newCol = 0;
			}

			if (0 <= newCol && newCol < cols.Length)
			{
				target.CurrentColumn = cols[newCol];
				return true;
			}
			else
				return false;
		}

		public enum Direction
		{
			Up,
			Down,
			Left,
			Right,
		}
	}
}
