/*
 * Result list for an axis group. Initialize binds it to the group's stored result list, builds its
 * columns from the group's units and records the multi-axis type, which later decides how rows are
 * ordered. The string constants name grid columns. The overrides supply the base list's hooks for
 * the hidden order and for marking rows as selected or fixed, by comparing each row's key with the
 * selected and fixed candidates.
 */
using ModelService.Component.Project;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;

namespace ModelService.Component.Result
{
  [DataContract(Namespace = "")]
  public class GroupResultList : ResultListAbs
  {
    /// <summary>
    /// Column names; the converter load and current columns use names with a "Converter" prefix
    /// that their constant names lack.
    /// </summary>
    public static readonly string Select = "Select";
    public static readonly string Fix = "Fix";
    public static readonly string Result = "Result";
    public static readonly string ModelName = "ModelName";
    public static readonly string ConnectionModeSelection = "ConnectionModeSelection";
    public static readonly string TemperatureDeratingSelection = "TemperatureDeratingSelection";
    public static readonly string HarmonicSuppression = "HarmonicSuppression";
    public static readonly string DedicatedReactor = "DedicatedReactor";
    public static readonly string RegenerativeOption = "RegenerativeOption";
    public static readonly string PeakPower = "PeakPower";
    public static readonly string PeakLoadRate = "PeakLoadRate";
    public static readonly string EffectivePower = "EffectivePower";
    public static readonly string EffectiveLoadRate = "EffectiveLoadRate";
    public static readonly string RegenerativePower = "RegenerativePower";
    public static readonly string RegenerativeLoadRate = "RegenerativeLoadRate";
    public static readonly string PowerRunningPeakCurrent = "ConverterPowerRunningPeakCurrent";
    public static readonly string PowerRunningLoadRate = "ConverterPowerRunningLoadRate";
    public static readonly string RegenerationPeakCurrent = "ConverterRegenerationPeakCurrent";
    public static readonly string RegenerationLoadRate = "ConverterRegenerationLoadRate";
    public static readonly string ThermalLoadRate = "ConverterThermalLoadRate";


    protected override ResultListInfo ResultListInfo
    {
      get { return ApplicationInfo.GroupResultListInfo; }
    }


    /// <summary>
    /// Set in Initialize and read by UpdateHiddenOrder, so Initialize must run before the hidden
    /// order is built.
    /// </summary>
    private MultiAxisType MultiAxisType { get; set; }


    public void Initialize(MAxisGroupSetting groupSetting)
    {
      PrjResultList = groupSetting.ResultSetting.GroupResultList;

      InitializeColumns(false, groupSetting.GroupUnitList);

      MultiAxisType = groupSetting.GroupCategory.Type;
    }


    /// <summary>
    /// Numbers the rows from 0 in one fixed order and ignores orderByCapacity. Multifunction
    /// converter groups sort by connection mode priority, then temperature derating, then harmonic
    /// suppression priority; other groups sort by rated output. Every row key must be of the cast
    /// type, and rows with equal keys keep their current order, since OrderBy is stable.
    /// </summary>
    protected override void UpdateHiddenOrder(bool orderByCapacity)
    {
      var hiddenOrder = 0;
      if (MultiAxisType == MultiAxisType.MultifunctionConverter)
      {
        // 力率改善ｺﾝﾊﾞｰﾀ選定条件の 整流方式選択 → 温度ﾃﾞｨﾚｰﾃｨﾝｸﾞ高調波抑制選択 でソート
        foreach (var item in Items.OrderBy(item => ((MotorizeKeyMultifunctionConverter)item.MotorizeKey).MultifunctionConverter.SelectionCondition.PriorityConnectionModeSelection)
          .ThenBy(item => ((MotorizeKeyMultifunctionConverter)item.MotorizeKey).MultifunctionConverter.SelectionCondition.TemperatureDerating)
          .ThenBy(item => ((MotorizeKeyMultifunctionConverter)item.MotorizeKey).MultifunctionConverter.SelectionCondition.PriorityHarmonicSuppression))
        {
          item.HiddenOrder = hiddenOrder++;
        }
      }
      else
      {
        // 定格出力のソートに修正 (#5820)
        foreach (var item in Items.OrderBy(item => ((MotorizeGroupKeyAbs)item.MotorizeKey).RatedOutput))
        {
          item.HiddenOrder = hiddenOrder++;
        }
      }
    }


    protected override void UpdateSelect(ResultItemAbs item)
    {
      // A row is selected only when a candidate is selected and its serialized data equal the
      // row's key; with no selected candidate every row is cleared.
      item.Select.Value = SelectedCandidate != null && SelectedCandidate.EqualSerializeData(item.MotorizeKey);
      UpdateHiddenSelect(item);
    }


    protected override void UpdateFix(ResultItemAbs item)
    {
      // A row is fixed when any fixed candidate matches its key; an empty candidate list leaves
      // every row unfixed.
      item.Fix.Value = FixedCandidates.Any(candidate => candidate.EqualSerializeData(item.MotorizeKey));
      UpdateHiddenFix(item);
    }
  }
}
