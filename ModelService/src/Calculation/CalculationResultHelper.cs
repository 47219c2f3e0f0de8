/*
 * Turns calculation results and motor-axis keys into display values, and judges values against
 * user thresholds. The extension methods in CalculationResultHelper put NG results last and map
 * enums, flags and keys to display keys, often returning null where a cell should stay empty.
 * NumericInfo, DataBarInfo and EnergySavingInfo hold those display values and do not change after
 * construction, except EnergySavingInfo.Status. ThresholdSetting reads percentage thresholds from
 * a data-bar column and scales them by a reference value, optionally narrowed by a
 * RestrictionSetting, before ResultHelper.JudgeResult decides. ThresholdSettings and
 * GroupThresholdSettings build one setting per result column, and RestrictionSettingHelper picks
 * the ratios that feed the restrictions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Core;
using global::Calculation;
using ModelService.Component;
using static ModelService.Component.MotorizeAxisKeyAbs;
using static ModelService.Component.MModel.MotorType;
using static ModelService.Component.Unit.UnitUtility;
using ModelService.Component.MModel;
using ModelService.Component.Mechanism;
using ModelService.Component.Result;
using ModelService.Component.Unit;


namespace ModelService.Calculation
{
    /// <summary>
    /// Static extension methods; several of the name mappers return null for values they do not
    /// map, so callers should treat null as an empty display.
    /// </summary>
    public static class CalculationResultHelper
    {
        public static IEnumerable<CalculationResult> FilterResults(this IEnumerable<CalculationResult> results)
        {
            // NG results move to the end and the rest keep their order, e.g. [A OK, B NG, C OK, D
            // NG] yields A, C, B, D.
            return results.FilterResults(result => result.Result == Result.Ng);
        }

        /// <summary>
        /// The same reordering for group results, using the same Result.Ng test.
        /// </summary>
        public static IEnumerable<GroupCalculationResult> FilterResults(this IEnumerable<GroupCalculationResult> results)
        {
            return results.FilterResults(result => result.Result == Result.Ng);
        }

        /// <summary>
        /// Passes through results whose predicate is false in their original order and holds back the
        /// matching ones to yield at the end, in their original order. Empty input gives empty output.
        /// </summary>
        private static IEnumerable<T> FilterResults<T>(this IEnumerable<T> results, Func<T, bool> predicate)
           where T : class
        {
            // For NG results must move to end 
            var resultNG = new List<T>();

            // The iterator is deferred, so nothing runs until the caller enumerates. The held-back
            // items come out only after the source has been read to its end, and each new
            // enumeration reads the source again.
            foreach (var result in results)
            {
                if (predicate(result))
                {
                    resultNG.Add(result);
                    continue;
                }
                yield return result;
            }

            // An empty list means no result matched, so nothing is appended.
            foreach (var ng in resultNG)
                yield return ng;
        }

        /// <summary>
        /// Maps true to "Valid" and false to "Invalid"; it never returns null.
        /// </summary>
        public static string ToTorqueUpName(this bool self)
        {
            return self ? "Valid" : "Invalid";
        }

        /// <summary>
        /// Returns a display key for the three listed structure specs and null for any other value.
        /// </summary>
        public static string ToStructureSpecName(this StructureSpec self)
        {
            switch (self)
            {
                case StructureSpec.Standard:
                    return "StandardType";
                case StructureSpec.Flat:
                    return "FlatType";
                case StructureSpec.Long:
                    return "LongType";
                default:
                    return null;
            }
        }
        /// <summary>
        /// Without a reducer key there is no ratio to show, so null is returned and ReducerKey is
        /// not read.
        /// </summary>
        public static string ToDisplayRatioResult(this MotorizeAxisKeyAbs key)
        {
            if (key.HasReducerKey)
            {
                return key.ReducerKey.DisplayRatio;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Reads the reducer's Ratio rather than its DisplayRatio; null when the key has no
        /// reducer.
        /// </summary>
        public static string ToActualRatioResult(this MotorizeAxisKeyAbs key)
        {
            if (key.HasReducerKey)
            {
                return key.ReducerKey.Ratio;
            }
            return null;
        }

        /// <summary>
        /// Sensorless servo keys get null instead of a pole count; any other motor type wraps Pole
        /// as a unitless NumericInfo through CalcValueHelper.
        /// </summary>
        public static NumericInfo ToPoleResultNumericInfo(this MotorizeAxisKeyAbs key)
        {
            if (key.MotorType == SensorlessServo)
            {
                return null;//noneの時前面STDは空表示
            }
            return CalcValueHelper.CreateNumericInfo(key.Pole, UnitType.None);
        }

        /// <summary>
        /// The drive series check runs first, so for that one series the result is null whatever
        /// MultipleRating holds.
        /// </summary>
        public static string ToMultipleRatingName(this MotorizeAxisKeyAbs key)
        {
            if (key.DriveSeriesName == "FR-E700EX")
            {
                return null; // 自由インバータ
            }

            // Each of the four ratings maps to its own key; any other rating value gives null.
            switch (key.MultipleRating)
            {
                case MultipleRating.SLD:
                    return "SLDRating";
                case MultipleRating.LD:
                    return "LDRating";
                case MultipleRating.ND:
                    return "NDRating";
                case MultipleRating.HD:
                    return "HDRating";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps the flag to the yes or no option key; it never returns null.
        /// </summary>
        public static string ToOptionName(this bool self)
        {
            return self ? "OptionYes" : "OptionNo";
        }

        /// <summary>
        /// Common bus regeneration and harmonic suppression share one connection mode key, so
        /// ToHarmonicSuppression is what tells them apart. None and unlisted values give null.
        /// </summary>
        public static string ToConnectionModeSelection(ConverterFunction converterFunction)
        {
            switch (converterFunction)
            {
                case ConverterFunction.CommonBusRegeneration:
                case ConverterFunction.HarmonicSuppression:
                    return "CommonBusRegenerationMode";
                case ConverterFunction.PowerRegeneration:
                    return "PowerRegenerationMode2";
                case ConverterFunction.None:
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// None gives null but an unlisted value gives an empty string, so a null check treats the
        /// two cases differently.
        /// </summary>
        public static string ToTemperatureDeratingSelection(TemperatureDerating temperatureDerating)
        {
            switch (temperatureDerating)
            {
                case TemperatureDerating.DegreeCelsius50:
                    return "50℃Rating";
                case TemperatureDerating.DegreeCelsius40:
                    return "40℃Rating";
                case TemperatureDerating.None:
                    return null;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only the two common-bus style functions give a value; None and PowerRegeneration fall
        /// through to the null default.
        /// </summary>
        public static string ToHarmonicSuppression(ConverterFunction converterFunction)
        {
            switch (converterFunction)
            {
                case ConverterFunction.HarmonicSuppression: return "Enabled";
                case ConverterFunction.CommonBusRegeneration: return "Disabled";
                case ConverterFunction.None:
                case ConverterFunction.PowerRegeneration:
                default:return null;
            }
        }
    }

    /// <summary>
    /// A number paired with a unit, whose equality compares only Value and UnitType.
    /// </summary>
    public class NumericInfo
    {
        public NumericInfo(decimal value, UnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public decimal Value { get; }
        public UnitType UnitType { get; }

        /// <summary>
        /// Any object that is not a NumericInfo, including null, is unequal; subclasses such as
        /// DataBarInfo pass the as cast.
        /// </summary>
        public override bool Equals(object obj)
        {
            var that = obj as NumericInfo;
            if (that != null) return this.Equals(that);

            return false;
        }

        public override int GetHashCode()
        {
            // The XOR uses the same two fields as Equals, so instances that compare equal also
            // hash equally.
            return this.Value.GetHashCode() ^ this.UnitType.GetHashCode();
        }

        /// <summary>
        /// Only the base fields count. A DataBarInfo equals another with the same Value even when
        /// Maximum, Result or messages differ, and it also equals a plain NumericInfo of that value
        /// with UnitType.None.
        /// </summary>
        public bool Equals(NumericInfo other)
        {
            return
                Value == other.Value
                && UnitType == other.UnitType;
        }
    }


    /// <summary>
    /// Unitless load value for a bar display, carrying its limit, its judgement and an optional
    /// reason and messages.
    /// </summary>
    public class DataBarInfo : NumericInfo
    {
        /// <summary>
        /// addMessage is a params array, so a call with no extra messages stores an empty array.
        /// </summary>
        public DataBarInfo(decimal value, decimal maximum, Result result, string errorReason="",params string[] addMessage) : base(value, UnitType.None)
        {
            Maximum = maximum;
            Result = result;
            ErrorReason = errorReason;
            AddMessage = addMessage;
        }

        public decimal Maximum { get; }
        public Result Result { get; }
        /// <summary>
        /// Marks values above twice the maximum: with maximum 100, a value of 200.1 gives true and
        /// exactly 200 gives false.
        /// </summary>
        public bool IsTooBig => Value > Maximum * 2;
        public string ErrorReason { get; }

        /// <summary>
        /// 附加訊息(可指定以複數訊息進行管理的顯示)
        /// </summary>
        public IEnumerable<string> AddMessage { get; }
	}

    /// <summary>
    /// A row of power figures with caption and unit; only Status can change after construction.
    /// </summary>
    public class EnergySavingInfo
    {
        /// <summary>
        /// By default the row is marked calculated with Status "Complete" unless the caller passes
        /// other values.
        /// </summary>
        public EnergySavingInfo(string caption, decimal powerAtCommon, decimal powerAtNotCommon, decimal reducedRate, string unit, bool isCalculated = true,string status="Complete")
        {
            Caption = caption;
            PowerAtCommon = powerAtCommon;
            PowerAtNotCommon = powerAtNotCommon;
            ReducedRate = reducedRate;
            Unit = unit;
            IsCalculated = isCalculated;
            Status = status;
        }

        public string Caption { get; }
        public string Status { get; set; }
        public decimal PowerAtCommon { get; }
        public decimal PowerAtNotCommon { get; }
        public decimal ReducedRate { get; }
        public string Unit { get; }
        public bool IsCalculated { get; }

        // 環境比較の累積用電力量は累計回生電力と区別する必要がある
        public bool IsAccumulatedElectricEnergy => Caption == "AccumulatedElectricEnergy";
    }

    /// <summary>
    /// Thresholds for one data-bar column, stored as fractions that Judge multiplies by a reference
    /// value.
    /// </summary>
    public class ThresholdSetting
    {
        public ThresholdSetting(DataBarColumn column)
        {
            // Column thresholds are percentages, so dividing by 100m turns 80 into 0.8 and 120
            // into 1.2.
            OkThreshold = (decimal)column.OkThreshold / 100m;
            NgThreshold = (decimal)column.NgThreshold / 100m;
            IsDisableJudgmentChecked = column.IsDisableJudgmentChecked;
        }

        /// <summary>
        /// 合格判断用閾値
        /// </summary>
        public decimal OkThreshold { get; }

        /// <summary>
        /// 不合格判断用閾値
        /// </summary>
        public decimal NgThreshold { get; }

        /// <summary>
        /// 判定を行わない場合true
        /// </summary>
        public bool IsDisableJudgmentChecked { get; }

        /// <summary>
        ///  値と基準値を比較してユーザー設定値との大小を判定する
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="referenceValue">基準値</param>
        public Result Judge(decimal value, decimal referenceValue) => Judge(value, referenceValue, Option<RestrictionSetting>.None);

        /// <summary>
        /// Both limits scale with the reference value before ResultHelper.JudgeResult compares the
        /// value against them.
        /// </summary>
        public Result Judge(decimal value, decimal referenceValue, Option<RestrictionSetting> restrictionSetting)
        {
            decimal okThreshold = referenceValue * OkThreshold;
            // With OkThreshold 0.8, NgThreshold 1.0 and reference 50, the OK limit is 40 and the
            // NG limit is 50. A restriction whose IsValidNgThreshold is false replaces the NG
            // fraction with its own Value, so 0.7 gives an NG limit of 35. With no restriction,
            // NgThreshold is used through Return's second argument.
            decimal ngThreshold = referenceValue * restrictionSetting.Bind(setting => setting.IsValidNgThreshold ? NgThreshold : setting.Value).Return(restrictionValue => restrictionValue, NgThreshold);
            return ResultHelper.JudgeResult(value, okThreshold, ngThreshold);
        }

        /// <summary>
        /// The flag is true when the column's NG fraction is already at or below the restriction,
        /// so Judge uses the smaller of the two. With NG 1.0, a restriction of 0.7 judges against
        /// 0.7, and a restriction of 1.2 judges against 1.0.
        /// </summary>
        public Option<RestrictionSetting> CreateRestrictionSetting(decimal restrictionValue) => new RestrictionSetting(NgThreshold <= restrictionValue, restrictionValue).AsOption();

        /// <summary>
        /// Returns null for any column that is not a DataBarColumn, so settings built this way may
        /// be null.
        /// </summary>
        public static ThresholdSetting CreateFrom(ResultColumn column) => column is DataBarColumn ? new ThresholdSetting((DataBarColumn)column) : null;
    }

    /// <summary>
    /// Holds one ThresholdSetting per single-axis result column.
    /// </summary>
    public class ThresholdSettings
    {
        /// <summary>
        /// Indexing the dictionary throws KeyNotFoundException if any listed key is missing, and an
        /// entry that is not a DataBarColumn leaves its property null.
        /// </summary>
        public ThresholdSettings(IDictionary<string, ResultColumn> columns)
        {
            EffectiveLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.EffectiveLoadRate]);
            PeakLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.PeakLoadRate]);
            EffectiveLoadRateAtStop = ThresholdSetting.CreateFrom(columns[ResultList.EffectiveLoadRateAtStop]);
            CurrentEffectiveLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.CurrentEffectiveLoadRate]);
            MaxSpeedRate = ThresholdSetting.CreateFrom(columns[ResultList.MaxSpeedRate]);
            MinSpeedRate = ThresholdSetting.CreateFrom(columns[ResultList.MinSpeedRate]);
            MaxFrequencyRate = ThresholdSetting.CreateFrom(columns[ResultList.MaxFrequencyRate]);
            MinFrequencyRate = ThresholdSetting.CreateFrom(columns[ResultList.MinFrequencyRate]);
            InertiaRatio = ThresholdSetting.CreateFrom(columns[ResultList.InertiaRatio]);
            RegenerativeLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.RegenerativeLoadRate]);
            MotorOutputRate = ThresholdSetting.CreateFrom(columns[ResultList.MotorOutputRate]);
            MotorEquivalentCurrentRate = ThresholdSetting.CreateFrom(columns[ResultList.MotorEquivalentCurrentRate]);
            ElectronicThermalRate = ThresholdSetting.CreateFrom(columns[ResultList.ElectronicThermalRate]);
            InvCurrentLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.InvCurrentLoadRate]);
            ConverterPowerRunningLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.ConverterPowerRunningLoadRate]);
            // The property is named Regenerative but reads the column keyed
            // ConverterRegenerationLoadRate.
            ConverterRegenerativeLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.ConverterRegenerationLoadRate]);
            ConverterThermalLoadRate = ThresholdSetting.CreateFrom(columns[ResultList.ConverterThermalLoadRate]);
        }

        public ThresholdSetting EffectiveLoadRate { get; }
        public ThresholdSetting PeakLoadRate { get; }
        public ThresholdSetting EffectiveLoadRateAtStop { get; }
        public ThresholdSetting CurrentEffectiveLoadRate { get; }
        public ThresholdSetting MaxSpeedRate { get; }
        public ThresholdSetting MinSpeedRate { get; }
        public ThresholdSetting MaxFrequencyRate { get; }
        public ThresholdSetting MinFrequencyRate { get; }
        public ThresholdSetting InertiaRatio { get; }
        public ThresholdSetting RegenerativeLoadRate { get; }
        public ThresholdSetting MotorOutputRate { get; }
        public ThresholdSetting MotorEquivalentCurrentRate { get; }
        public ThresholdSetting ElectronicThermalRate { get; }
        public ThresholdSetting InvCurrentLoadRate { get; }
        public ThresholdSetting ConverterPowerRunningLoadRate { get; }
        public ThresholdSetting ConverterRegenerativeLoadRate { get; }
        public ThresholdSetting ConverterThermalLoadRate { get; }
    }

    /// <summary>
    /// Group counterpart covering six columns; the three converter properties read group keys that
    /// have no Converter prefix.
    /// </summary>
    public class GroupThresholdSettings
    {
        public GroupThresholdSettings(IDictionary<string, ResultColumn> columns)
        {
            EffectiveLoadRate = ThresholdSetting.CreateFrom(columns[GroupResultList.EffectiveLoadRate]);
            PeakLoadRate = ThresholdSetting.CreateFrom(columns[GroupResultList.PeakLoadRate]);
            RegenerativeLoadRate = ThresholdSetting.CreateFrom(columns[GroupResultList.RegenerativeLoadRate]);
            ConverterPowerRunningLoadRate = ThresholdSetting.CreateFrom(columns[GroupResultList.PowerRunningLoadRate]);
            ConverterRegenerativeLoadRate = ThresholdSetting.CreateFrom(columns[GroupResultList.RegenerationLoadRate]);
            ConverterThermalLoadRate = ThresholdSetting.CreateFrom(columns[GroupResultList.ThermalLoadRate]);
        }

        public ThresholdSetting EffectiveLoadRate { get; }
        public ThresholdSetting PeakLoadRate { get; }
        public ThresholdSetting RegenerativeLoadRate { get; }
        public ThresholdSetting ConverterPowerRunningLoadRate { get; }
        public ThresholdSetting ConverterRegenerativeLoadRate { get; }
        public ThresholdSetting ConverterThermalLoadRate { get; }
    }


    /// <summary>
    /// Threshold Restriction Setting
    /// </summary>
    public struct RestrictionSetting
    {
        /// <summary>
        /// Calls this() so the auto-properties are zeroed before they are assigned, as struct
        /// constructors require.
        /// </summary>
        public RestrictionSetting(bool isValidNgThreshold, decimal restrictionValue) : this()
        {
            this.IsValidNgThreshold = isValidNgThreshold;
            this.Value = restrictionValue;
        }

        /// <summary>
        /// When true, Judge keeps the column's own NG fraction and ignores Value.
        /// </summary>
        public bool IsValidNgThreshold { get; }
        public decimal Value { get; }
    }

    /// <summary>
    /// 詳細設定の閾値制限用クラス拡張メソッド
    /// </summary>
    public static class RestrictionSettingHelper
    {
        /// <summary>
        /// A ratio of 1 is returned whenever a key is not restricted or a ratio is absent.
        /// </summary>
        private static readonly decimal DefaultValue = decimal.One;
        /// <summary>
        /// Upper bound on the stop-time load judgement value for servo keys.
        /// </summary>
        public static readonly decimal UnbalanceTrqRestrict = 0.7m;

        /// <summary>
        /// 不平衡トルク制限時の[負荷トルク]判定閾値
        /// </summary>
        public static decimal GetLoadTrqJudgeVal(this Option<ReduceRatingValues> reduceRatingValues, MotorizeAxisKeyAbs motorizeKey)
        {
            // Only servo keys read EffectiveLoadRateRatio; the result is 1 if either the outer
            // option or that ratio is empty.
            if (MotorizeKeyHelper.IsSv(motorizeKey))
            {
                var judgeVal = reduceRatingValues.Return(r => r.EffectiveLoadRateRatio.Return(d => d, DefaultValue), DefaultValue);
                return judgeVal;
            }

            return DefaultValue;
        }

        /// <summary>
        /// 不平衡トルク制限時の[回生負荷]判定閾値
        /// </summary>
        public static decimal GetRegenerativeLoadJudgeVal(this Option<ReduceRatingValues> reduceRatingValues, MotorizeAxisKeyAbs motorizeKey)
        {
            // Axis keys are restricted when they are servo keys; the check is passed as a delegate
            // and runs only inside the shared overload.
            return reduceRatingValues.GetRegenerativeLoadJudgeVal(() => MotorizeKeyHelper.IsSv(motorizeKey));
        }

        /// <summary>
        /// 不平衡トルク制限時の[回生負荷]判定閾値
        /// </summary>
        public static decimal GetRegenerativeLoadJudgeVal(this Option<ReduceRatingValues> reduceRatingValues, MotorizeGroupKeyAbs motorizeKey)
        {
            // Group keys are restricted only when they are simple converter keys.
            return reduceRatingValues.GetRegenerativeLoadJudgeVal(() => motorizeKey is MotorizeKeySimpleConverter);
        }

        /// <summary>
        /// 不平衡トルク制限時の[回生負荷]判定閾値
        /// </summary>
        /// <param name="condition">制限条件が成立している場合はtrue</param>
        private static decimal GetRegenerativeLoadJudgeVal(this Option<ReduceRatingValues> reduceRatingValues, Func<bool> condition)
        {
            // Unrestricted keys get the default of 1 without looking at reduceRatingValues.
            if (condition())
            {
                var judgeVal = reduceRatingValues.Return(r => r.RegenerativeLoadRateRatio.Return(d => d, DefaultValue), DefaultValue);
                return judgeVal;
            }

            return DefaultValue;
        }
        
        /// <summary>
        /// 不平衡トルク制限時の[停止時実効負荷]判定閾値
        /// </summary>
        public static decimal GetLoadTrqAtStopJudgeVal(this Option<ReduceRatingValues> reduceRatingValues, MotorizeAxisKeyAbs motorizeKey)
        {
            // Servo keys are capped at 0.7: a load ratio of 0.9 gives 0.7, 0.5 gives 0.5, and no
            // ratio (default 1) gives 0.7.
            if (MotorizeKeyHelper.IsSv(motorizeKey))
            {
                var judgeVal = reduceRatingValues.GetLoadTrqJudgeVal(motorizeKey);
                return Math.Min(UnbalanceTrqRestrict, judgeVal);
            }

            // Other keys look up the stop-time value in the application's support table by drive
            // series, motor type name, rated output and control method.
            return ApplicationInfo.SupportControlCombiInfo.GetLoadTrqAtStopJudgeVal(motorizeKey.DriveSeriesName, motorizeKey.MotorTypeName, motorizeKey.MotorRatedOutput, motorizeKey.ControlMethod);
        }
    }
}
