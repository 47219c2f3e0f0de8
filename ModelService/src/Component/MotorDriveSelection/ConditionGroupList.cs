/*
 * Holds a named, ordered set of condition groups for motor and drive selection and finds each
 * group by its category string. The typed properties return a whole group or the valid spec names
 * from ConditionGroupHelper.GetValidSpecName, parsed into numbers, bools or enums. UpdateValue
 * copies selections from another list by matching categories. The Add methods fill groups from
 * custom motor, amp and partner gearbox data. The gear methods set IsEnabled and IsVisible on the
 * subset whose group name is "TransmissionMotorCommonSettings". Two static fields keep the partner
 * vendor and ratio groups, and every instance in the process shares them.
 */
using GalaSoft.MvvmLight.Helpers;
using ModelService.Component.MModel;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// The empty namespace and the Order values fix the serialized shape: LoadMechanismName first,
  /// then ConditionGroups.
  /// </summary>
  [DataContract(Namespace = "")]
  public class ConditionGroupList : IEnumerable<ConditionGroup>, ISerializeDataEquatable
  {
    /// <summary>
    /// The collection is stored by reference, not copied, so Replace and the Inserts in
    /// AddPartnerMakerGearConditions also change the caller's collection.
    /// </summary>
    public ConditionGroupList(string mechName, ObservableCollection<ConditionGroup> conditionGroups)
    {
      LoadMechanismName = mechName;
      ConditionGroups = conditionGroups;
    }

    [DataMember(Order = 0)]
    public string LoadMechanismName { get; private set; }
    [DataMember(Order = 1)]
    public ObservableCollection<ConditionGroup> ConditionGroups { get; private set; }

    // 共通
    public ConditionGroup PowerSupplyVoltageCondition => GetConditionGroup(ConditionGroup.PowerSupplyVoltage);
    /// <summary>
    /// Each of these lookups goes through GetConditionGroup, so it returns null when no group has
    /// that category and throws when two groups share it.
    /// </summary>
    public ConditionGroup MaximallyIncreasedTorqueCondition => GetConditionGroup(ConditionGroup.MaximallyIncreasedTorque);

    // 容量
    public IEnumerable<ConditionGroup> CapacityCondition => this.Where(cg => cg.Category.StartsWith("Capacity"));
    public ConditionGroup CapacitykWCondition => GetConditionGroup(ConditionGroup.CapacitykW);
    public ConditionGroup CapacityNmCondition => GetConditionGroup(ConditionGroup.CapacityNm);
    public ConditionGroup CapacityACondition => GetConditionGroup(ConditionGroup.CapacityA);
    public ConditionGroup CapacityNCondition => GetConditionGroup(ConditionGroup.CapacityN);
    /// <summary>
    /// The as cast also gives null when the group exists but is not a SingleSelectionComboBoxGroup.
    /// </summary>
    public SingleSelectionComboBoxGroup TemperatureCondition => GetConditionGroup(ConditionGroup.AmbientTemperature) as SingleSelectionComboBoxGroup;
    public SingleSelectionComboBoxGroup AltitudeCondition => GetConditionGroup(ConditionGroup.Altitude) as SingleSelectionComboBoxGroup;

    // 保護
    public ConditionGroup WaterproofCondition => GetConditionGroup(ConditionGroup.Waterproof);
    public ConditionGroup DustproofCondition => GetConditionGroup(ConditionGroup.Dustproof);
    public ConditionGroup BrakeOptionCondition => GetConditionGroup(ConditionGroup.BrakeOption);

    // 回転速度
    public ConditionGroup RatedSpeedCondition => GetConditionGroup(ConditionGroup.RatedSpeed);

    // 変動要素
    public ConditionGroupList GearOptionCondition => new ConditionGroupList(LoadMechanismName, new ObservableCollection<ConditionGroup>(this.Where(cg => cg.GroupNameInfos.Name == "TransmissionMotorCommonSettings")));
    /// <summary>
    /// Callers that dereference these results, such as UpdateValue and the Add methods, need the
    /// group to be present in the list.
    /// </summary>
    public ConditionGroup GearCondition => GetConditionGroup(ConditionGroup.Gear);
    public ConditionGroup GearTypeCondition => GetConditionGroup(ConditionGroup.GearType);
    public ConditionGroup ShaftDirectionCondition => GetConditionGroup(ConditionGroup.ShaftDirection);
    public ConditionGroup GearRatioCondition => GetConditionGroup(ConditionGroup.GearRatio);
    public ConditionGroup VendorCondition => GetConditionGroup(ConditionGroup.Vendor);
    public SingleSelectionComboBoxGroup GearRatioByPartnerVendorCondition => GetConditionGroup(ConditionGroup.GearRatioByPartnerVendor) as SingleSelectionComboBoxGroup;
    public ConditionGroup NumberOfPolesCondtion => GetConditionGroup(ConditionGroup.NumberOfPoles);

    // 回生
    public RegenerativeOptionGroup RegenerativeResistorCondition => GetConditionGroup(ConditionGroup.RegenerativeResistor) as RegenerativeOptionGroup;
    public RegenerativeOptionGroup PowerRegenerativeConverterCondition => GetConditionGroup(ConditionGroup.PowerRegenerativeConverter) as RegenerativeOptionGroup;
    public RegenerativeOptionGroup SimpleConverterCondition => GetConditionGroup(ConditionGroup.SimpleConverter) as RegenerativeOptionGroup;
    public RegenerativeOptionGroup MultifunctionConverterCondition => GetConditionGroup(ConditionGroup.MultifunctionConverter) as RegenerativeOptionGroup;

    // LM
    public ConditionGroup RatedSpeedLMCondition => GetConditionGroup(ConditionGroup.RatedSpeedLM);
    // 機能
    public ConditionGroup EncoderResolutionCondition => GetConditionGroup(ConditionGroup.EncoderResolution);
    public ConditionGroup CommandIFCondition => GetConditionGroup(ConditionGroup.CommandIF);
    public ConditionGroup MultipleRatingCondition => GetConditionGroup(ConditionGroup.MultipleRating);
    public ConditionGroup ControlMethodCondition => GetConditionGroup(ConditionGroup.ControlMethod);
    public ConditionGroup PMTrqBoostCondition => GetConditionGroup(ConditionGroup.PMTrqBoost);

    // ほか
    public IEnumerable<int> SelectedPowerSupplyVoltage => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.PowerSupplyVoltage).Select(c => int.Parse(c));
    /// <summary>
    /// These sequences are lazy, so spec names are read and parsed again on each enumeration, and a
    /// parse failure such as bool.Parse("yes") only throws when the caller enumerates.
    /// </summary>
    public IEnumerable<bool> SelectedMaximallyIncreasedTorque => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.MaximallyIncreasedTorque).Select(c => bool.Parse(c));
    /// <summary>
    /// Spec names are parsed with NumberStyles.Number, which accepts thousands separators and a
    /// decimal point but no currency or exponent.
    /// </summary>
    public IEnumerable<decimal> SelectedCapacitykW => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.CapacitykW).Select(c => c.ParseToInvariantDecimal(NumberStyles.Number));
    public IEnumerable<decimal> SelectedCapacityNm => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.CapacityNm).Select(c => c.ParseToInvariantDecimal(NumberStyles.Number));
    public IEnumerable<decimal> SelectedCapacityA => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.CapacityA).Select(c => c.ParseToInvariantDecimal(NumberStyles.Number));
    public IEnumerable<decimal> SelectedCapacityN => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.CapacityN).Select(c => c.ParseToInvariantDecimal(NumberStyles.Number));
    /// <summary>
    /// The cast to int? makes FirstOrDefault return null when no spec is valid, so "no temperature
    /// chosen" differs from a chosen 0.
    /// </summary>
    public int? SelectedAmbientTemperature => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.AmbientTemperature).Select(c => int.Parse(c)).Cast<int?>().FirstOrDefault();
    public int? SelectedAltitude => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.Altitude).Select(c => int.Parse(c)).Cast<int?>().FirstOrDefault();
    /// <summary>
    /// Unlike the nullable ones above, this gives 0 when no spec is valid, so an empty selection
    /// and a spec of "0" look the same.
    /// </summary>
    public int SelectedWaterproof => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.Waterproof).Select(c => int.Parse(c)).FirstOrDefault();
    public int SelectedDustproof => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.Dustproof).Select(c => int.Parse(c)).FirstOrDefault();
    public IEnumerable<decimal> SelectedRatedSpeed => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.RatedSpeed).Select(c => c.ParseToInvariantDecimal(NumberStyles.Number));
    public IEnumerable<string> SelectedMounting => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.Mounting);
    public IEnumerable<decimal> SelectedMaxSpeed => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.RatedSpeedLM).Select(c => c.ParseToInvariantDecimal(NumberStyles.Number));
    public IEnumerable<bool> SelectedBrakeOption => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.BrakeOption).Select(c => bool.Parse(c));
    /// <summary>
    /// First throws when the Gear group has no valid spec, so at least one gear option must be
    /// selected before this is read.
    /// </summary>
    public string SelectedGear => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.Gear).First();
    public bool IsSelectedPartnerGearBox => SelectedGear == Condition.GearBoxByPartnerVendor;
    public IEnumerable<ReducerTypeName> SelectedGearType => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.GearType).ToReduceType();
    public IEnumerable<string> SelectedShaftDirection => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.ShaftDirection);
    public IEnumerable<string> SelectedGearRatio => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.GearRatio);
    /// <summary>
    /// Returns null when no vendor spec is valid, and UpdateValue matches on that value.
    /// </summary>
    public string SelectedVendor => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.Vendor).FirstOrDefault();
    public string SelectedGearRatioByPartnerVendor
    {
      get
      {
        // A valid spec name is used first. Otherwise the value comes from the combo box's
        // SelectedValue below.
        var ratio = ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.GearRatioByPartnerVendor).FirstOrDefault();
        if (ratio != null)
        {
          return ratio;
        }

        var single = GetConditionGroup(ConditionGroup.GearRatioByPartnerVendor) as SingleSelectionComboBoxGroup;
        // The fallback needs the GearRatioByPartnerVendor group to exist as a
        // SingleSelectionComboBoxGroup, or single is null here.
        return single.SingleSelectionOptions.SelectedValue;
      }
    }
    public IEnumerable<bool> SelectedOilSeal => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.OilSeal).Select(c => bool.Parse(c));
    public IEnumerable<StructureSpec> SelectedStructureSpec => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.StructureSpec).ToStructureSpec();
    public IEnumerable<bool> SelectedAbsoluteEncoder => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.AbsoluteEncoder).Select(c => bool.Parse(c));
    public int SelectedEncoderResolution => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.EncoderResolution).Select(c => int.Parse(c)).FirstOrDefault();
    public IEnumerable<MotorType> SelectedMotorType => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.MotorType).ToMotorType();
    public IEnumerable<string> SelectedMotorEfficiency => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.MotorEfficiency);
    public IEnumerable<string> SelectedNumberOfPoles => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.NumberOfPoles);
    public IEnumerable<string> SelectedCoolingMethod => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.CoolingMethod);
    public IEnumerable<string> SelectedRegenerativeResistor => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.RegenerativeResistor);
    public IEnumerable<string> SelectedRegenerativeConverter => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.PowerRegenerativeConverter);
    public IEnumerable<string> SelectedSimpleConverter => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.SimpleConverter);
    public IEnumerable<string> SelectedMultifunctionConverter => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.MultifunctionConverter);
    public IEnumerable<string> SelectedCommandIF => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.CommandIF);
    public IEnumerable<string> SelectedMultipleRating => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.MultipleRating);
    public IEnumerable<string> SelectedControlMethod => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.ControlMethod);
    public IEnumerable<int> SelectedPMTrqBoost => ConditionGroupHelper.GetValidSpecName(this, ConditionGroup.PMTrqBoost).Select(c => int.Parse(c));

    /// <summary>
    /// Walks this list's groups and pulls each one's state from the group in other with the same
    /// category. SingleOrDefault throws if other repeats a category, and groups with no counterpart
    /// stay as they are.
    /// </summary>
    public void UpdateValue(ConditionGroupList other)
    {
      foreach (var item in this)
      {
        var otherConditionGroup = other.SingleOrDefault(cnd => cnd.Category == item.Category);
        if (otherConditionGroup != null)
        {
          if (item.Category == ConditionGroup.Vendor)
          {
            // If this list has no vendor condition whose spec name equals other's selected vendor,
            // the vendor group is left unchanged. Instead the Gear group is forced to its "false"
            // option: the condition with spec name "false" becomes true and every other gear
            // condition becomes false.
            if (item.Conditions.Any(condition => condition.Spec.SpecName == other.SelectedVendor) == false)
            {
              foreach (var cnd in GearCondition)
              {
                cnd.Value = cnd.Spec.SpecName == "false";
              }
            }
            else
            {
              // All vendor conditions are cleared before copying, so a selection left over in this
              // list cannot stay selected next to the copied one.
              foreach (var reset in item)
              {
                reset.Value = false;
              }
              item.UpdateValue(otherConditionGroup);
            }
          }
          else
          {
            item.UpdateValue(otherConditionGroup);
          }
        }
      }
    }

    // 置き換え
    public void Replace(ConditionGroup replaceItem)
    {
      // Single throws unless exactly one existing group has the replacement's category. The
      // collection extension then swaps the new group in for that target.
      var replaceTarget = this.Single(item => item.Category == replaceItem.Category);
      ConditionGroups.Replace(replaceItem, replaceTarget);
    }

    /// <summary>
    /// Returns every spec name in the matching groups, selected or not, unlike the GetValidSpecName
    /// calls above. Because it uses Where, several groups with the same category are all included.
    /// </summary>
    public IEnumerable<string> GetSpecName(string category)
    {
      if (this.Any(cg => cg.Category == category) == false)
      {
        return Enumerable.Empty<string>();
      }
      return this.Where(cg => cg.Category == category)
        .SelectMany(cg => cg.Conditions)
        .Select(c => c.Spec.SpecName);
    }

    /// <summary>
    /// SingleOrDefault makes category a unique key: a missing category gives null, and a repeated
    /// one throws.
    /// </summary>
    public ConditionGroup GetConditionGroup(string category)
    {
      var key = this.SingleOrDefault(cg => cg.Category == category);
      return key;
    }

    // 変動要素のグループ Enabled更新
    public void UpdateIsEnabledGearCondition(bool isEnabled)
    {
      // GearOptionCondition builds a new list on each access, but it holds the same group objects,
      // so IsEnabled changes reach this list. The Gear, Vendor and GearRatioByPartnerVendor groups
      // are skipped and keep their current state.
      GearOptionCondition.Where(cg => cg.Category != ConditionGroup.Gear && cg.Category != ConditionGroup.Vendor && cg.Category != ConditionGroup.GearRatioByPartnerVendor).ForEach(cg => cg.IsEnabled = isEnabled);
      // The OilSeal group must exist exactly once, and it is always set opposite to the gear
      // options. For example, isEnabled true enables the gear options and disables the oil seal.
      var key = this.Single(cg => cg.Category == ConditionGroup.OilSeal);
      key.IsEnabled = !isEnabled;
    }

    // 変動要素のグループ Visible更新
    public void UpdateVisibilityGearCondition(bool isEnabledPartnerVendor)
    {
      // The Gear group is always shown. The Vendor and GearRatioByPartnerVendor groups are shown
      // only in partner vendor mode, and every other gear option group is shown only outside it.
      // With false, the vendor group is hidden and the gear type and ratio groups are shown.
      foreach (var cg in GearOptionCondition)
      {
        if (cg.Category == ConditionGroup.Gear)
        {
          cg.IsVisible = true;
        }
        else if (cg.Category == ConditionGroup.GearRatioByPartnerVendor)
        {
          cg.IsVisible = isEnabledPartnerVendor;
        }
        else if (cg.Category == ConditionGroup.Vendor)
        {
          cg.IsVisible = isEnabledPartnerVendor;
        }
        else
        {
          cg.IsVisible = !isEnabledPartnerVendor;
        }
      }
    }

    #region 追加

    // 共通
    public void AddCustomMotorConditions(IEnumerable<MotorSeriesCollection> customMotor, string mechaName)
    {
      // The voltage, temperature and altitude groups are filled for every mechanism, so all three
      // must exist. The mechaName parameter, not LoadMechanismName, picks the branch below.
      PowerSupplyVoltageCondition.AddPowerSupplyVoltageConditions(customMotor.GetPowerSupplyVoltages());
      TemperatureCondition.AddTemperatureConditions(customMotor.GetTemperatures());
      AltitudeCondition.AddAltitudeConditions(customMotor.GetAltitudes());

      // 機種ごと
      if (mechaName == "LinearServo")
      {
        // The "LinearServo" branch fills only the thrust (N) capacity group and the LM speed
        // group.
        CapacityNCondition.AddConditions(customMotor.GetRatedThrusts());
        RatedSpeedLMCondition.AddConditions(customMotor.GetRatedSpeeds());
      }
      else
      {
        // Every other mechanism name fills the kW, Nm and A capacity groups, rated speed, gear
        // ratio and encoder resolution groups instead.
        CapacitykWCondition.AddConditions(customMotor.GetOutputs());
        CapacityNmCondition.AddConditions(customMotor.GetRatedTorques());
        CapacityACondition.AddConditions(customMotor.GetRatedCurrents());
        RatedSpeedCondition.AddConditions(customMotor.GetRatedSpeedsForFiltering());
        GearRatioCondition.AddGearRatioConditions(customMotor.GetDisplayRatios());
        EncoderResolutionCondition.AddConditions(customMotor.GetEncoderResolutions());
      }
    }

    /// <summary>
    /// This group is built from the gearBoxSeries of the first call only, and later calls on any
    /// instance reuse it whatever series they pass.
    /// </summary>
    static ConditionGroup vendorConditionGroup;
    /// <summary>
    /// This group is cached the same way as vendorConditionGroup, from the first call's data.
    /// </summary>
    static ConditionGroup gearRatioByParnerVendorConditionGroup;
    public void AddPartnerMakerGearConditions(IEnumerable<PartnerGearBoxSeries> gearBoxSeries)
    {
      // ギヤタイプの変更はParnerGearBoxで変更がないのでCollectionからDelete、Replaceしない
      GearCondition.AddPartnerMakerGearCondition();

      // The new groups go in right after the gear ratio group. For example, with GearRatio at
      // index 5, the vendor group goes in at 6 and the partner ratio group at 7.
      int gearRatioIndex = ConditionGroups.IndexOf(GearRatioCondition);

      if (vendorConditionGroup == null)
      {
        // Vendor names are de-duplicated in first-seen order. Each becomes an unselected condition
        // with an empty string, then the first is selected so a vendor is chosen from the start.
        // First needs at least one series on the first call.
        var vendors = gearBoxSeries.Select(series => series.PartnerProductInfo.Vendor.Name).Distinct();
        var vendorConditions = vendors.Select(vendor => new Condition(new Specification(vendor, null), string.Empty, false)).Copy();
        vendorConditions.First().Value = true;
        vendorConditionGroup = ConditionGroup.CreateVendorConditionGroup(vendorConditions);
      }
      // A copy of the cached group is inserted rather than the cached instance itself.
      ConditionGroups.Insert(gearRatioIndex + 1, vendorConditionGroup.Copy());

      if (gearRatioByParnerVendorConditionGroup == null)
      {
        // Nominal ratios from all reducers of all series are de-duplicated.
        var ratios = gearBoxSeries.SelectMany(series => series.Reducers.Select(gear => gear.NominalGearRatio)).Distinct();
        // Ratios are sorted largest first by the value ParseFraction gives, and a ratio that
        // doesn't parse is ranked as 1.
        var descendantRatios = ratios.OrderByDescending(ratio => ratio.ParseFraction().GetOr(() => decimal.One));
        var vendorConditions = descendantRatios.Select(ratio => new Condition(new Specification(ratio, null), string.Empty, false)).Copy();
        // The first ratio after sorting, the largest, is preselected.
        vendorConditions.First().Value = true;
        gearRatioByParnerVendorConditionGroup = ConditionGroup.CreateGearRatioByPartnerVendorConditionGroup(vendorConditions);
      }
      ConditionGroups.Insert(gearRatioIndex + 2, gearRatioByParnerVendorConditionGroup.Copy());
    }
    #endregion

    /// <summary>
    /// Fills the amp-related groups from custom amp products, with no split by mechanism. All six
    /// groups must exist in the list.
    /// </summary>
    public void AddCustomAmpConditions(IEnumerable<AmpProduct> customAmp)
    {
      PowerSupplyVoltageCondition.AddPowerSupplyVoltageConditions(customAmp.GetPowerSupplyVoltages());
      CapacitykWCondition.AddConditions(customAmp.GetOutputs());
      CapacityACondition.AddConditions(customAmp.GetRatedCurrents());
      TemperatureCondition.AddTemperatureConditions(customAmp.GetTemperatures());
      AltitudeCondition.AddAltitudeConditions(customAmp.GetAltitudes());
      CommandIFCondition.AddConditions(customAmp.GetCommunicationTypes());
    }

    /// <summary>
    /// Enumeration runs over ConditionGroups directly, so inserting into or replacing in the
    /// collection while a foreach over this list is running invalidates the enumerator.
    /// </summary>
    public IEnumerator<ConditionGroup> GetEnumerator() => ConditionGroups.GetEnumerator();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();

    /// <summary>
    /// Only the ConditionGroups sequences are compared, so lists with different LoadMechanismName
    /// values can still be equal. Any other type gives false.
    /// </summary>
    public bool EqualSerializeData(object value) => value is ConditionGroupList other && ConditionGroups.SequenceEqualSerializeData(other.ConditionGroups);
  }
}
