/*
 * Trigger action that moves keyboard focus to the first focusable element inside Target, and falls
 * back to SecondTarget when Target has none to give. The move is queued on Target's dispatcher at
 * ApplicationIdle priority, so it runs after higher-priority pending work rather than inside the
 * trigger itself.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace Views.Common
{
    public class FocusOnFirstAction : TriggerAction<UIElement>
    {
        public UIElement Target
        {
            get { return (UIElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        public UIElement SecondTarget
        {
            get { return (UIElement)GetValue(SecondTargetProperty); }
            set { SetValue(SecondTargetProperty, value); }
        }

        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register(nameof(Target), typeof(UIElement), typeof(FocusOnFirstAction), new UIPropertyMetadata(null));
        public static readonly DependencyProperty SecondTargetProperty = DependencyProperty.Register(nameof(SecondTarget), typeof(UIElement), typeof(FocusOnFirstAction), new UIPropertyMetadata(null));

        /// <summary>
        /// A null Target does nothing, even if SecondTarget is set.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            if (Target != null)
            {
                Target.Dispatcher.InvokeAsync(() =>
                {
                    // MoveFocus returns false when nothing in that direction can take focus, which
                    // is the only case that tries SecondTarget.
                    bool result = Target.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    if (!result)
                    {
                        SecondTarget?.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                }, DispatcherPriority.ApplicationIdle);
            }
        }
    }
}
