/*
 * Condition group for a pair of text boxes holding a lower and an upper voltage, with no
 * conditions or option settings of its own. UpdateVoltageRangeTextBox drives it: it sets the
 * allowed range from the multifunction converter entry whose supply voltage matches, then resets
 * both inputs to that voltage's default when told to or when the inputs sit on the same side of
 * both limits. The input setters check each entry against the range, keep the lower input at or
 * below the upper, and show alert 9216 for rejected text.
 */
using System.Linq;
using ModelService.Component.Project;
using BrareTra.UIKit;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using System.Globalization;
using ModelService.Component.MModel;
using SyneRia;
using SyneRia.Extensions;

namespace ModelService.Component.MotorDriveSelection
{
  [DataContract (Namespace = "")]
  public class VoltageRangeTextBoxForFRXCGroup : ConditionGroup
  {
    /// <summary>
    /// The fields themselves are the data members, so deserialization fills them directly and
    /// bypasses the validating setters.
    /// </summary>
    [DataMember(Order = 1, Name = "LowerInputValue")]
    private string _lowerInputValue;
    [DataMember(Order = 2, Name = "UpperInputValue")]
    private string _upperInputValue;

    public VoltageRangeTextBoxForFRXCGroup(
      ControlType controlName,
      GroupNameInfos groupNameInfos,
      string category,
      bool isOptionSetting,
      string hintDescription,
      bool isEnabled = true)
      : base(
        controlName,
        groupNameInfos,
        category,
        category,
        isOptionSetting,
        hintDescription,
        new ObservableCollection<Condition>(),
        Enumerable.Empty<ConditionGroup>(),
        true,
        isEnabled)
    { }

    /// <summary>
    /// Text that is not a number is stored only when it equals LowerLimit, that is the "-" text
    /// shown while the lower limit value is 0; any other such text shows alert 9216 and keeps the
    /// old value. A number outside LowerLimitValue to UpperLimitValue shows the same alert. An
    /// accepted number is stored rounded down to three decimals, and if it is above the upper
    /// voltage the upper input is raised to it. Example: with a range of 200 to 240 and an upper
    /// input of 220, entering 230 is accepted and the upper input also becomes 230.
    /// </summary>
    public string LowerInputValue
    {
      get { return _lowerInputValue; }
      set
      {
        decimal inputValue;
        if (!value.TryParseToInvariantDecimal(out inputValue, System.Globalization.NumberStyles.Number))
        {
          if (value == LowerLimit)
          {
            _lowerInputValue = value;
          }
          else
          {
            AlertMessenger.Show(9216, _ => { });
          }
        }
        else if (inputValue < LowerLimitValue || inputValue > UpperLimitValue)
        {
          AlertMessenger.Show(9216, _ => { });
        }
        else
        {
          _lowerInputValue = ToDisplayString(inputValue);
          if (inputValue > UpperVoltage)
            UpperInputValue = _lowerInputValue;
        }

        // Both notifications are raised even when the entry was rejected, so a bound text box
        // reloads the stored value in place of the rejected text.
        RaisePropertyChanged("LowerInputValue");
        RaisePropertyChanged("LowerVoltage");
      }
    }

    /// <summary>
    /// Numeric view of the lower input; text that does not parse, such as "-", counts as 0.
    /// </summary>
    public decimal LowerVoltage
    {
      get
      {
        decimal decLowerVoltage;
        return LowerInputValue.TryParseToInvariantDecimal(out decLowerVoltage, NumberStyles.Number) ? decLowerVoltage : 0M;
      }
    }

    /// <summary>
    /// Mirrors LowerInputValue: text that is not a number must equal UpperLimit, and an accepted
    /// value below the lower voltage pulls the lower input down to it. The two setters can call
    /// each other, but the second call finds both inputs equal and stops there.
    /// </summary>
    public string UpperInputValue
    {
      get { return _upperInputValue; }
      set
      {
        decimal inputValue;
        if (!value.TryParseToInvariantDecimal(out inputValue, System.Globalization.NumberStyles.Number))
        {
          if (value == UpperLimit)
          {
            _upperInputValue = value;
          }
          else
          {
            AlertMessenger.Show(9216, _ => { });
          }
        }
        else if (inputValue < LowerLimitValue || inputValue > UpperLimitValue)
        {
          AlertMessenger.Show(9216, _ => { });
        }
        else
        {
          _upperInputValue = ToDisplayString(inputValue);
          if (inputValue < LowerVoltage)
            LowerInputValue = _upperInputValue;
        }

        RaisePropertyChanged("UpperInputValue");
        RaisePropertyChanged("UpperVoltage");
      }
    }

    public decimal UpperVoltage
    {
      get
      {
        decimal decUpperVoltage;
        return UpperInputValue.TryParseToInvariantDecimal(out decUpperVoltage, NumberStyles.Number)
          ? decUpperVoltage
          : 0M;
      }
    }

