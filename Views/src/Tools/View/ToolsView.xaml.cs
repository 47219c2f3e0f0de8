/*
 * Code-behind of the tools window. When the window becomes visible, it moves keyboard focus to the
 * first focusable control of FunctionList. It also marks most Ctrl and Ctrl+Shift key presses as
 * handled in the preview phase.
 */
using BrareTra.Controls;
using BrareTra.Extensions;
using System;
using System.Windows;
using System.Windows.Input;

namespace Views.Tools.View
{
    /// <summary>
    /// ToolsView.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolsView : SubWindow
    {
        public ToolsView()
        {
            InitializeComponent();
        }

        protected override void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            base.OnVisibleChanged(sender, e);
            if (this.IsVisible)
            {
                // Queued at Loaded priority so the focus call runs after pending layout and render
                // work.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => FocusOnFunctionListItem()));
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // Equality means Ctrl is the only modifier, so Ctrl+A is blocked and Ctrl+C passes.
            // Ctrl+Shift+C fails this test but is blocked by the check below, while Ctrl+Alt+A
            // passes both checks.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (e.Key != Key.C &&
                    e.Key != Key.X &&
                    e.Key != Key.V)
                {
                    // Ctrl + AllKeys を使用しない

                    e.Handled = true;
                }
            }

            if (((Keyboard.Modifiers & ModifierKeys.Shift) > 0) && (Keyboard.Modifiers & ModifierKeys.Control) > 0)
            {
                // "Shift" + "Ctrl" を使用しない

                e.Handled = true;
            }
        }

        private void FocusOnFunctionListItem()
        {
            var firstFocusableChild = FunctionList.GetFirstFocusableControl();
            if (firstFocusableChild != null)
            {
                firstFocusableChild.Focus();
                return;
            }
            var control = FunctionList.GetFirstFocusableControl();
            if (control != null)
            {
                control.Focus();
            }
        }
    }
}
