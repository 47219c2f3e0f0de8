// Stand-in for ComponentOne (C1.WPF.FlexGrid): a plain stand-in deriving from Control. It keeps
// rows, columns, headers and cell values but draws no cells.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace C1.WPF.FlexGrid
{
    /// <summary>
    /// A grid with cells, column headers, row headers and a top-left corner. Setting ItemsSource
    /// makes one row per item and then calls OnLoadedRows.
    /// </summary>
    public class C1FlexGrid : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(C1FlexGrid), new PropertyMetadata(null, OnItemsSourceChanged));

        public C1FlexGrid()
        {
            Rows = new RowCollection();
            Columns = new ColumnCollection();
            Cells = new GridPanel(Rows, Columns);
            ColumnHeaders = new GridPanel(new RowCollection(), Columns);
            RowHeaders = new GridPanel(Rows, new ColumnCollection());
            TopLeftCells = new GridPanel(ColumnHeaders.Rows, RowHeaders.Columns);
        }

        /// <summary>
        /// Raised before a cell is edited.
        /// </summary>
        public event EventHandler<CellEditEventArgs> BeginningEdit;

        /// <summary>
        /// Raised before the selection changes.
        /// </summary>
        public event EventHandler<CellRangeEventArgs> SelectionChanging;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool AutoGenerateColumns { get; set; } = true;

        public HeadersVisibility HeadersVisibility { get; set; } = HeadersVisibility.Column | HeadersVisibility.Row;

        public IMergeManager MergeManager { get; set; }

        public RowCollection Rows { get; }

        public ColumnCollection Columns { get; }

        public GridPanel Cells { get; }

        public GridPanel ColumnHeaders { get; }

        public GridPanel RowHeaders { get; }

        public GridPanel TopLeftCells { get; }

        /// <summary>
        /// The selected cells; invalid when nothing is selected.
        /// </summary>
        public CellRange Selection { get; set; } = new CellRange(-1, -1);

        /// <summary>
        /// The cell being edited; the stand-in edits no cell, so this is always invalid.
        /// </summary>
        public CellRange EditorRange => new CellRange(-1, -1);

        public object this[int row, int column]
        {
            get { return Cells[row, column]; }
            set { Cells[row, column] = value; }
        }

        /// <summary>
        /// Selects one cell.
        /// </summary>
        public void Select(int row, int column, bool scrollIntoView)
        {
            Selection = new CellRange(row, column);
        }

        /// <summary>
        /// Ends editing; the stand-in edits no cell, so there is nothing to end.
        /// </summary>
        public void FinishEditing()
        {
        }

        /// <summary>
        /// What lies under the mouse; the stand-in draws no cells, so this is no cell.
        /// </summary>
        public HitTestInfo HitTest(MouseEventArgs e)
        {
            return new HitTestInfo(CellType.None, -1, -1);
        }

        /// <summary>
        /// Redraws the range; the stand-in draws no cells.
        /// </summary>
        public void Invalidate(CellRange range)
        {
        }

        /// <summary>
        /// Fits the columns c1 to c2 to their content; the stand-in draws no cells.
        /// </summary>
        public void AutoSizeColumns(int c1, int c2, double extraSpace)
        {
        }

        /// <summary>
        /// Fits the rows r1 to r2 to their content; the stand-in draws no cells.
        /// </summary>
        public void AutoSizeRows(int r1, int r2, double extraSpace)
        {
        }

        /// <summary>
        /// Fits the row header columns c1 to c2 to their content; the stand-in draws no cells.
        /// </summary>
        public void AutoSizeFixedColumns(int c1, int c2, double extraSpace)
        {
        }

        /// <summary>
        /// Fits the column header rows r1 to r2 to their content; the stand-in draws no cells.
        /// </summary>
        public void AutoSizeFixedRows(int r1, int r2, double extraSpace)
        {
        }

        /// <summary>
        /// Called after the rows were made from ItemsSource.
        /// </summary>
        protected virtual void OnLoadedRows(EventArgs e)
        {
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (C1FlexGrid)d;
            grid.Rows.Clear();
            if (e.NewValue is IEnumerable items)
            {
                foreach (var item in items)
                {
                    grid.Rows.Add(new Row { DataItem = item });
                }
            }
            grid.OnLoadedRows(EventArgs.Empty);
        }
    }
}
