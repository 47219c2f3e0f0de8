/*
 * A TextBlock whose content follows its MString property: each change replaces all inlines with
 * one MSpan built from the new value, and null leaves it empty.
 */
using SyneRia;
using System.Windows.Controls;
using System.Windows;

namespace BrareTra.Controls
{
    public class MTextBlock : TextBlock
    {
        public MString MString { get { return (MString)GetValue(MStringProperty); } set { SetValue(MStringProperty, value); } }

        public static readonly DependencyProperty MStringProperty = DependencyProperty.Register("MString", typeof(MString), typeof(MTextBlock), new PropertyMetadata(null, MStringChanged));

        public static void MStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textblock = (TextBlock)d;
            MString mString = (MString)e.NewValue;
            // Clearing first keeps each change from adding onto earlier content.
            textblock.Inlines.Clear();
            if (mString != null)
                textblock.Inlines.Add(new MSpan() { MString = mString });
        }
    }
}
