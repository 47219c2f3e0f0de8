// Stand-in for ComponentOne (C1.WPF): a plain stand-in built from WPF controls.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace C1.WPF
{
    /// <summary>
    /// A number box: a C1TextBoxBase showing Value and two repeat buttons that step it by one.
    /// The text reaches Value only when its binding is updated explicitly.
    /// </summary>
    public class C1NumericBox : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof(double),
                typeof(C1NumericBox),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static C1NumericBox()
        {
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(CreateButton("+", 1.0));
            panel.AppendChild(CreateButton("-", -1.0));

            var text = new FrameworkElementFactory(typeof(C1TextBoxBase));
            text.SetBinding(TextBox.TextProperty, new Binding("Value")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit,
                ConverterCulture = CultureInfo.CurrentCulture,
            });
            panel.AppendChild(text);

            TemplateProperty.OverrideMetadata(typeof(C1NumericBox), new FrameworkPropertyMetadata(new ControlTemplate(typeof(C1NumericBox)) { VisualTree = panel }));
        }

        public C1NumericBox()
        {
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if (e.OriginalSource is RepeatButton button && button.Tag is double step)
                {
                    // This stub always steps by a fixed 1, with no Increment, Minimum or Maximum,
                    // all of which the ComponentOne C1NumericBox has and applies.
                    Value += step;
                }
            }));
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static FrameworkElementFactory CreateButton(string content, double step)
        {
            var button = new FrameworkElementFactory(typeof(RepeatButton));
            button.SetValue(DockPanel.DockProperty, Dock.Right);
            button.SetValue(ContentControl.ContentProperty, content);
            button.SetValue(FrameworkElement.TagProperty, step);
            button.SetValue(FrameworkElement.WidthProperty, 16.0);
            return button;
        }
    }
}
