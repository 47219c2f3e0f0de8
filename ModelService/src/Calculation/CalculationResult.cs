/*
 * Holds the finished sizing result for one motorized axis as a read-only object that is filled
 * once through the constructor. Most arguments are copied straight into get-only properties. The
 * converter function and temperature derating are turned into display strings by
 * CalculationResultHelper on the way in, and only those strings are kept. Two members are computed
 * on each read: IsTooBig scans the DataBarInfo load-rate bars by reflection, and
 * CanShowCalculateProcess counts the powers of the multi-axis source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calculation;
using Calculation.History;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Mechanism;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using SyneRia;

namespace ModelService.Calculation
{
    /// <summary>
    /// Holds one sizing result for one motorized axis, with display values, load-rate bars,
    /// messages, and plot and history data built on demand.
    /// </summary>
    public class CalculationResult : ICalculationResult
    {
        /// <summary>
        /// All arguments are positional, and many share a type (NumericInfo, DataBarInfo, string),
        /// so swapping two neighbours of the same type still compiles and silently puts values in
        /// the wrong display fields. Callers must keep this exact order.
        /// </summary>
        public CalculationResult
            (MotorizeAxisKeyAbs motorizeKey,
            ModelService.Component.Result.Result result,
            MotorKind motorKind,
            string powerSupplyVoltage,
            string motor,
            NumericInfo motorCapacity,
            string motorCapacityUnit,
            string drive,
            NumericInfo driveCapacity,
            string driveCapacityUnit,
            NumericInfo effectiveTorque,
            DataBarInfo effectiveLoadRate,
            NumericInfo peakTorque,
            DataBarInfo peakLoadRate,
            NumericInfo effectiveTorqueAtStop,
            DataBarInfo effectiveLoadRateAtStop,
            DataBarInfo currentEffectiveLoadRate,
            NumericInfo maxSpeed,
            DataBarInfo maxSpeedRate,
            NumericInfo minSpeed,
            DataBarInfo minSpeedRate,
            NumericInfo maxFrequency,
            DataBarInfo maxFrequencyRate,
            NumericInfo minFrequency,
            DataBarInfo minFrequencyRate,
            NumericInfo maxLoadInertia,
            DataBarInfo inertiaRatio,
            NumericInfo regenerativePower,
            DataBarInfo regenerativeLoadRate,
            NumericInfo motorOutput,
            DataBarInfo motorOutputRate,
            DataBarInfo motorEquivalentCurrentRate,
            DataBarInfo electronicThermalRate,
            DataBarInfo invCurrentLoadRate,
            NumericInfo converterPowerRunningPeakCurrent,
            DataBarInfo converterPowerRunningLoadRate,
            NumericInfo converterRegenerationPeakCurrent,
            DataBarInfo converterRegenerationLoadRate,
            DataBarInfo converterThermalLoadRate,
            string regenerativeOption,
            ConverterFunction converterFunction,
            TemperatureDerating temperatureDerating,
            string dedicatedReactor,
            string converterUnit,
            string reactor,
            string torqueUp,
            NumericInfo ratedSpeed,
            NumericInfo pole,
            string multipleRating,
            string controlMethod,
            string brake,
            string oilSeal,
            string structureSpec,
            string reductionRatio,
            string actualReductionRatio,
            string coolingMethod,
            IEnumerable<string> warningMessages,
            IEnumerable<string> infoMessages,
            Lazy<StandardValuePointsMap<SpecificationType>> plotDatas,
            MechanismType mechanismType,
            Lazy<CalcHistory> calcHistory,
            MultiAxisCalculationSource multiAxisCalcSource
            )
        {
            // Nothing is checked for null, so each value is stored as given. A null DataBarInfo is
            // allowed; IsTooBig skips it, so a missing bar counts as not too big.
            MotorizeKey = motorizeKey;
            Result = result;
            MotorKind = motorKind;
            PowerSupplyVoltage = powerSupplyVoltage;
            Motor = motor;
            MotorCapacity = motorCapacity;
            MotorCapacityUnit = motorCapacityUnit;
            Drive = drive;
            DriveCapacity = driveCapacity;
            DriveCapacityUnit = driveCapacityUnit;
            // Each torque, speed, frequency, power or current value (NumericInfo) is usually
            // paired with its load-rate bar (DataBarInfo) in the next argument. Only the bars feed
            // IsTooBig.
            EffectiveTorque = effectiveTorque;
            EffectiveLoadRate = effectiveLoadRate;
            PeakTorque = peakTorque;
            PeakLoadRate = peakLoadRate;
            EffectiveTorqueAtStop = effectiveTorqueAtStop;
            EffectiveLoadRateAtStop = effectiveLoadRateAtStop;
            CurrentEffectiveLoadRate = currentEffectiveLoadRate;
            MaxSpeed = maxSpeed;
            MaxSpeedRate = maxSpeedRate;
            MinSpeed = minSpeed;
            MinSpeedRate = minSpeedRate;
            MaxFrequency = maxFrequency;
            MaxFrequencyRate = maxFrequencyRate;
            MinFrequency = minFrequency;
            MinFrequencyRate = minFrequencyRate;
            MaxLoadInertia = maxLoadInertia;
            InertiaRatio = inertiaRatio;
            RegenerativePower = regenerativePower;
            RegenerativeLoadRate = regenerativeLoadRate;
            MotorOutput = motorOutput;
            MotorOutputRate = motorOutputRate;
            MotorEquivalentCurrentRate = motorEquivalentCurrentRate;
            ElectronicThermalRate = electronicThermalRate;
            InvCurrentLoadRate = invCurrentLoadRate;
            ConverterPowerRunningPeakCurrent = converterPowerRunningPeakCurrent;
            ConverterPowerRunningLoadRate = converterPowerRunningLoadRate;
            ConverterRegenerationPeakCurrent = converterRegenerationPeakCurrent;
            ConverterRegenerationLoadRate = converterRegenerationLoadRate;
            ConverterThermalLoadRate = converterThermalLoadRate;
            // RegenerativeOption is kept as display text only; no rule is applied to it here.
            RegenerativeOption = regenerativeOption;
            // ConnectionModeSelection and HarmonicSuppression are both derived from the same
            // converterFunction, and the temperature-derating text comes from temperatureDerating;
            // the raw enums are not kept.
            ConnectionModeSelection = CalculationResultHelper.ToConnectionModeSelection(converterFunction);
            // The derating enum is reduced to text here, so later code cannot branch on the enum
            // value, only on this string.
            TemperatureDeratingSelection = CalculationResultHelper.ToTemperatureDeratingSelection(temperatureDerating);
            HarmonicSuppression = CalculationResultHelper.ToHarmonicSuppression(converterFunction);
            DedicatedReactor = dedicatedReactor;
            ConverterUnit = converterUnit;
            Reactor = reactor;
            TorqueUp = torqueUp;
            RatedSpeed = ratedSpeed;
            Pole = pole;
            MultipleRating = multipleRating;
            ControlMethod = controlMethod;
            Brake = brake;
            OilSeal = oilSeal;
            StructureSpec = structureSpec;
            ReductionRatio = reductionRatio;
            ActualReductionRatio = actualReductionRatio;
            CoolingMethod = coolingMethod;
            // The message sequences are kept by reference, not copied into a list. A deferred
            // query passed in runs again each time the messages are enumerated.
            WarningMessages = warningMessages;
            InfoMessages = infoMessages;
            // The plot data and calculation history are Lazy, so they are only built when first
            // read.
            PlotDatas = plotDatas;
            MechanismType = mechanismType;
            // The caller builds the Lazy, so the caller's factory and thread-safety mode decide
            // when and how the history is built. This class only holds it.
            CalcHistory = calcHistory;
            // CanShowCalculateProcess reads this value's Powers, so it must be set before that
            // property is used.
            MultiAxisCalcSource = multiAxisCalcSource;
        }

        /// <summary>
        /// Every property is get-only and assigned only in the constructor, so a result never
        /// changes after it is built.
        /// </summary>
        public MotorizeAxisKeyAbs MotorizeKey { get; }
        public ModelService.Component.Result.Result Result { get; }
        public MotorKind MotorKind { get; }
        public string PowerSupplyVoltage { get; }
        public string Motor { get; }
        public NumericInfo MotorCapacity { get; }
        public string MotorCapacityUnit { get; }
        public string Drive { get; }
        public NumericInfo DriveCapacity { get; }
        public string DriveCapacityUnit { get; }
        public NumericInfo EffectiveTorque { get; }
        /// <summary>
        /// IsTooBig picks up each public DataBarInfo property by its type. Changing one of these to
        /// another type, or adding one, changes which bars can mark the result as too big.
        /// </summary>
        public DataBarInfo EffectiveLoadRate { get; }
        public NumericInfo PeakTorque { get; }
        public DataBarInfo PeakLoadRate { get; }
        public NumericInfo EffectiveTorqueAtStop { get; }
        public DataBarInfo EffectiveLoadRateAtStop { get; }
        public DataBarInfo CurrentEffectiveLoadRate { get; }
        public NumericInfo MaxSpeed { get; }
        public DataBarInfo MaxSpeedRate { get; }
        public NumericInfo MinSpeed { get; }
        public DataBarInfo MinSpeedRate { get; }
        public NumericInfo MaxFrequency { get; }
        public DataBarInfo MaxFrequencyRate { get; }
        public NumericInfo MinFrequency { get; }
        public DataBarInfo MinFrequencyRate { get; }
        public NumericInfo MaxLoadInertia { get; }
        /// <summary>
        /// The exclusion in IsTooBig uses nameof, so it follows a rename of this property. Any
        /// other property added for the inertia check would not be excluded.
        /// </summary>
        public DataBarInfo InertiaRatio { get; }
        public NumericInfo RegenerativePower { get; }
        public DataBarInfo RegenerativeLoadRate { get; }
        public NumericInfo MotorOutput { get; }
        public DataBarInfo MotorOutputRate { get; }
        public DataBarInfo MotorEquivalentCurrentRate { get; }
        public DataBarInfo ElectronicThermalRate { get; }
        public DataBarInfo InvCurrentLoadRate { get; }
        public NumericInfo ConverterPowerRunningPeakCurrent { get; }
        public DataBarInfo ConverterPowerRunningLoadRate { get; }
        public NumericInfo ConverterRegenerationPeakCurrent { get; }
        public DataBarInfo ConverterRegenerationLoadRate { get; }
        public DataBarInfo ConverterThermalLoadRate { get; }
        public string RegenerativeOption { get; }
        public string ConverterUnit { get; }
        /// <summary>
        /// Both this text and HarmonicSuppression come from the same converterFunction argument, so
        /// they always describe one converter setting.
        /// </summary>
        public string ConnectionModeSelection { get; }
        public string TemperatureDeratingSelection { get; }
        public string HarmonicSuppression { get; }
        public string DedicatedReactor { get; }
        public string Reactor { get; }
        public string TorqueUp { get; }
        public NumericInfo RatedSpeed { get; }
        public NumericInfo Pole { get; }
        public string MultipleRating { get; }
        public string ControlMethod { get; }
        public string Brake { get; }
        public string OilSeal { get; }
        public string StructureSpec { get; }
        public string ReductionRatio { get; }
        public string ActualReductionRatio { get; }
        public string CoolingMethod { get; }
        public IEnumerable<string> WarningMessages { get; }
        public IEnumerable<string> InfoMessages { get; }
        /// <summary>
        /// Reading PlotDatas.Value runs the caller's factory on the first read. Later reads return
        /// the same map.
        /// </summary>
        public Lazy<StandardValuePointsMap<SpecificationType>> PlotDatas { get; }
        public MechanismType MechanismType { get; }
        public Lazy<CalcHistory> CalcHistory { get; }
        /// <summary>
        /// CanShowCalculateProcess compares the number of powers in this source with 120. With 120
        /// entries it returns true; with 121 it returns false. A null source or a null Powers
        /// throws.
        /// </summary>
        public MultiAxisCalculationSource MultiAxisCalcSource { get; }

        /// <summary>
        /// True if any non-null DataBarInfo property reports IsTooBig. It finds them by reflection,
        /// so a new public DataBarInfo property is included automatically. InertiaRatio is
        /// deliberately excluded, so an excessive inertia ratio never makes the result count as too
        /// big. Each read reflects again, so the value is not cached.
        /// </summary>
        public bool IsTooBig
        {
            // The scan reflects over typeof(CalculationResult), not GetType(), so a subclass's
            // extra DataBarInfo properties are not seen. Any stops at the first bar that reports
            // IsTooBig. For example, with EffectiveLoadRate not too big, PeakLoadRate null and
            // InertiaRatio too big, the result is false. GetValue is called twice for each
            // property that passes the filters.
            get => typeof(CalculationResult)
                .GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                .Where(pi => pi.PropertyType == typeof(DataBarInfo))
                .Where(pi => pi.GetValue(this) != null)
                .Where(pi => pi.Name != nameof(InertiaRatio))
                .Any(pi => ((DataBarInfo)pi.GetValue(this)).IsTooBig);
        }

        /// <summary>
        /// Limits display of the calculation process to at most 120 power entries.
        /// MultiAxisCalcSource and its Powers must not be null, and Count enumerates the whole
        /// sequence on every read.
        /// </summary>
        public bool CanShowCalculateProcess => MultiAxisCalcSource.Powers.Count() <= 120;
    }
}
