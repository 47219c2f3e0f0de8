// Stand-in for ComponentOne (C1.WPF.Extended): a plain stand-in.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace C1.WPF.Extended
{
    /// <summary>
    /// A colour picker with a drop-down; IsDropDownOpenChanged is raised when the drop-down opens
    /// or closes.
    /// </summary>
    public class C1ColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(C1ColorPicker),
                new FrameworkPropertyMetadata(Colors.Transparent, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(C1ColorPicker),
                new PropertyMetadata(false, OnIsDropDownOpenChanged));

        public event EventHandler<PropertyChangedEventArgs<bool>> IsDropDownOpenChanged;

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (C1ColorPicker)d;
            picker.IsDropDownOpenChanged?.Invoke(picker, new PropertyChangedEventArgs<bool>((bool)e.NewValue));
        }
    }
}
