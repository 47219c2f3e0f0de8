/*
 * Condition group whose conditions are chosen as a range, with a lower and an upper spec value
 * held in RangeSelectionOptions. UpdateRangeValue goes from the range to the conditions, checking
 * every condition whose spec name, read as a number, lies inside the range. UpdateSelectedValue
 * goes the other way and takes the first and last checked conditions as the bounds. UpdateValue
 * and EqualSerializeData add the options to the base copy and comparison.
 */
using BrareTraService.MMvvmLight;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using System.Globalization;
using SyneRia;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;

namespace ModelService.Component.MotorDriveSelection
{
  [DataContract (Namespace = "")]
  public class RangeSelectionComboBoxGroup : ConditionGroup
  {
    public RangeSelectionComboBoxGroup(ControlType controlName,
      GroupNameInfos groupNameInfos,
      string category,
      bool isOptionSetting,
      string hintDescription,
      RangeSelectionOptions rangeSelectionOptions,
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
      RangeSelectionOptions = rangeSelectionOptions;
    }

    private RangeSelectionOptions _rangeSelectionOptions;
    [DataMember(Order = 9)]
    public RangeSelectionOptions RangeSelectionOptions
    {
      get { return _rangeSelectionOptions; }
      private set { Set(ref _rangeSelectionOptions, value); }
    }

    /// <summary>
    /// Both bounds and every spec name are read as invariant decimals, and the test is inclusive at
    /// both ends. Example: with bounds "100" and "400" and spec names 50, 100, 200, 400 and 800,
    /// the conditions 100, 200 and 400 are checked and 50 and 800 are cleared.
    /// </summary>
    public void UpdateRangeValue()
    {
      var lowerSelectedValue = RangeSelectionOptions.LowerSelectedValue.ParseToInvariantDecimal(NumberStyles.Number);
      var upperSelectedValue = RangeSelectionOptions.UpperSelectedValue.ParseToInvariantDecimal(NumberStyles.Number);

      foreach (var condition in Conditions)
      {
        var conditionValue = condition.Spec.SpecName.ParseToInvariantDecimal(NumberStyles.Number);
        if ((lowerSelectedValue <= conditionValue) && (conditionValue <= upperSelectedValue))
        {
          condition.Value = true;
        }
        else
        {
          condition.Value = false;
        }
      }
    }

    /// <summary>
    /// The bounds follow collection order, not numeric order. First and Last throw
    /// InvalidOperationException when no condition is checked, so at least one must be checked
    /// before the call.
    /// </summary>
    public void UpdateSelectedValue()
    {
      RangeSelectionOptions.LowerSelectedValue = Conditions.First(c => c.Value).Spec.SpecName;
      RangeSelectionOptions.UpperSelectedValue = Conditions.Last(c => c.Value).Spec.SpecName;
    }

    /// <summary>
    /// Takes the other group's options through Copy before the base update; the other group must be
    /// a RangeSelectionComboBoxGroup, because the cast result is used without a null check.
    /// </summary>
    public override void UpdateValue(ConditionGroup other)
    {
      var group = other as RangeSelectionComboBoxGroup;
      RangeSelectionOptions = group.RangeSelectionOptions.Copy();

      base.UpdateValue(other);
    }

    /// <summary>
    /// Equality adds the two range bounds to the base comparison.
    /// </summary>
    public override bool EqualSerializeData(object value)
    {
      var g = value as RangeSelectionComboBoxGroup;
      return
        base.EqualSerializeData(g) &&
        RangeSelectionOptions.EqualSerializeData(g.RangeSelectionOptions);
    }
  }

  /// <summary>
  /// Serializable pair of range bounds, kept as the strings shown in the combo boxes; both default
  /// to null.
  /// </summary>
  [DataContract (Namespace = "")]
  public class RangeSelectionOptions : SerializableObservableObject, ISerializeDataEquatable
  {
    private string _lowerSelectedValue;
    private string _upperSelectedValue;

    public RangeSelectionOptions(string lowerSelectedValue = null, string upperSelectedValue = null)
    {
      LowerSelectedValue = lowerSelectedValue;
      UpperSelectedValue = upperSelectedValue;
    }

    [DataMember(Order = 2)]
    public string LowerSelectedValue
    {
      get { return _lowerSelectedValue; }
      set { Set(ref _lowerSelectedValue, value); }
    }

    [DataMember(Order = 3)]
    public string UpperSelectedValue
    {
      get { return _upperSelectedValue; }
      set { Set(ref _upperSelectedValue, value); }
    }

    /// <summary>
    /// Equal when value is a RangeSelectionOptions whose two bounds match by string comparison;
    /// null or any other type gives false.
    /// </summary>
    public bool EqualSerializeData(object value)
    {
      var o = value as RangeSelectionOptions;
      return
        o != null &&
        LowerSelectedValue == o.LowerSelectedValue &&
        UpperSelectedValue == o.UpperSelectedValue;
    }
  }
}
