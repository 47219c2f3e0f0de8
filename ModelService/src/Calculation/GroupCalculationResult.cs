/*
 * Holds one group-level calculation result in either a power form or a converter form, depending
 * on which constructor builds it. The power constructor sets peak, effective and regenerative
 * figures. The converter constructor chains to it with those figures null, then adds converter
 * currents and load rates and derives the connection mode, temperature derating and harmonic
 * suppression strings through CalculationResultHelper. Plot data, history and energy-saving rows
 * are Lazy, so their work runs on the first Value read. CanShowCalculateProcess allows the
 * calculation-process view only while the source has few enough power entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Mechanism;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using global::Calculation.History;
using SyneRia.Core;


namespace ModelService.Calculation
{
    /// <summary>
    /// Use result keyed by motorize group with power 
    /// </summary>
    public class GroupCalculationResult : ICalculationResult
    {
        /// <summary>
        /// Power-form constructor; the converter figures and the three derived selection strings
        /// stay null because nothing assigns them.
        /// </summary>
        public GroupCalculationResult(MotorizeGroupKeyAbs motorizeGroupKey, Result result, string modelName,
            NumericInfo peakPower, DataBarInfo peakLoadRate,
            NumericInfo effectivePower, DataBarInfo effectiveLoadRate,
            NumericInfo regenerativePower, DataBarInfo regenerativeLoadRate, string regenerativeOption,
            IEnumerable<string> warningMessages, IEnumerable<string> infoMessages,
            Lazy<StandardValuePointsMap<SpecificationType>> plotDatas, Lazy<CalcHistory> calcHistory,
            Lazy<IEnumerable<EnergySavingInfo>> energySavingInfos, MultiAxisCalculationSource calculationSource)
        {
            // Each argument is stored as given, with no copy or null check.
            MotorizeGroupKey = motorizeGroupKey;
            Result = result;
            ModelName = modelName;
            PeakPower = peakPower;
            PeakLoadRate = peakLoadRate;
            EffectivePower = effectivePower;
            EffectiveLoadRate = effectiveLoadRate;
            RegenerativePower = regenerativePower;
            RegenerativeLoadRate = regenerativeLoadRate;
            RegenerativeOption = regenerativeOption;
            WarningMessages = warningMessages;
            InfoMessages = infoMessages;
            PlotDatas = plotDatas;
            CalcHistory = calcHistory;
            EnergySavingInfos = energySavingInfos;
            CalculationSource = calculationSource;
        }


        /// <summary>
        /// Converter form: every power figure, load rate and RegenerativeOption is null, so
        /// consumers can tell the two forms apart by which fields are set.
        /// </summary>
        public GroupCalculationResult(MotorizeGroupKeyAbs motorizeGroupKey, Result result, string modelName,
            ConverterFunction converterFunction, TemperatureDerating temperatureDerating,
            string dedicatedReactor,
            NumericInfo converterPowerRunningPeakCurrent, DataBarInfo converterPowerRunningLoadRate,
            NumericInfo converterRegenerationPeakCurrent, DataBarInfo converterRegenerationLoadRate,
            DataBarInfo converterThermalLoadRate,
            IEnumerable<string> warningMessages, IEnumerable<string> infoMessages,
            Lazy<StandardValuePointsMap<SpecificationType>> plotDatas, Lazy<CalcHistory> calcHistory,
            Lazy<IEnumerable<EnergySavingInfo>> energySavingInfos, MultiAxisCalculationSource calculationSource)
            : this(motorizeGroupKey, result, modelName, null, null, null, null, null,
            null, null, warningMessages, infoMessages, plotDatas, calcHistory, energySavingInfos, calculationSource)
        {
            // All three strings come from the same converterFunction and temperatureDerating. For
            // example, HarmonicSuppression gives the common bus mode key with "Enabled", while
            // PowerRegeneration gives its own mode key and a null suppression string.
            ConnectionModeSelection = CalculationResultHelper.ToConnectionModeSelection(converterFunction);
            TemperatureDeratingSelection = CalculationResultHelper.ToTemperatureDeratingSelection(temperatureDerating);
            HarmonicSuppression = CalculationResultHelper.ToHarmonicSuppression(converterFunction);
            DedicatedReactor = dedicatedReactor;
            ConverterPowerRunningPeakCurrent = converterPowerRunningPeakCurrent;
            ConverterPowerRunningLoadRate = converterPowerRunningLoadRate;
            ConverterRegenerationPeakCurrent = converterRegenerationPeakCurrent;
            ConverterRegenerationLoadRate = converterRegenerationLoadRate;
            ConverterThermalLoadRate = converterThermalLoadRate;
        }
        /// <summary>
        /// サーボ/回生コンバータのモータ軸のキー
        /// </summary>
        public MotorizeGroupKeyAbs MotorizeGroupKey { get; }

        /// <summary>
        /// 判定結果
        /// </summary>
        public Result Result { get; }

        /// <summary>
        /// モデル名称
        /// </summary>
        public string ModelName { get; }

        /// <summary>
        /// 接続モード選択(未決定IF)
        /// </summary>
        public string ConnectionModeSelection { get; }

        /// <summary>
        /// 温度ディレーティング選択(未決定IF)
        /// </summary>
        public string TemperatureDeratingSelection { get; }

        /// <summary>
        /// 高調波抑制(未決定IF)
        /// </summary>
        public string HarmonicSuppression { get; }

        /// <summary>
        /// 専用リアクトル(未決定IF)
        /// </summary>
        public string DedicatedReactor { get; }

        /// <summary>
        /// 最大ピーク動力
        /// </summary>
        public NumericInfo PeakPower { get; }

        /// <summary>
        /// 最大ピーク負荷率
        /// </summary>
        public DataBarInfo PeakLoadRate { get; }

        /// <summary>
        /// 最大有効動力
        /// </summary>
        public NumericInfo EffectivePower { get; }

        /// <summary>
        /// 最大有効負荷率
        /// </summary>
        public DataBarInfo EffectiveLoadRate { get; }

        /// <summary>
        /// 最大回生動力
        /// </summary>
        public NumericInfo RegenerativePower { get; }

        /// <summary>
        /// 最大回生負荷率
        /// </summary>
        public DataBarInfo RegenerativeLoadRate { get; }

        /// <summary>
        /// コンバータ力行ピーク電流
        /// </summary>
        public NumericInfo ConverterPowerRunningPeakCurrent { get; }

        /// <summary>
        /// コンバータ力行負荷率
        /// </summary>
        public DataBarInfo ConverterPowerRunningLoadRate { get; }

        /// <summary>
        /// コンバータ回生ピーク電流
        /// </summary>
        public NumericInfo ConverterRegenerationPeakCurrent { get; }

        /// <summary>
        /// コンバータ回生負荷率
        /// </summary>
        public DataBarInfo ConverterRegenerationLoadRate { get; }

        /// <summary>
        /// コンバータ熱負荷率
        /// </summary>
        public DataBarInfo ConverterThermalLoadRate { get; }

        /// <summary>
        /// 回生オプション(未決定IF)
        /// </summary>
        public string RegenerativeOption { get; }

        /// <summary>
        /// Message sequences are kept as passed, so a lazily built sequence is enumerated again on
        /// each read.
        /// </summary>
        public IEnumerable<string> WarningMessages { get; }
        public IEnumerable<string> InfoMessages { get; }


        // この型をシリアライズしない限り、Lazy の効果はあります
        public Lazy<StandardValuePointsMap<SpecificationType>> PlotDatas { get; }
        /// <summary>
        /// The history is built only when Value is first read.
        /// </summary>
        public Lazy<CalcHistory> CalcHistory { get; }

        /// <summary>
        /// Energy-saving rows are deferred in the same way until first access.
        /// </summary>
        public Lazy<IEnumerable<EnergySavingInfo>> EnergySavingInfos { get; }

        /// <summary>
        /// Counts CalculationSource.Powers on every read; 120 entries still allow the view and 121
        /// do not.
        /// </summary>
        public bool CanShowCalculateProcess => this.CalculationSource.Powers.Count() <= 120;

        /// <summary>
        /// Multi-axis input that the result came from, also used by CanShowCalculateProcess.
        /// </summary>
        public MultiAxisCalculationSource CalculationSource { get; }
    }
}
