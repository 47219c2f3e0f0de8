/*
 * Binds a ComboBox's selection to a ValueAndValidationAbs through the attached SelectedValue
 * property. Each new value replaces the ComboBox's ValidationBehavior, kept in a private attached
 * property. The behavior pushes the value into the ComboBox and validates each user selection
 * before writing it back, reverting rejected ones. It also follows the value when its owner calls
 * NotifyValueUpdate. The dummy default makes the initial state do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.Controls
{
    public static class ValidableComboboxHelper
    {
        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.RegisterAttached("SelectedValue", typeof(ValueAndValidationAbs), typeof(ValidableComboboxHelper), new PropertyMetadata(ValueAndValidationDummy.Default, SelectedValueChanged));

        public static void SetSelectedValue(DependencyObject obj, ValueAndValidationAbs args)
        {
            obj.SetValue(SelectedValueProperty, args);
        }

        public static Object GetSelectedValue(DependencyObject obj)
        {
            return obj.GetValue(SelectedValueProperty);
        }

        private static void SelectedValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var combobox = obj as ComboBox;
            // Detaches the old behavior's selection handler before storing a new one, so only the
            // latest behavior writes to its value.
            if (args.OldValue != args.NewValue)
            {
                var existing = combobox.GetValue(ValidationBehaviorProperty);
                if (existing is ValidationBehavior)
                    (existing as ValidationBehavior).Terminate();
                combobox.ClearValue(ValidationBehaviorProperty);
                combobox.SetValue(ValidationBehaviorProperty, new ValidationBehavior(combobox, args.NewValue as ValueAndValidationAbs));
            }
        }

        private static readonly DependencyProperty ValidationBehaviorProperty = DependencyProperty.RegisterAttached("ValidationBehavior", typeof(ValidationBehavior), typeof(ComboBox), null);

        private class ValidationBehavior
        {
            public ValidationBehavior(ComboBox comboBox, ValueAndValidationAbs validablevValue)
            {
                this._comboBox = comboBox;
                this._validablevValue = validablevValue;
                // The dummy throws on any member access, so a behavior for it hooks nothing.
                if (validablevValue is ValueAndValidationDummy)
                    return;
                comboBox.SelectedValue = validablevValue.Value;
                comboBox.SelectionChanged += this.OnSelectionChanged;
                // MVVM Light's messenger holds the recipient weakly, so this registration does not
                // by itself keep the behavior alive.
                validablevValue.RegisterValueChangedWeakEvent(this, this.OnValueUpdated);
            }

            public void Terminate()
            {
                // Removing a handler that was never added, as for the dummy, does nothing.
                this._comboBox.SelectionChanged -= this.OnSelectionChanged;
            }

            private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // Skips selection changes caused by UpdateValue itself, which would otherwise be
                // validated and written back again.
                if (updating)
                    return;
                var selectedValue = this._comboBox.SelectedValue;
                // A valid selection is written to the value; an invalid one snaps the ComboBox
                // back to the current value.
                if (this._validablevValue.Validation(selectedValue))
                    this._validablevValue.Value = selectedValue;
                else
                    this.UpdateValue();
            }

            private void OnValueUpdated(ValueAndValidationAbs valueAndValidation)
            {
                this.UpdateValue();
            }

            private void UpdateValue()
            {
                this.updating = true;
                try
                {
                    this._comboBox.SelectedValue = this._validablevValue.Value;
                }
                finally
                {
                    // Reset in finally so an exception from the setter cannot leave selection
                    // handling switched off.
                    this.updating = false;
                }
            }

            private readonly ComboBox _comboBox;
            private readonly ValueAndValidationAbs _validablevValue;
            bool updating = false;
        }
    }

    public abstract class ValueAndValidationAbs
    {
        public abstract object Value { get; set; }

        public abstract bool Validation(object value);

        public void RegisterValueChangedWeakEvent(object rep, Action<ValueAndValidationAbs> action)
        {
            this.valueChangedMessenger.Register(rep, action);
        }

        public void NotifyValueUpdate()
        {
            // Sends this instance to every action registered through
            // RegisterValueChangedWeakEvent; in the helper that re-selects the current value.
            this.valueChangedMessenger.Send(this);
        }

        /// <summary>
        /// Each instance has its own messenger, so notifications reach only actions registered on
        /// that instance.
        /// </summary>
        GalaSoft.MvvmLight.Messaging.Messenger valueChangedMessenger =
            new GalaSoft.MvvmLight.Messaging.Messenger();
    }

    public class ValueAndValidationDummy : ValueAndValidationAbs
    {
        public override object Value
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public override bool Validation(object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shared default of the attached property; the helper checks for this type and never
        /// touches its members.
        /// </summary>
        public static ValueAndValidationAbs Default = new ValueAndValidationDummy();
    }
}
