using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using BrareTra;
using BrareTra.Extensions;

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
            // This assumes Text is bound, otherwise be is null.
            if (e.Key == Key.Return)
            {
                var tb = (TextBox)sender;
                var be = tb.GetBindingExpression(TextBox.TextProperty);
                be.UpdateSource();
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
    }
}
