/*
 * Shows a DataView's table in a C1FlexGrid, turning the table's leading rows and columns into
 * multi-level column and row headers. The first ColHeaderRowNumber rows and RowHeaderColNumber
 * columns are routed to the column headers, row headers and top-left corner, and the rest to the
 * data area. Each text is passed through the translator on the way. SameNameMergeManager then
 * merges adjacent equal texts. The layout is rebuilt whenever rows load and when the translation
 * switcher fires; after each rebuild, rows whose every data cell equals HideRowTargetText are
 * hidden and sizes are re-fitted.
 */
using System.Data;
using System.Linq;
using System.Windows;
using C1.WPF.FlexGrid;
using SyneRia.Localization;
using BrareTra.Localization;

namespace BrareTra.C1Controls
{
	public class C1MultiHeaderFlexGrid : C1FlexGrid
	{
		/// <summary>
		/// Holds the switcher whose callback rebuilds the grid on a translation switch.
		/// </summary>
		TranslationSwitcher translationSwitcher;

		/// <summary>
		/// Number of leading table columns that become row-header columns instead of data columns.
		/// </summary>
		public static readonly DependencyProperty RowHeaderColNumberProperty =
			DependencyProperty.Register(
				"RowHeaderColNumber",
				typeof(int),
				typeof(C1MultiHeaderFlexGrid),
				new PropertyMetadata(0));
		public int RowHeaderColNumber
		{
			get => (int)GetValue(RowHeaderColNumberProperty);
			set => SetValue(RowHeaderColNumberProperty, value);
		}

		/// <summary>
		/// Number of leading table rows that become column-header rows instead of data rows.
		/// </summary>
		public static readonly DependencyProperty ColHeaderRowNumberProperty =
			DependencyProperty.Register(
				"ColHeaderRowNumber",
				typeof(int),
				typeof(C1MultiHeaderFlexGrid),
				new PropertyMetadata(0));
		public int ColHeaderRowNumber
		{
			get => (int)GetValue(ColHeaderRowNumberProperty);
			set => SetValue(ColHeaderRowNumberProperty, value);
		}

		/// <summary>
		/// A data row is hidden when every data column's formatted text equals this value; an empty
		/// value turns hiding off.
		/// </summary>
		public static readonly DependencyProperty HideRowTargetTextProperty =
			DependencyProperty.Register(
				"HideRowTargetText",
				typeof(string),
				typeof(C1MultiHeaderFlexGrid),
				new PropertyMetadata(string.Empty));
		public string HideRowTargetText
		{
			get => (string)GetValue(HideRowTargetTextProperty);
			set => SetValue(HideRowTargetTextProperty, value);
		}

		/// <summary>
		/// Merge direction for data cells only; the header and top-left regions always merge both
		/// ways.
		/// </summary>
		public static readonly DependencyProperty CellMergeModeProperty =
			DependencyProperty.Register(
				"CellMergeMode",
				typeof(MergeMode),
				typeof(C1MultiHeaderFlexGrid),
				new PropertyMetadata(MergeMode.All));
		public MergeMode CellMergeMode
		{
			get => (MergeMode)GetValue(CellMergeModeProperty);
			set => SetValue(CellMergeModeProperty, value);
		}

		public static readonly DependencyProperty RowHeaderMinWidthProperty =
			DependencyProperty.Register(
				"RowHeaderMinWidth",
				typeof(double),
				typeof(C1MultiHeaderFlexGrid),
				new PropertyMetadata(0.0));
		public double RowHeaderMinWidth
		{
			get => (double)GetValue(RowHeaderMinWidthProperty);
			set => SetValue(RowHeaderMinWidthProperty, value);
		}

		public static readonly DependencyProperty CellMinWidthProperty =
			DependencyProperty.Register(
				"CellMinWidth",
				typeof(double),
				typeof(C1MultiHeaderFlexGrid),
				new PropertyMetadata(0.0));
		public double CellMinWidth
		{
			get => (double)GetValue(CellMinWidthProperty);
			set => SetValue(CellMinWidthProperty, value);
		}

