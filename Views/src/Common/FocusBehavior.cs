using GalaSoft.MvvmLight.Command;
using System;
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace Views.Common
{
    /// <summary>
    /// Runs a bound command with a bound parameter whenever the attached element gets focus.
    /// </summary>
    public class FocusBehavior : Behavior<UIElement>
    {
        #region GotFocusCommand

        /// <summary>
        /// Gets or sets the command to execute when the control gotsfocus.
        /// </summary>
        /// <value>
        /// The command to execute when the control gotsfocus.
        /// </value>
        public RelayCommand<object> GotFocusCommand
        {
            get { return (RelayCommand<object>)GetValue(GotFocusCommandProperty); }
            set { SetValue(GotFocusCommandProperty, value); }
        }

        /// <summary>
        /// Registers the <see cref="P:GotFocusCommand"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GotFocusCommandProperty = DependencyProperty.Register("GotFocusCommand", typeof(RelayCommand<object>), typeof(FocusBehavior));

        #endregion

        #region GotFocusCommandParameter

        /// <summary>
        /// Gets or sets the parameter for the command to execute when the control gotsfocus.
        /// </summary>
        /// <value>
        /// The parameter for the command to execute when the control gotsfocus.
        /// </value>
        public object GotFocusCommandParameter
        {
            get { return (object)GetValue(GotFocusCommandParameterProperty); }
            set { SetValue(GotFocusCommandParameterProperty, value); }
        }

        /// <summary>
        /// Registers the <see cref="P:GotFocusCommandParameter"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty GotFocusCommandParameterProperty = DependencyProperty.Register("GotFocusCommandParameter", typeof(object), typeof(FocusBehavior));

        #endregion


        protected override void OnAttached()
        {
            base.OnAttached();
            // GotFocus is a routed event, so the command also runs when a child element of the
            // attached element gets focus.
            AssociatedObject.GotFocus += OnGotFocus;
        }

        protected override void OnDetaching()
        {
            // The handler is removed before base.OnDetaching, while AssociatedObject is still set.
            AssociatedObject.GotFocus -= OnGotFocus;
            base.OnDetaching();
        }

        private void OnGotFocus(object sender, EventArgs e)
        {
            // With no command bound, focus changes do nothing.
            GotFocusCommand?.Execute(GotFocusCommandParameter);
        }
    }
}
