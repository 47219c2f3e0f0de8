/*
 * Filter snapshot for rotary motors, built from the same ConditionGroupList that feeds the shared
 * base settings. It reads the capacity selections in kW, N·m and A, then brake, rated speed,
 * mounting, gear settings, oil seal, structure spec, encoder settings, motor type, pole count and
 * efficiency class. The sequences are copied into arrays at construction, so the filter does not
 * follow later changes to the list.
 */
using SyneRia;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Project;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// 回転機用モーターフィルター情報クラス
  /// </summary>
  public class RotaryMotorFilter : MotorFilterAbs
  {
    public RotaryMotorFilter(ConditionGroupList conditionList, GroupCategory groupCategory) : base(conditionList, groupCategory)
    {
      // Each capacity unit gets its own sequence, so one filter can carry output, torque and
      // current choices side by side.
      Output = conditionList.SelectedCapacitykW.ToArray();
      Torque = conditionList.SelectedCapacityNm.ToArray();
      Current = conditionList.SelectedCapacityA.ToArray();
      Brake = conditionList.SelectedBrakeOption.ToArray();
      RatedSpeed = conditionList.SelectedRatedSpeed.ToArray();
      Mounting = conditionList.SelectedMounting.ToArray();
      // The gear selection arrives as a string, and only the exact lowercase text "true" turns
      // gear use on; "True", other text or null leave it off.
      IsUseGear = conditionList.SelectedGear == "true";
      // Read directly as a flag from the list and not derived from GearType.
      IsSelectedPartnerGearBox = conditionList.IsSelectedPartnerGearBox;
      // The items are ReducerTypeName values, whose Equals compares by Name, so a match against
      // them is made on the name, or on the ToString of another type.
      GearType = conditionList.SelectedGearType.ToArray();
      AxisDirection = conditionList.SelectedShaftDirection.ToArray();
      GearRatio = conditionList.SelectedGearRatio.ToArray();
      OilSeal = conditionList.SelectedOilSeal.ToArray();
      StructureSpec = conditionList.SelectedStructureSpec.ToArray();
      // Encoder resolution is a single int, while the absolute encoder choice beside it is a
      // sequence of flags.
      EncoderResolution = conditionList.SelectedEncoderResolution;
      AbsoluteEncoder = conditionList.SelectedAbsoluteEncoder.ToArray();
      // Motor type and structure spec keep the MModel types, so callers compare them as those
      // types rather than as strings.
      MotorType = conditionList.SelectedMotorType.ToArray();
      Poles = conditionList.SelectedNumberOfPoles.ToArray();
      MotorEfficiency = conditionList.SelectedMotorEfficiency.ToArray();
    }


    /// <summary>
    /// 出力（kW）のフィルタ
    /// </summary>
    public IEnumerable<decimal> Output { get; }

    /// <summary>
    /// トルク（N•m）のフィルタ
    /// </summary>
    public IEnumerable<decimal> Torque { get; }

    /// <summary>
    /// 電流（A）のフィルタ
    /// </summary>
    public IEnumerable<decimal> Current { get; }

    /// <summary>
    /// ブレーキ
    /// </summary>
    public IEnumerable<bool> Brake { get; }
    
    /// <summary>
    /// 定格速度（ｒａｍ／ｍｉｎ）
    /// </summary>
    public IEnumerable<decimal> RatedSpeed { get; }

    /// <summary>
    /// 取付方向
    /// </summary>
    public IEnumerable<string> Mounting { get; }

    /// <summary>
    /// ギヤ有無
    /// </summary>
    public bool IsUseGear { get; }

    /// <summary>
    /// パートナ会社の減速機が選択されているか
    /// </summary>
    public bool IsSelectedPartnerGearBox { get; }

    /// <summary>
    /// ギヤタイプ
    /// </summary>
    public IEnumerable<ReducerTypeName> GearType { get; }

    /// <summary>
    /// 軸方向
    /// </summary>
    public IEnumerable<string> AxisDirection { get; }

    /// <summary>
    /// 減速比
    /// </summary>
    public IEnumerable<string> GearRatio { get; }

    /// <summary>
    /// オイルシール
    /// </summary>
    public IEnumerable<bool> OilSeal { get; }

    /// <summary>
    /// 構造仕様（保護方式）
    /// </summary>
    public IEnumerable<MModel.StructureSpec> StructureSpec { get; }

    /// <summary>
    /// 分解能
    /// </summary>
    public int EncoderResolution { get; }

    /// <summary>
    /// アブソコード
    /// </summary>
    public IEnumerable<bool> AbsoluteEncoder { get; }

    /// <summary>
    /// モーターの種類
    /// </summary>
    public IEnumerable<MModel.MotorType> MotorType { get; }

    /// <summary>
    /// 極数
    /// </summary>
    public IEnumerable<string> Poles { get; }

    /// <summary>
    /// モータ効率クラス
    /// </summary>
    public IEnumerable<string> MotorEfficiency { get; }
  }
}