    /// <summary>
    /// Text shown as the smallest allowed value; while LowerLimitValue is 0 no range is known and
    /// "-" is shown.
    /// </summary>
    public string LowerLimit
    {
      get { return LowerLimitValue == 0 ? DisabledValue : ToDisplayString(LowerLimitValue); }
    }

    /// <summary>
    /// Uses the same zero test on LowerLimitValue as LowerLimit, so both limits switch to "-"
    /// together.
    /// </summary>
    public string UpperLimit
    {
      get { return LowerLimitValue == 0 ? DisabledValue : ToDisplayString(UpperLimitValue); }
    }

    /// <summary>
    /// 入力可能の最小値（下限値の最小値）
    /// </summary>
    private decimal LowerLimitValue { get; set; }

    /// <summary>
    /// 入力可能の最大値（上限値の最大値）
    /// </summary>
    private decimal UpperLimitValue { get; set; }

    /// <summary>
    /// Rounds down to three decimal places and writes the number with the invariant culture, so the
    /// text does not depend on the user's locale.
    /// </summary>
    private static string ToDisplayString(decimal value)
    {
      return value.Round(DecimalExtensions.RoundType.RoundDown, 3).ToInvariantString();
    }

    /// <summary>
    /// isReset forces the defaults. Otherwise they are applied only when both limits are above
    /// their inputs or both are below, since &amp;&amp; binds tighter than ||. Example: with limits
    /// 380 and 480 and both inputs at 220, 380 &gt; 220 and 480 &gt; 220 hold, so a 400 V supply
    /// resets both inputs to "440.000".
    /// </summary>
    public void UpdateVoltageRangeTextBox(PowerSupply powerSupply, bool isReset = false)
    {
      UpdateInputRange((decimal)powerSupply.VoltageValue);

      if (isReset || (LowerLimitValue > LowerVoltage) && (UpperLimitValue > UpperVoltage) || (LowerLimitValue < LowerVoltage) && (UpperLimitValue < UpperVoltage))
      {
        UpdateDefaultValue((decimal)powerSupply.VoltageValue);
      }
    }

    /// <summary>
    /// SingleOrDefault throws when more than one entry has this supply voltage and gives null when
    /// none has it, and the range then becomes 0 to 0. Otherwise the range runs from the lowest
    /// rated lower limit to the highest rated upper limit among the entry's converters.
    /// </summary>
    private void UpdateInputRange(decimal voltage)
    {
      var converterSeries = ApplicationInfo.MultifunctionConverterCollection
        .SingleOrDefault(converter => (decimal)converter.PowerSupplyVoltage == voltage);
      if (converterSeries != null)
      {
        LowerLimitValue = converterSeries.Min(converter => (decimal)converter.RatedVoltage.LowerLimit);
        UpperLimitValue = converterSeries.Max(converter => (decimal)converter.RatedVoltage.UpperLimit);
      }
      else
      {
        LowerLimitValue = 0M;
        UpperLimitValue = 0M;
      }

      RaisePropertyChanged("LowerLimit");
      RaisePropertyChanged("UpperLimit");
    }

    /// <summary>
    /// Only 200 V and 400 V supplies have default inputs. Any other voltage writes "-", which the
    /// setters accept only while the lower limit value is 0 and otherwise reject with the alert.
    /// </summary>
    private void UpdateDefaultValue(decimal voltage)
    {
      if (voltage == 200M)
      {
        LowerInputValue = InitialValue200V;
        UpperInputValue = InitialValue200V;
      }
      else if (voltage == 400M)
      {
        LowerInputValue = InitialValue400V;
        UpperInputValue = InitialValue400V;
      }
      else
      {
        LowerInputValue = DisabledValue;
        UpperInputValue = DisabledValue;
      }
    }

    /// <summary>
    /// Default texts, already in the three-decimal form that ToDisplayString produces.
    /// </summary>
    private static readonly string InitialValue200V = "220.000";
    private static readonly string InitialValue400V = "440.000";
    private static readonly string DisabledValue = "-";

    /// <summary>
    /// Copies only the two input texts, straight into the fields without validation, and does not
    /// call the base update, so the limits stay as they are.
    /// </summary>
    public override void UpdateValue(ConditionGroup other)
    {
      var group = other as VoltageRangeTextBoxForFRXCGroup;

      _lowerInputValue = group.LowerInputValue;
      RaisePropertyChanged("LowerInputValue");

      _upperInputValue = group.UpperInputValue;
      RaisePropertyChanged("UpperInputValue");
    }

    /// <summary>
    /// Compares only the two input texts; the base data take no part in this equality.
    /// </summary>
    public override bool EqualSerializeData(object value)
    {
      var g = value as VoltageRangeTextBoxForFRXCGroup;
      return
        g != null &&
        LowerInputValue == g.LowerInputValue &&
        UpperInputValue == g.UpperInputValue;
    }
  }
}
