/*
 * A text box that accepts only input keeping its text decimal. Typed and pasted text are each
 * checked by building the text as it would be after insertion and testing it with IsDecimal. The
 * Space key is blocked outright, and the input method editor is suspended for the box.
 */
using SyneRia.Extensions;
using System;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace BrareTra.Controls
{
    public class NumericTextBox : TextBox
    {
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            DataObject.AddPastingHandler(this, DenyNonDecimalFromClipboad);
            InputMethod.SetIsInputMethodSuspended(this, true);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            var denyInput = !IsDecimalText(this, e);
            // Handled set to true cancels the input, leaving the text unchanged.
            e.Handled = denyInput;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            var denyInput = IsSpaceKey(e);
            e.Handled = denyInput;
        }

        static bool IsDecimalText(TextBox textbox, TextCompositionEventArgs e)
        {
            var inputted = InsertText(textbox, e.Text);
            return inputted.IsDecimal();
        }

        static bool IsSpaceKey(KeyEventArgs e)
        {
            return e.Key == Key.Space;
        }

        static void DenyNonDecimalFromClipboad(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Only string data is considered; any other clipboard format is cancelled.
            var clipboard = e.DataObject.GetData(typeof(string)) as string;
            if (clipboard != null)
            {
                var inputted = InsertText(textBox, clipboard);
                if (inputted.IsDecimal())
                    e.Handled = false;
                else
                {
                    e.CancelCommand();
                    e.Handled = true;
                }
            }
            else
            {
                e.CancelCommand();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Without a selection the input goes in at the caret. With one, StringBuilder.Replace
        /// limited to the selection range swaps exactly the selected text. Example: text "12.5"
        /// with selection "2." at 1 and input "9" gives "195".
        /// </summary>
        static string InsertText(TextBox textBox, string input)
        {
            if (string.IsNullOrEmpty(textBox.SelectedText))
                return textBox.Text.Insert(textBox.CaretIndex, input);
            else
            {
                var text = new StringBuilder(textBox.Text);
                text.Replace(textBox.SelectedText, input, textBox.SelectionStart, textBox.SelectionLength);
                return text.ToString();
            }
        }
    }
}
