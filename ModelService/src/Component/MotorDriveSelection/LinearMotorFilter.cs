/*
 * Filter snapshot for linear motors: on top of the shared settings read by MotorFilterAbs, it
 * takes the selected cooling methods, thrusts in N and maximum speeds in m/s from the condition
 * list.
 */
using ModelService.Component.Project;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// リニア機用モーターフィルター情報クラス
  /// </summary>
  public class LinearMotorFilter : MotorFilterAbs
  {
    public LinearMotorFilter(ConditionGroupList conditionList, GroupCategory groupCategory) : base(conditionList, groupCategory)
    {
      // ToArray copies each selection, so later changes to the condition list do not reach this
      // filter.
      CoolingMethod = conditionList.SelectedCoolingMethod.ToArray();
      Thrust = conditionList.SelectedCapacityN.ToArray();
      MaxSpeedLM = conditionList.SelectedMaxSpeed.ToArray();
    }

    /// <summary>
    /// 冷却方式
    /// </summary>
    public IEnumerable<string> CoolingMethod { get; }

    /// <summary>
    /// 推力（N）
    /// </summary>
    public IEnumerable<decimal> Thrust { get; }

    /// <summary>
    /// 最高速度（m/ｓ）
    /// </summary>
    public IEnumerable<decimal> MaxSpeedLM { get; }
  }
}
