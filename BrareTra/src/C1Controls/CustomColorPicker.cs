/*
 * Wraps a C1ColorPicker in a user control and mirrors its selected colour through its own
 * SelectedColor property with a two-way binding. While the drop-down is open, moving or resizing
 * the application's main window closes it.
 */
using C1.WPF;
using C1.WPF.Extended;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace BrareTra.C1Controls
{
    public class CustomColorPicker : UserControl
    {
        #region Field
        Action _dropDownCloseAction;
        #endregion

        #region DependencyProperty

        /// <summary>
        /// Defaults to Transparent until a colour is picked or bound.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(
            "SelectedColor",
            typeof(Color),
            typeof(CustomColorPicker),
            new PropertyMetadata(Colors.Transparent));
        #endregion

        #region CustomColorPicker Constructor
        public CustomColorPicker()
        {
            C1ColorPicker cp = new C1ColorPicker();
            var binding = new Binding("SelectedColor");
            binding.Source = this;
            binding.Mode = BindingMode.TwoWay;
            cp.SetBinding(C1ColorPicker.SelectedColorProperty, binding);
            // Captures the inner picker so the window handlers can close its drop-down without
            // keeping a field for it.
            _dropDownCloseAction = () => cp.IsDropDownOpen = false;

            cp.IsDropDownOpenChanged += OnDropDownOpenChanged;

            this.AddChild(cp);
        } 
        #endregion

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        void OnDropDownOpenChanged(object sender, PropertyChangedEventArgs<bool> e)
        {
            // Handlers are added when the drop-down opens and removed when it closes, so the main
            // window refers to this control only while the drop-down is open.
            if (e.NewValue == true)
            {
                Application.Current.MainWindow.SizeChanged += OnMainWindowStateChanged;
                Application.Current.MainWindow.LocationChanged += OnMainWindowStateChanged;
            }
            else
            {
                Application.Current.MainWindow.SizeChanged -= OnMainWindowStateChanged;
                Application.Current.MainWindow.LocationChanged -= OnMainWindowStateChanged;
            }
        }

        void OnMainWindowStateChanged(object sender, EventArgs e)
        {
            _dropDownCloseAction();
        }
    }
}
