/*
 * A TextBlock that fills its own Text from two bindable strings, a new-document name and a file
 * path. A change to either property runs one shared callback that rebuilds Text from the current
 * values of both, so the order in which they are set does not matter.
 */
using System.Windows;
using System.Windows.Controls;
using SyneRia.Extensions;

namespace Views.MainFrame.View
{
    public class TitleFileNameTextBlock : TextBlock
    {
        private const int TextTrimmingLength = 50;
        private const string TextTrimmingMark = "...";

        public static readonly DependencyProperty NewTextProperty =
            DependencyProperty.Register("NewText", typeof(string), typeof(TitleFileNameTextBlock),
                new PropertyMetadata(string.Empty, OnChanged));

        public static readonly DependencyProperty FilePathProperty =
            DependencyProperty.Register("FilePath", typeof(string), typeof(TitleFileNameTextBlock),
                new PropertyMetadata(string.Empty, OnChanged));

        public string NewText
        {
            get => (string)GetValue(NewTextProperty);
            set => SetValue(NewTextProperty, value);
        }

        public string FilePath
        {
            get => (string)GetValue(FilePathProperty);
            set => SetValue(FilePathProperty, value);
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because OnChanged is registered only on this class's two properties.
            var tb = (TitleFileNameTextBlock)d;

            // A non-empty FilePath wins and is shortened by CharacterEllipsisReverce with the mark
            // and length constants. Otherwise NewText gets the extension mz, so "Untitled" shows
            // as "Untitled.mz" and "Doc.txt" as "Doc.mz".
            tb.Text = string.IsNullOrEmpty(tb.FilePath) 
                ? System.IO.Path.ChangeExtension(tb.NewText, "mz")
                : tb.FilePath.CharacterEllipsisReverce(TextTrimmingMark, TextTrimmingLength);
        }
    }
}
