/*
 * A RadioButton whose IsChecked uses overridden metadata. Its default binding update trigger is
 * Explicit, and the change callback runs the base callback, then pushes a dirty binding to its
 * source itself. Checking a button also calls RadioButton's non-public UpdateRadioButtonGroup
 * through reflection from the coerce callback.
 */
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BrareTra.Controls
{
    public class RadioButtonEx : RadioButton
    {
        static RadioButtonEx()
        {
            UpdateRadioButtonGroupCore = typeof(RadioButton).GetMethod("UpdateRadioButtonGroup", BindingFlags.NonPublic | BindingFlags.Instance);
            UpdateRadioButtonGroup = r => UpdateRadioButtonGroupCore.Invoke(r, null);

            var oldMetadata = IsCheckedProperty.GetMetadata(typeof(RadioButton)) as System.Windows.FrameworkPropertyMetadata;
            var metadata = new System.Windows.FrameworkPropertyMetadata(
                oldMetadata.DefaultValue,
                System.Windows.FrameworkPropertyMetadataOptions.Journal | System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) =>
                {
                    oldMetadata.PropertyChangedCallback?.Invoke(d, e);
                    var bexp = (d as RadioButton).GetBindingExpression(ToggleButton.IsCheckedProperty);
                    if (bexp != null && bexp.IsDirty)
                        bexp.UpdateSource();
                },
                (d, e) =>
                {
                    // A null or non-bool value counts as unchecked. The value is returned as is,
                    // so coercion never alters it.
                    var @checked = (e as bool?).GetValueOrDefault();
                    var radioButton = d as RadioButton;
                    if (@checked)
                        UpdateRadioButtonGroup(radioButton);
                    return e;
                },
                false,
                System.Windows.Data.UpdateSourceTrigger.Explicit);
            IsCheckedProperty.OverrideMetadata(typeof(RadioButtonEx), metadata);
        }

        /// <summary>
        /// Returns a new GUID string on each call, usable as a GroupName that no other group
        /// shares.
        /// </summary>
        public static string NewGroupName() => Guid.NewGuid().ToString();

        static MethodInfo UpdateRadioButtonGroupCore;
        static Action<RadioButton> UpdateRadioButtonGroup;
    }
}