		public C1MultiHeaderFlexGrid()
		{
			// Columns are built by hand in CreateFlexGrid from the shape of the table.
			AutoGenerateColumns = false;
			Loaded += (s1, e1) => AdjustAutoSize();
			// The rebuild runs only for DataView sources, because CreateFlexGrid reads its table
			// from one.
			this.translationSwitcher = new TranslationSwitcher(() => { if (ItemsSource is DataView) CreateFlexGrid(); });
		}

		protected override void OnLoadedRows(System.EventArgs e)
		{
			base.OnLoadedRows(e);

			RowHeaders.Columns.MinSize = RowHeaderMinWidth;
			Columns.MinSize = CellMinWidth;

			// After base loading, the grid's own rows and columns are discarded and rebuilt from
			// the table.
			CreateFlexGrid();
		}

		private void CreateFlexGrid()
		{
			// Reads the whole underlying Table of the DataView rather than the view's own row
			// order.
			var baseTable = (ItemsSource as DataView).Table;

			// TopLeftCellの作成
			this.HeadersVisibility = HeadersVisibility.Row | HeadersVisibility.Column;
			this.MergeManager = new SameNameMergeManager(this.CellMergeMode);
			// Clearing every region first lets repeated calls, such as after a language switch,
			// start from an empty layout.
			this.RowHeaders.Columns.Clear();
			this.ColumnHeaders.Rows.Clear();
			this.Rows.Clear();
			this.Columns.Clear();

			// An empty table leaves the grid with no rows or columns, but hiding and auto-sizing
			// still run.
			if (baseTable.Rows.Count != 0 && baseTable.Columns.Count != 0)
			{
				for (int i = 0; i < this.RowHeaderColNumber; i++)
					this.RowHeaders.Columns.Add(new Column());
				for (int i = 0; i < this.ColHeaderRowNumber; i++)
					this.ColumnHeaders.Rows.Add(new Row());
				// Example: a 5x4 table with 2 header rows and 1 header column gives 3 data rows
				// and 3 data columns.
				for (int i = this.ColHeaderRowNumber; i < baseTable.Rows.Count; i++)
					this.Rows.Add(new Row());
				for (int i = this.RowHeaderColNumber; i < baseTable.Columns.Count; i++)
					this.Columns.Add(new Column());

				for (int row = 0; row < baseTable.Rows.Count; row++)
				{
					for (int col = 0; col < baseTable.Columns.Count; col++)
					{
						var cell = Translater.Translate(baseTable.Rows[row][col].ToString(), false);
						// With 2 header rows and 1 header column, table cell (0,0) goes to the
						// top-left region, (0,2) to column header (0,1), (3,0) to row header
						// (1,0), and (3,2) to data cell (1,1).
						if (row < this.ColHeaderRowNumber && col < this.RowHeaderColNumber)
							this.TopLeftCells[row, col] = cell;
						else if (row < this.ColHeaderRowNumber)
							ColumnHeaders[row, col - this.RowHeaderColNumber] = cell;
						else if (col < this.RowHeaderColNumber)
							RowHeaders[row - ColHeaderRowNumber, col] = cell;
						else
							this[row - this.ColHeaderRowNumber, col - RowHeaderColNumber] = cell;
					}
				}
			}

			if (!string.IsNullOrEmpty(HideRowTargetText))
				HideAllTargetTextRow(HideRowTargetText);

			AdjustAutoSize();
		}

		private void AdjustAutoSize()
		{
			AutoSizeFixedRows(0, ColHeaderRowNumber - 1, 0);
			AutoSizeRows(0, Rows.Count - 1, 0);
			// The last argument is extra space: columns get 10 while rows get none.
			AutoSizeFixedColumns(0, RowHeaderColNumber - 1, 10);
			AutoSizeColumns(0, Columns.Count - 1, 10);
		}

		private void HideAllTargetTextRow(string targetText)
		{
			foreach (var row in Rows)
			{
				// Only data columns are compared, using their formatted display text; row-header
				// cells are not checked.
				if (Columns.All(col => row.GetDataFormatted(col) == targetText))
					row.Visible = false;
			}
		}
	}
}
