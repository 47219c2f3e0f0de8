using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BrareTra;
using BrareTra.Extensions;
using ModelService.Component.MotorDriveSelection;
using SyneRia.Extensions;
using Views.DriveSelection.ViewModel;
using Views.MotorSelection.ViewModel;

namespace Views.Assets
{
    /// <summary>
    /// BaseControls.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class BaseControls : ResourceDictionary
    {
        /// <summary>
        /// Enter 키가 눌리면 Text Box의 내용을 Binding Source에 반영한다.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter pushes the text to the source right away instead of waiting for focus loss.
            // If Text is not bound, be is null and nothing is pushed.
            if (e.Key == Key.Return)
            {
                var tb = (TextBox)sender;
                var be = tb.GetBindingExpression(TextBox.TextProperty);
                be?.UpdateSource();
            }
        }

        /// <summary>
        /// Text Box에 Focus가 들어오면 Text Box 내의 내용을 모두 선택해준다.    
        /// </summary>
        private async void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var input = (TextBox)sender;
            // UnitListBox내의 TextBox는 제외시킨다.
            if (input.GetParent<C1.WPF.FlexGrid.GridPanel>() == null)
            {
                // SelectAll is deferred through the dispatcher because a mouse click that arrives
                // in the same pass would otherwise clear the selection.
                await input.DispatcherInvokeAsync(() => input.SelectAll());
            }
        }

        private void TextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBox input = sender as TextBox;

            // The first click only gives focus and is swallowed, so the select-all from the focus
            // handler is not undone by caret placement.
            if (input.IsFocused == false)
            {
                e.Handled = true;
                input.Focus();
            }
        }

        /// <summary>
        /// A capacity group ticked on is the manual capacity. The other capacity groups go off, as
        /// the selection reads a single capacity unit; the manager's manual capacity follows, and
        /// the selection runs again.
        /// </summary>
        private void CapacityGroup_Click(object sender, RoutedEventArgs e)
        {
            var box = (CheckBox)sender;
            var group = (ConditionGroup)box.DataContext;
            var step = box.GetParent<UserControl>().DataContext;
            var manager = (step as MotorSelectionViewModel)?.SelectionManager ?? (SelectionManagerAbs)((DriveSelectionViewModel)step).SelectionManager;
            if (group.IsEnabled)
            {
                manager.ConditionList.CapacityCondition.Where(other => other != group).ForEach(other => other.IsEnabled = false);
            }
            manager.IsCapManualSetting = manager.IsCapacityManualSetting;
            manager.Execute(group.Category);
        }

        /// <summary>
        /// A bound of the capacity range chosen by the user ticks the capacities within the range,
        /// which runs the selection again.
        /// </summary>
        private void CapacityRange_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var box = (ComboBox)sender;
            if (box.IsDropDownOpen || box.IsKeyboardFocusWithin)
            {
                ((RangeSelectionComboBoxGroup)box.DataContext).UpdateRangeValue();
            }
        }
    }
}
