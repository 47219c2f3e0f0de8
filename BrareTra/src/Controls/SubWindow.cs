/*
 * Base control that, on each visibility change, updates child visibility through WindowManager.
 * Unless IndicatorInSourceState is set, it then runs the overridable IndicatorAction under the
 * standby indicator with Header as its text. An empty Header leaves the indicator's default text.
 */
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.Controls
{
    public class SubWindow : UserControl
    {
        protected string Header { get; set; } = string.Empty;

        public SubWindow ()
        {
            // Removing before adding keeps the handler attached at most once.
            IsVisibleChanged -= OnVisibleChanged;
            IsVisibleChanged += OnVisibleChanged;
        }

        public bool IndicatorInSourceState { get { return (bool)GetValue(IndicatorInSourceStateProperty); } set { SetValue(IndicatorInSourceStateProperty, value); } }

        public static readonly DependencyProperty IndicatorInSourceStateProperty = DependencyProperty.RegisterAttached("IndicatorInSourceState", typeof(bool), typeof(SubWindow), new PropertyMetadata(false));

        protected virtual void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            WindowManager.ChangeChildrenVisibility("sender", IsVisible);
            if (!IndicatorInSourceState)
                IndicatorController.ShowStandby(() => IndicatorAction(), Header);
        }

        protected virtual void IndicatorAction()
        {
        }
    }
}
