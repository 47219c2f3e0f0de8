/*
 * Copies the user's drive-narrowing selections out of a ConditionGroupList into read-only arrays
 * when the filter is built, so later filtering works on a fixed set of values. The base
 * constructor copies the common selections. Only when at least one multifunction converter model
 * is selected does it look up matching MultifunctionConverterInfo entries in ApplicationInfo,
 * using the converter sub-conditions; otherwise that list is empty. RotaryDriveFilter then adds
 * three rotary-only selections, while LinearDriveFilter adds nothing. From the axis setting the
 * filter uses only its GroupCategory, both to store it and to decide whether power-regeneration
 * converters are dropped.
 */
using System.Linq;
using ModelService.Component.Project;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ModelService.Component.MModel;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// All members are get-only or privately set, so a filter instance stays fixed after
    /// construction; reflecting a changed condition means building a new instance.
    /// </summary>
    public abstract class DriveFilterAbs
    {
        /// <summary>
        /// ドライブの共通条件選定を行うコンストラクタ
        /// </summary>
        /// <param name="conditionList">ドライブ絞込みのための共通条件</param>
        /// <param name="setting">軸設定</param>
        protected DriveFilterAbs(ConditionGroupList conditionList, MAxisSetting setting)
        {
            // ToArray enumerates each selection once, here, so a later change to which items are
            // selected does not alter the values this filter holds.
            PowerSupplyVoltage = conditionList.SelectedPowerSupplyVoltage.ToArray();
            TorqueUp = conditionList.SelectedMaximallyIncreasedTorque.ToArray();
            Output = conditionList.SelectedCapacitykW.ToArray();
            Current = conditionList.SelectedCapacityA.ToArray();
            RegenerativeResistor = conditionList.SelectedRegenerativeResistor.ToArray();
            PowerRegenerativeConverter = conditionList.SelectedRegenerativeConverter.ToArray();
            SimpleConverter = conditionList.SelectedSimpleConverter.ToArray();
            MultifunctionConverter = conditionList.SelectedMultifunctionConverter.ToArray();

            // The converter lookup runs only when some multifunction converter model is selected;
            // with none, the info list is an empty sequence rather than null, so callers can
            // enumerate it without a check.
            if (MultifunctionConverter.Any())
            {
                var conversion = conditionList.MultifunctionConverterCondition;

                // Flattens every series in ApplicationInfo.MultifunctionConverterCollection into
                // one sequence of converters. It then keeps those matching the selected models,
                // connection mode, harmonic suppression, temperature derating and the lower and
                // upper voltage typed into the range text box.
                MultifunctionConverterInfo = ApplicationInfo.MultifunctionConverterCollection.SelectMany(series => series)
                    .FilteringMultifunctionConverter(MultifunctionConverter,
                        conversion.SelectedConnectionModeSelection,
                        conversion.SelectedHarmonicSuppression,
                        conversion.SelectedTemperatureDeratingSelection,
                        conversion.VoltageRageTextBox.LowerVoltage,
                        conversion.VoltageRageTextBox.UpperVoltage)
                    .ToArray();

                if (setting.GroupCategory.Type == MultiAxisType.MultifunctionConverter)
                {
                    // 多機能コンバータの絞込みで、回生コンバータは除外しもとめる
                    MultifunctionConverterInfo = MultifunctionConverterInfo.Where(converter =>
                            converter.SelectionCondition.Function != ConverterFunction.PowerRegeneration)
                        .ToArray();
                }
            }
            else
            {
                MultifunctionConverterInfo = Enumerable.Empty<MultifunctionConverterInfo>();
            }

            CommandIF = conditionList.SelectedCommandIF.ToArray();
            // Waterproof and Dustproof are single int selections, and Temperature and Altitude are
            // nullable ints, so they are stored as they are rather than as arrays; a null
            // temperature or altitude is carried through unchanged.
            Waterproof = conditionList.SelectedWaterproof;
            Dustproof = conditionList.SelectedDustproof;
            Temperature = conditionList.SelectedAmbientTemperature;
            Altitude = conditionList.SelectedAltitude;
            // This is the only value kept from the axis setting; the setting itself is not stored.
            GroupCategory = setting.GroupCategory;
        }

        /// <summary>
        /// 電源電圧
        /// </summary>
        public IEnumerable<int> PowerSupplyVoltage { get; }

        /// <summary>
        /// ブースタ有無選択
        /// </summary>
        public IEnumerable<bool> TorqueUp { get; }

        /// <summary>
        /// 定格出力容量
        /// </summary>
        public IEnumerable<decimal> Output { get; }

        /// <summary>
        /// 定格出力[A]
        /// </summary>
        public IEnumerable<decimal> Current { get; }

        /// <summary>
        /// 回生抵抗器機種
        /// </summary>
        public IEnumerable<string> RegenerativeResistor { get; }

        /// <summary>
        /// 回生コンバータ機種
        /// </summary>
        public IEnumerable<string> PowerRegenerativeConverter { get; }

        /// <summary>
        /// 高調波加算オプション機種
        /// </summary>
        public IEnumerable<string> SimpleConverter { get; }

        /// <summary>
        /// 多機能コンバータ機種
        /// </summary>
        public IEnumerable<string> MultifunctionConverter { get; }

        /// <summary>
        /// 選定された多機能コンバタのInfo
        /// </summary>
        public IEnumerable<MultifunctionConverterInfo> MultifunctionConverterInfo { get; }

        /// <summary>
        /// 指令入力
        /// </summary>
        public IEnumerable<string> CommandIF { get; }

        /// <summary>
        /// 防水
        /// </summary>
        public int Waterproof { get; }

        /// <summary>
        /// 防じん
        /// </summary>
        public int Dustproof { get; }

        /// <summary>
        /// 周囲温度
        /// </summary>
        public int? Temperature { get; }

        /// <summary>
        /// 標高
        /// </summary>
        public int? Altitude { get; }

        /// <summary>
        /// Group名
        /// </summary>
        public GroupCategory GroupCategory { get; private set; }
    }
    /// <summary>
    /// ロータリドライブの絞込みを行うComponent
    /// </summary>
    public class RotaryDriveFilter : DriveFilterAbs
    {
        /// <summary>
        /// 一括適用
        /// </summary>
        public IEnumerable<string> MultipleRating { get; }

        /// <summary>
        /// 制御方式
        /// </summary>
        public IEnumerable<string> ControlMethod { get; }

        /// <summary>
        /// トルクブースト
        /// </summary>
        public IEnumerable<int> PMTrqBoost { get; }

        /// <summary>
        /// ロータリドライブの絞込みを行うコンストラクタ
        /// </summary>
        /// <param name="conditionList">ドライブ絞込みのための共通条件</param>
        /// <param name="setting">軸設定</param>
        public RotaryDriveFilter(ConditionGroupList conditionList, MAxisSetting setting) : base(conditionList, setting)
        {
            // Runs after the base constructor, so the common conditions and converter info are
            // already set; these three rotary-only selections are likewise fixed as arrays at this
            // point.
            MultipleRating = conditionList.SelectedMultipleRating.ToArray();
            ControlMethod = conditionList.SelectedControlMethod.ToArray();
            PMTrqBoost = conditionList.SelectedPMTrqBoost.ToArray();
        }
    }
    /// <summary>
    /// リニアドライブの絞込みを行うComponent
    /// </summary>
    public class LinearDriveFilter : DriveFilterAbs
    {
        /// <summary>
        /// リニアドライブの絞込みを行うコンストラクタ
        /// </summary>
        /// <param name="conditionList">ドライブ絞込みのための共通条件</param>
        /// <param name="setting">軸設定</param>
        public LinearDriveFilter(ConditionGroupList conditionList, MAxisSetting setting) : base(conditionList, setting)
        {
        }
    }
}
