/*
 * FlexGrid-based editor for section rows, with tab-separated copy and validated paste. When a
 * SectionListSetting is assigned, its CopyAction and PasteAction are pointed at this control's
 * OnCopy and OnPaste, so the setting object can trigger them. A paste parses the clipboard, maps
 * it onto grid cells and runs IsValid on every target cell. Values are written through each cell's
 * OnPaste only if all cells pass; otherwise the first failing row and column go into a translated
 * message on PasteErrorCaption. Other handlers return focus to the grid and block edits or
 * selection moves in some states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using C1.WPF.FlexGrid;
using SyneRia.Extensions;
using BrareTra;
using BrareTra.Extensions;
using BrareTraService;
using BrareTraService.Localization;
using Views.Motion.ViewModel;

namespace Views.Motion.View
{
    /// <summary>
    /// SectionListControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SectionListControl
    {

        public static readonly DependencyProperty SectionListSettingProperty = DependencyProperty.Register(nameof(SectionListSetting), typeof(SectionListSetting), typeof(SectionListControl),
            new PropertyMetadata(null, OnSectionListSettingChanged));

        // ReSharper disable once UnusedParameter.Local
        private static void OnSectionListSettingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Only a non-null new setting is wired up. A replaced setting keeps its actions
            // pointing at this control.
            var settings = args.NewValue as SectionListSetting;
            if (settings != null)
            {
                var me = obj as SectionListControl;
                // The lambdas capture this control, so the setting holds a reference to it.
                settings.CopyAction = () => me.OnCopy(me, new RoutedEventArgs());
                settings.PasteAction = () => me.OnPaste(me, new RoutedEventArgs());
            }
        }

        public SectionListSetting SectionListSetting
        {
            get { return GetValue(SectionListSettingProperty) as SectionListSetting; }
            set { SetValue(SectionListSettingProperty, value); }
        }

        public static readonly DependencyProperty ListContextMenuProperty = DependencyProperty.Register(nameof(ListContextMenu), typeof(ContextMenu), typeof(SectionListControl),
            new PropertyMetadata(null, OnListContextMenuChanged));

        // ReSharper disable once UnusedParameter.Local
        private static void OnListContextMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // A non-null menu is copied to the control's own ContextMenu. Setting null leaves the
            // previous menu in place.
            var contextMenu = args.NewValue as ContextMenu;
            if (contextMenu != null)
            {
                var me = obj as SectionListControl;
                me.ContextMenu = contextMenu;
            }
        }

        public ContextMenu ListContextMenu
        {
            get { return GetValue(ContextMenuProperty) as ContextMenu; }
            set { SetValue(ContextMenuProperty, value); }
        }

        public SectionListControl()
        {
            InitializeComponent();
        }

        private void OnColumnHeaderSelected(object sender, MouseButtonEventArgs e)
        {
            var hti = flexgrid.HitTest(e);
            if (hti.CellType == CellType.ColumnHeader)
            {
                // Clicking a column header selects that entire column. For example, with 5 rows,
                // clicking the header of column 2 selects the range (0,2) to (4,2).
                flexgrid.Selection = new CellRange(0, hti.Column, flexgrid.Rows.Count() - 1, hti.Column);
            }
        }

        //選択中の項目名が灰色の表示にならないようにする
        private void OnFlexgridBeginningEdit(object sender, CellEditEventArgs e)
        {
            // Only the first TextBlock among the children of the cell's Border is checked. If it
            // is disabled the edit is cancelled; otherwise editing goes ahead.
            if (flexgrid.Cells.GetCellElement(new CellRange(e.Row, e.Column)) is Border border && border.Child != null)
            {
                var children = border.GetChildren();
                if (children.Any(c => c is TextBlock))
                {
                    var tb = (TextBlock)children.First(c => c is TextBlock);
                    if (!tb.IsEnabled)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void OnFlexgridSelectionChanging(object sender, CellRangeEventArgs e)
        {
            if (flexgrid.IsKeyboardFocusWithin)
            {
                var focused = Keyboard.FocusedElement;
                if (focused is ComboBoxItem || focused is TextBox)   // C1ComboBox,C1NumericBox,TextBox の編集中は選択の移動を禁止
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// SectionList fixedRowのComboBox用のイベントハンドラ
        /// </summary>
        private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Moving focus back to the grid ends the focused ComboBoxItem or TextBox state, which
            // would otherwise make OnFlexgridSelectionChanging block selection changes.
            flexgrid.Focus();
        }

        /// <summary>
        /// SectionList fixedRowのCheckBox用のイベントハンドラ
        /// </summary>
        private void OnCheckBoxChanged(object sender, RoutedEventArgs e)
        {
            // Returns focus to the grid in the same way as the ComboBox handler.
            flexgrid.Focus();
        }

        /// <summary>
        /// SectionList fixedRowのC1ComboBox用のイベントハンドラ
        /// </summary>
        private void OnComboBoxDropDownClosed(object sender, System.EventArgs e)
        {
            // Returns focus to the grid in the same way as the ComboBox handler.
            flexgrid.Focus();
        }

        public void OnCopy(object sender, RoutedEventArgs e)
        {
            // Cells are joined with tabs and rows with newlines, and null cells become empty
            // strings. For example, 2×2 cells holding 1, 2 and 3, null give "1\t2\n3\t".
            var data = flexgrid.VisibleAndSelectedRows().Select(row => flexgrid.VisibleAndSelectedCols().Select(col => flexgrid[row, col]?.ToString() ?? string.Empty).Join("\t")).Join("\n");
            Clipboard.SetText(data);
        }

        public void OnPaste(object sender, RoutedEventArgs e)
        {
            //貼り付けできない、または選択セルが無い場合は貼り付けを行わない
            if (SectionListSetting.CanPaste == false || flexgrid.UnSelectedCells())
            {
                return;
            }

            // FlexGridPasteData splits the clipboard text into rows and cells, and
            // PasteRange.Create maps those rows and cells onto grid rows and columns.
            var pasteData = FlexGridPasteData.GetClipboardData();
            var pasteRange = PasteRange.Create(flexgrid, pasteData);

            // Validation covers the whole range before anything is written, so one invalid cell
            // leaves the entire grid unchanged.
            var validResults = ValidPasteData(pasteData, pasteRange);
            if (validResults.All(r => r.Successful))
            {
                PasteAction(pasteData, pasteRange);
                // The pasted range becomes the selection and is redrawn so the new values show.
                flexgrid.Selection = pasteRange.ToCellRange();
                flexgrid.Invalidate(pasteRange.ToCellRange());
                return;
            }
            else
            {
                // Only the first failing cell is reported. Its grid row and column indexes fill
                // the format arguments of the "FlexGridPasteError" translation.
                var errResult = validResults.First(r => !r.Successful);
                var key = "FlexGridPasteError";
                var msg = TranslateKeyFormter.ConvertArgumentFormat(key.ToTransOption(), errResult.Row.ToString(), errResult.Col.ToString());
                flexgrid.Focus();
                SectionListSetting.PasteErrorCaption = msg;
                return;
            }
        }

        private void PasteAction(FlexGridPasteData pasteData, PasteRange pasteRange)
        {
            PasteLoop(pasteData, pasteRange, (cell, value) =>
            {
                // The result is always true here because this runs only after every cell has
                // passed validation.
                cell.OnPaste(value);
                return true;
            });
        }

        private IEnumerable<PasteActionResult> ValidPasteData(FlexGridPasteData pasteData, PasteRange pasteRange)
        {
            return PasteLoop(pasteData, pasteRange, (cell, value) => cell.IsValid(value));
        }

        /// <summary>
        /// PasteDataとGridが対応する部分に貼り付け処理を行う
        /// </summary>
        private IEnumerable<PasteActionResult> PasteLoop(FlexGridPasteData pasteData, PasteRange pasteRange, Func<ISectionListCellSetting, string, bool> func)
        {
            // One result is added for each cell in the range, including cells that have no
            // setting.
            var result = new List<PasteActionResult>();

            foreach (var row in pasteRange.Rows)
            {
                // The DataItem of each target grid row is expected to be a SectionListRowSetting.
                var rowSetting = flexgrid.Rows[row.IndexForGrid].DataItem as SectionListRowSetting;
                // Within a row, columns are handled in ascending SectionListRowSetting paste
                // priority rather than grid order. Columns with equal priority keep their range
                // order.
                var columns = pasteRange.Columns.OrderBy(c => SectionListRowSetting.GetPastePriority(c.IndexForGrid));

                foreach (var col in columns)
                {
                    var cellSetting = rowSetting.GetCellSetting(col.IndexForGrid);
                    // Match picks the lambda that handles a missing setting or the one that
                    // handles a present setting. IndexForPasteRange selects the clipboard value
                    // and IndexForGrid the target cell, so the clipboard's first row can land on
                    // any grid row.
                    result.Add(cellSetting.Match(() =>
                    {
                        //セッティングが無い場合は貼り付け先として選択できないのでtrueを返す
                        return new PasteActionResult(true, row.IndexForGrid, col.IndexForGrid);
                    }, s =>
                    {
                        //貼り付け処理
                        var successful = func(s, pasteData[row.IndexForPasteRange][col.IndexForPasteRange]);

                        return new PasteActionResult(successful, row.IndexForGrid, col.IndexForGrid);
                    }));
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Outcome for one grid cell in a paste pass: whether the cell accepted its value, plus the
    /// grid row and column indexes used in the error message.
    /// </summary>
    public class PasteActionResult
    {
        public bool Successful { get; }
        public int Row { get; }
        public int Col { get; }

        public PasteActionResult(bool successful, int row, int col)
        {
            Successful = successful;
            Row = row;
            Col = col;
        }
    }
}
