using C1.WPF;
using BrareTra.Extensions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BrareTra.C1Controls
{
    /// <summary>
    /// Spin-button clicks and Enter each push the box's text to its bound source, because the value
    /// is not committed automatically.
    /// </summary>
    public class C1NumericBoxEx : C1NumericBox // 자동 값 세팅이 비활성화 되어있기 때문에 TextBox의 키보드 입력을 통해 Value값을 유도한다.
    {
        public C1NumericBoxEx()
        {
            this.Loaded += OnLoaded;
            this.IsEnabledChanged += OnIsEnabledChanged;
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var elements = ((DependencyObject)sender).GetChildren();

            // Single throws unless the template holds exactly one C1TextBoxBase.
            var tb = (C1TextBoxBase)elements.Single(c => c is C1TextBoxBase);
            tb.KeyDown += OnTextBoxKeyDown;    // KeyDown Event를 통한 실시간 Value 설정

            var repeatButtons = elements.Where(c => c is RepeatButton);

            foreach (var rb in repeatButtons)
            {
                ((RepeatButton)rb).PreviewMouseLeftButtonUp += (object s, MouseButtonEventArgs arg) =>
                {
                    // After a spin click, commit the text now shown, as Enter does for typed text.
                    tb.UpdateSource(TextBox.TextProperty);
                };
            }
        }

        private static void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var isEnabled = (bool)e.NewValue;

            if (isEnabled == true)
            {
                var numbericBox = (C1NumericBoxEx)sender;
                var tb = (C1TextBoxBase)numbericBox.GetChildren().Single(c => c is C1TextBoxBase);
                // On re-enable, Value is rebuilt from the displayed text, parsed with the current
                // culture, when that text parses as a number.
                double value;
                if (Double.TryParse(tb.C1Text, out value))
                {
                    numbericBox.Value = value;
                }
            }
        }

        private static void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ((C1TextBoxBase)sender).UpdateSource(TextBox.TextProperty);
            }
        }
    }
}
