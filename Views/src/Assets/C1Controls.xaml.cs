/*
 * Handlers for the shared control styles in this resource dictionary. Docking windows and tab
 * controls get language linking, a kept floating size and key-binding forwarding, and the dock
 * picker is limited outside the main window. Data grids get centred frozen headers, a guard
 * against frozen columns wider than the viewport, and Enter/Tab cell moves. Flex grids commit
 * edits on Tab and move up on Shift+Enter. Loaded handlers attach the per-control handlers and
 * Unloaded handlers detach most of them. The width list is one field on the dictionary instance,
 * so every grid styled from it shares it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using C1.WPF.DataGrid;
using BrareTra.C1Controls;
using SyneRia.Extensions;
using BrareTra.Localization;
using BrareTra.Extensions;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System;
using System.Linq;

namespace Views.Assets
{
    /// <summary>
    /// C1Controls.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class C1Controls : ResourceDictionary
    {
        /// <summary>
        /// Filled only once, from the columns of whichever data grid loads first while the list is
        /// null, with each column's ActualWidth at that moment; grids that load later leave it
        /// unchanged.
        /// </summary>
        private List<double> defualtColumnsWidthList = null;

        /// <summary>
        /// True only when Shift is the sole modifier, so Shift+Ctrl+Enter or Shift+Alt+Tab are
        /// treated like the unshifted keys.
        /// </summary>
        private static bool IsShiftDown()
        {
            return Keyboard.Modifiers == ModifierKeys.Shift;
        }

        /// <summary>
        /// Does nothing unless an editor is open. The grid takes focus back from the editor before
        /// FinishEditing ends the edit.
        /// </summary>
        private static void CommitEdit(C1.WPF.FlexGrid.C1FlexGrid flexgrid)
        {
            if (flexgrid.EditorRange.IsValid == false)
            {
                return;
            }

            flexgrid.Focus();
            flexgrid.FinishEditing();
        }

        /// <summary>
        /// Walks from the target up to the visual root, keeping the first key binding met for each
        /// gesture, keyed by the Gesture instance, so a binding nearer the target wins over an
        /// ancestor's. Each kept binding is cloned, with Command, CommandParameter and
        /// CommandTarget set on the clone explicitly, so the clones can be added elsewhere without
        /// touching the owners' collections.
        /// </summary>
        private static IEnumerable<KeyBinding> GetKeyBinding(DependencyObject target)
        {
            var keys = new Dictionary<InputGesture, KeyBinding>();

            for (var i = target; i != null; i = VisualTreeHelper.GetParent(i))
            {
                var elem = i as UIElement;
                if (elem != null)
                {
                    var keybindings = elem.InputBindings.OfType<KeyBinding>();
                    keybindings.ForEach((k) =>
                    {
                        if (!keys.ContainsKey(k.Gesture))
                        {
                            var newKy = k.Clone() as KeyBinding;
                            newKy.Command = k.Command;
                            newKy.CommandParameter = k.CommandParameter;
                            newKy.CommandTarget = k.CommandTarget;

                            keys.Add(k.Gesture, newKy);
                        }
                    });
                }
            }

            return keys.Values;
        }

        /// <summary>
        /// The key and unload handlers are attached on each load; Unloaded removes both, so a
        /// window that loads again gets the key handler only once.
        /// </summary>
        private void WPFWindow_Loaded(object sender, RoutedEventArgs e)
        {
            C1.WPF.Docking.WPFWindow wWin = sender as C1.WPF.Docking.WPFWindow;
            wWin.RegisterLanguageRelation();

            wWin.PreviewKeyDown += WPFWindow_PreviewKeyDown;
            wWin.Unloaded += WPFWindow_Unloaded;
        }

        private void WPFWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            C1.WPF.Docking.WPFWindow wWin = sender as C1.WPF.Docking.WPFWindow;
            wWin.PreviewKeyDown -= WPFWindow_PreviewKeyDown;

            wWin.Unloaded -= WPFWindow_Unloaded;
        }

        /// <summary>
        /// Keys already handled are skipped; otherwise TranslateInput gets the first chance to
        /// match the key, and a true result marks it handled so later handlers ignore it.
        /// </summary>
        private void WPFWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (Views.Common.PreviewHandleKeyBinding.TranslateInput(sender as C1.WPF.Docking.WPFWindow, e))
            {
                e.Handled = true;
            }
        }

        private void C1DockControl_Loaded(object sender, RoutedEventArgs e)
        {
            C1.WPF.Docking.C1DockControl ctr = sender as C1.WPF.Docking.C1DockControl;

            // Keeps the floating size and hooks the picker filter below.
            ctr.InitializeKeepFloatingSize();

            ctr.PickerLoading += C1DockControl_PickerLoading;
        }

        /// <summary>
        /// docking 시에 Docking될 window를 선택함에 있어 현재 focus된 window가 아닌 Main Window 전체가 docking 될수 있는 issue 해결
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void C1DockControl_PickerLoading(object sender, C1.WPF.Docking.PickerLoadingEventArgs e)
        {
            // When the drop target sits in a window other than the application main window, all
            // eight inner and outer dock parts of the picker are hidden, so nothing can be docked
            // into that window; targets in the main window, and a null target, keep the default
            // picker.
            if (e.Target != null)
            {
                Window tWin = Window.GetWindow(e.Target);
                Window mWin = Application.Current.MainWindow;
                if (!tWin.Equals(mWin))
                {
                    e.ShowLeftInnerPart = false;
                    e.ShowTopInnerPart = false;
                    e.ShowRightInnerPart = false;
                    e.ShowBottomInnerPart = false;
                    e.ShowLeftOuterPart = false;
                    e.ShowTopOuterPart = false;
                    e.ShowRightOuterPart = false;
                    e.ShowBottomOuterPart = false;
                }
            }
        }

        /// <summary>
        /// Floating 상태의 DockTabControl에는 상위의 KeyBinding을 옮겨주고, Floating Size 유지 및 언어 연동을 설정한다.
        /// </summary>
        private void C1DockTabControl_Loaded(object sender, RoutedEventArgs e)
        {
            var dockTabCon = sender as C1.WPF.Docking.C1DockTabControl;
            // Only a floating tab control lives in its own window, so the key bindings of its
            // parent chain are cloned onto that window; docked tabs are left to the tree they sit
            // in.
            if (dockTabCon.DockMode == C1.WPF.Docking.DockMode.Floating)
            {
                var binds = GetKeyBinding(dockTabCon.Parent);
                Window floatWin = dockTabCon.GetParent<Window>();
                floatWin.InputBindings.AddRange(binds.ToArray());
            }

            // Runs for docked and floating tab controls alike.
            dockTabCon.InitializeKeepFloatingSize();
            dockTabCon.RegisterLanguageRelation();
        }

        private void C1DataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            C1.WPF.DataGrid.C1DataGrid dataGrid = sender as C1.WPF.DataGrid.C1DataGrid;
            // These three handlers are attached on each load and detached in DataGrid_Unloaded, so
            // a reloaded grid holds one subscription of each.
            dataGrid.Unloaded += DataGrid_Unloaded;
            dataGrid.ColumnResized += C1DataGrid_ColumnResized;
            dataGrid.LoadedColumnHeaderPresenter += C1DataGrid_LoadedColumnHeaderPresenter;

            // Only the first grid to load fills the list.
            if (defualtColumnsWidthList == null)
            {
                defualtColumnsWidthList = new List<double>();
                dataGrid.Columns.ForEach(col => defualtColumnsWidthList.Add(col.ActualWidth));
            }
        }

        private void DataGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            C1.WPF.DataGrid.C1DataGrid dataGrid = sender as C1.WPF.DataGrid.C1DataGrid;
            dataGrid.Unloaded -= DataGrid_Unloaded;
            dataGrid.ColumnResized -= C1DataGrid_ColumnResized;
            dataGrid.LoadedColumnHeaderPresenter -= C1DataGrid_LoadedColumnHeaderPresenter;
        }

        /// <summary>
        /// Each time a header presenter loads, every frozen column whose presenter already exists
        /// is centred; columns without a presenter yet are caught when a later presenter loads.
        /// </summary>
        private void C1DataGrid_LoadedColumnHeaderPresenter(object sender, C1.WPF.DataGrid.DataGridColumnEventArgs e)
        {
            C1.WPF.DataGrid.C1DataGrid dataGrid = sender as C1.WPF.DataGrid.C1DataGrid;

            // frozen 컬럼을 가운데 정렬해 주자 !!!!!
            dataGrid.Columns.ForEach(
                col =>
                {
                    if (col.HeaderPresenter != null)
                    {
                        if (col.IsFrozen == true)
                        {
                            col.HeaderPresenter.HorizontalContentAlignment = HorizontalAlignment.Center;
                        }
                    }
                });
        }

        /// <summary>
        /// Adds up the widths of all frozen columns and, if the viewport is narrower, undoes the
        /// resize. Example: frozen columns of 120 and 200 make 320, which exceeds a 300-wide
        /// viewport, so the resized column returns to Auto width.
        /// </summary>
        private void C1DataGrid_ColumnResized(object sender, C1.WPF.DataGrid.DataGridColumnEventArgs e)
        {
            C1.WPF.DataGrid.C1DataGrid dataGrid = sender as C1.WPF.DataGrid.C1DataGrid;

            double totalFrozenWidth = 0.0;
            dataGrid.Columns.ForEach(col =>
            {
                if (col.IsFrozen == true)
                {
                    totalFrozenWidth += col.ActualWidth;
                }
            });

            if (dataGrid.Viewport.Size.Width < totalFrozenWidth)
            {
                RestoreGrid(dataGrid, e.Column);
            }
        }

        private static void RestoreGrid(C1.WPF.DataGrid.C1DataGrid dataGrid, C1.WPF.DataGrid.DataGridColumn column)
        {
            // The resized column goes back to Auto and the grid is refreshed to lay it out again.
            column.Width = C1.WPF.DataGrid.DataGridLength.Auto;
            dataGrid.Refresh(false, true, true, true, true);
        }

        /// <summary>
        /// Enter moves down, Shift+Enter up, Tab right and Shift+Tab left. Any other key leaves
        /// direction null and nothing happens.
        /// </summary>
        private void C1DataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled == true)
            {
                return;
            }

            var input = sender as C1.WPF.DataGrid.C1DataGrid;
            C1DataGridExtensions.Direction? direction = null;

            if (e.Key == Key.Return)
            {
                if (IsShiftDown() == true)
                {
                    direction = C1DataGridExtensions.Direction.Up;
                }
                else
                {
                    direction = C1DataGridExtensions.Direction.Down;
                }
            }
            else if (e.Key == Key.Tab)
            {
                if (IsShiftDown() == true)
                {
                    direction = C1DataGridExtensions.Direction.Left;
                }
                else
                {
                    direction = C1DataGridExtensions.Direction.Right;
                }
            }

            // Marks the key handled and selects the new cell only when MoveCurrentCell reports a
            // move, so at a grid edge the key keeps its default handling.
            if (direction != null && input.MoveCurrentCell(direction.Value) == true)
            {
                input.SelectCurrentCell();
                e.Handled = true;
            }
        }

        private void C1FlexGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled == true)
            {
                return;
            }

            var grid = sender as C1.WPF.FlexGrid.C1FlexGrid;

            // Tab only commits the open edit and is not marked handled, so the grid's own Tab
            // navigation still runs afterwards.
            if (e.Key == Key.Tab)
            {
                CommitEdit(grid);
            }

            // Shift+Enter commits the edit, then selects the row above in the same column, clamped
            // at 0: from row 3 it goes to row 2, from row 0 it stays on row 0. Plain Enter falls
            // through to the grid.
            if (e.Key == Key.Return && IsShiftDown() == true)
            {
                CommitEdit(grid);

                var range = grid.Selection;
                if (range.IsValid && range.Column < grid.Columns.Count && range.Row < grid.Rows.Count)
                {
                    int nextRow = range.Row - 1;
                    if (nextRow < 0)
                    {
                        nextRow = 0;
                    }
                    grid.Select(nextRow, range.Column, true);
                }

                // Marked handled even when the selection was out of range, so the grid's default
                // Enter move never runs for Shift+Enter.
                e.Handled = true;
            }
        }
    }
}
