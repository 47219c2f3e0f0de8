/*
 * Base for motor filter snapshots: its constructor reads the selections that the rotary and linear
 * filters share, namely power supply voltages, torque-up choices, water and dust protection,
 * ambient temperature and altitude, from a ConditionGroupList, together with the group category.
 * Subclasses pass the same list on and read their own selections from it. All properties are
 * get-only, so a filter stays fixed after construction.
 */
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Project;

namespace ModelService.Component.MotorDriveSelection
{
  /// <summary>
  /// モーターフィルター情報抽象クラス
  /// </summary>
  public abstract class MotorFilterAbs
    {
        protected MotorFilterAbs(ConditionGroupList conditionList, GroupCategory groupCategory)
        {
            // The two sequences are copied with ToArray; the environment settings are single
            // values, and temperature and altitude are held as int? so they can carry a missing
            // value.
            PowerSupplyVoltage = conditionList.SelectedPowerSupplyVoltage.ToArray();
            TorqueUp = conditionList.SelectedMaximallyIncreasedTorque.ToArray();
            Waterproof = conditionList.SelectedWaterproof;
            Dustproof = conditionList.SelectedDustproof;
            Temperature = conditionList.SelectedAmbientTemperature;
            Altitude = conditionList.SelectedAltitude;
            GroupCategory = groupCategory;
        }


        /// <summary>
        /// 電源電圧（Ｖ）のフィルタ
        /// </summary>
        public IEnumerable<int> PowerSupplyVoltage { get; }
        /// <summary>
        /// 最大トルクアップ
        /// </summary>
        public IEnumerable<bool> TorqueUp { get; }

        /// <summary>
        /// 周囲環境（水）
        /// </summary>
        public int Waterproof { get; }

        /// <summary>
        /// 周囲環境（粉塵） 
        /// </summary>
        public int Dustproof { get; }

        /// <summary>
        /// 周辺環境（温度）
        /// </summary>
        public int? Temperature { get; }


        /// <summary>
        /// 周辺環境（高度）
        /// </summary>
        public int? Altitude { get; }

        /// <summary>
        /// グループカテゴリを取得
        /// </summary>
        public GroupCategory GroupCategory { get; }
    }
}
