/*
 * Condition group with a single choice, shown in a combo box and held as a spec name in
 * SingleSelectionOptions. UpdateSelectedValue writes the first checked condition's spec name into
 * the options. UpdateValue and EqualSerializeData add those options to the base copy and
 * comparison.
 */
using BrareTraService.MMvvmLight;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;
using SyneRia.CustomAttribute;
using SyneRia.Extensions.Object;

namespace ModelService.Component.MotorDriveSelection
{
  [DataContract (Namespace = "")]
  public class SingleSelectionComboBoxGroup : ConditionGroup
  {
    public SingleSelectionComboBoxGroup(ControlType controlName,
      GroupNameInfos groupNameInfos,
      string category,
      bool isOptionSetting,
      string hintDescription,
      SingleSelectionOptions singleSelectionOptions,
      ObservableCollection<Condition> condition,
      IEnumerable<ConditionGroup> optionSettings,
      bool isShareAxis = false,
      bool isEnabled = true)
      : base(
        controlName,
        groupNameInfos,
        category,
        category,
        isOptionSetting,
        hintDescription,
        condition,
        optionSettings,
        isShareAxis,
        isEnabled)
    {
      SingleSelectionOptions = singleSelectionOptions;
    }

    /// <summary>
    /// Serialized as the first member of this contract; the setter is private, so outside code
    /// replaces it only through UpdateValue.
    /// </summary>
    private SingleSelectionOptions _singleSelectionOptions;
    [DataMember(Order = 1)]
    public SingleSelectionOptions SingleSelectionOptions
    {
      get { return _singleSelectionOptions; }
      private set { Set(ref _singleSelectionOptions, value); }
    }

    /// <summary>
    /// Takes the spec name of the first condition, in collection order, whose Value is true. First
    /// throws InvalidOperationException when none is checked, so a condition must be checked before
    /// the call.
    /// </summary>
    public void UpdateSelectedValue()
    {
      SingleSelectionOptions.SelectedValue = Conditions.First(c => c.Value).Spec.SpecName;
    }
    
    /// <summary>
    /// Takes Copy of the other group's options, then lets the base copy the rest. The other group
    /// must be a SingleSelectionComboBoxGroup, because the cast result is used without a null
    /// check.
    /// </summary>
    public override void UpdateValue(ConditionGroup other)
    {
      var group = other as SingleSelectionComboBoxGroup;
      SingleSelectionOptions = group.SingleSelectionOptions.Copy();

      base.UpdateValue(other);
    }

    /// <summary>
    /// Equal when the base data and the selected values both match.
    /// </summary>
    public override bool EqualSerializeData(object value)
    {
      var g = value as SingleSelectionComboBoxGroup;
      return
        base.EqualSerializeData(g) &&
        SingleSelectionOptions.EqualSerializeData(g.SingleSelectionOptions);
    }
  }

  /// <summary>
  /// Serializable holder of the chosen spec name. The NullableMember attribute marks null as
  /// allowed, since the regenerative option starts with this value null.
  /// </summary>
  [DataContract (Namespace = "")]
  public class SingleSelectionOptions : SerializableObservableObject, ISerializeDataEquatable
  {
    private string _selectedValue;

    public SingleSelectionOptions(string selectedValue = null)
    {
      SelectedValue = selectedValue;
    }

    [DataMember(Order = 1)]
    [NullableMember("回生オプションの初期状態ではこの値をnullとしているため")]
    public string SelectedValue
    {
      get { return _selectedValue; }
      set { Set(ref _selectedValue, value); }
    }

    /// <summary>
    /// Equal when value is a SingleSelectionOptions with the same SelectedValue; two null
    /// selections count as equal.
    /// </summary>
    public bool EqualSerializeData(object value)
    {
      var o = value as SingleSelectionOptions;
      return
        o != null &&
        SelectedValue == o.SelectedValue;
    }
  }
}
