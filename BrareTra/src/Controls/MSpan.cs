/*
 * Renders an MString as inline text. Each of its subscript ranges becomes a Subscript run, and the
 * text between them becomes plain runs. With isSpace the same split is built from a string of
 * spaces instead of the text.
 */
using SyneRia;
using SyneRia.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace BrareTra.Controls
{
    public class MSpan : Span
    {
        public MSpan(bool isSpace = false)
        {
            this.isSpace = isSpace;
        }

        /// <summary>
        /// Fixed at construction; every later MString change reuses it.
        /// </summary>
        private bool isSpace;

        public MString MString { get { return (MString)GetValue(MStringProperty); } set { SetValue(MStringProperty, value); } }

        public static readonly DependencyProperty MStringProperty = DependencyProperty.Register("MString", typeof(MString), typeof(MSpan), new PropertyMetadata(null, MStringChanged));

        public static void MStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MSpan span = (MSpan)d;
            MString mString = (MString)e.NewValue;
            span.Inlines.Clear();
            if (mString != null)
            {
                var str = mString.ToString();
                if (span.isSpace)
                    str = new string(' ', str.LengthB());
                int start = 0;
                // Subscript ranges must be ascending, non-overlapping and within the text, or
                // Substring throws. Example: "H2O" with one range at 1, length 1 gives Run "H",
                // Subscript "2", Run "O".
                foreach (var subscriptInfo in mString.SubscriptInfos)
                {
                    span.Inlines.Add(new Run() { Text = str.Substring(start, subscriptInfo.Start - start) });
                    span.Inlines.Add(new Subscript() { Text = str.Substring(subscriptInfo.Start, subscriptInfo.Length) });
                    start = subscriptInfo.Start + subscriptInfo.Length;
                }
                // Adds the text after the last range, which may be empty.
                span.Inlines.Add(new Run() { Text = str.Substring(start, str.Length - start) });
            }
        }
    }

    /// <summary>
    /// Adds no members; it lets subscript runs be told apart from plain runs by type.
    /// </summary>
    public class Subscript : Run
    {
    }
}
