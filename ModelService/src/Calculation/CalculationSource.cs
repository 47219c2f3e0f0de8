/*
 * Collects the inputs for one motor-sizing calculation: the load mechanism, the transmissions, the
 * motion pattern turned into calculation arrays, and the set of motor and drive candidate keys.
 * The main constructor builds the candidates once. Each valid motor series is crossed with the
 * drive series, reducer choices, brake and oil seal options, along separate servo and inverter
 * paths that then merge near-duplicate keys. The other constructors build partial instances that
 * leave many members null, so members reading those members need the main or copy constructor.
 * GetCandidateKeysGroup returns servo groups, then inverter groups, then the fixed candidates from
 * the result list, for ordering in the UI.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Motion;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Mechanism;
using ModelService.Component.Transmission;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;

using HistoricalValue = Calculation.History.HistoricalValue;
using HistoricalValueAdapter = Calculation.History.HistoricalValueAdapter;
using HistoricalArray = Calculation.History.HistoricalArray;
using HistoricalArrayAdapter = Calculation.History.HistoricalArrayAdapter;
using DecimalAdapter = Calculation.DecimalAdapter;
using DecimalArray = Calculation.DecimalArray;
using DecimalArrayAdapter = Calculation.DecimalArrayAdapter;
using System.Text.RegularExpressions;
using System.Collections;
using ModelService.Component.Result;
using SyneRia.Core;

namespace ModelService.Calculation
{
    /// <summary>
    /// Holds the calculation inputs and the candidate keys built from the selected motors and
    /// drives; static helpers do the candidate construction and instance members expose the data to
    /// calculation scripts and the UI.
    /// </summary>
    public class CalculationSource
    {
        /// <summary>
        /// Main constructor: turns the pattern's point data into calculation segments and builds
        /// the candidate key array from the filtered motor and drive series and the transmissions.
        /// </summary>
        public CalculationSource(LoadMechanism loadMechanism, TransmissionManager transmissions,
            MotionPattern pattern, SelectedDrives filteredDriveSeries, SelectedMotors filteredMotorSeries, ResultList resultList, bool needsSelectRegenerativeOption)
        {
            this.LoadMechanism = loadMechanism;
            this.Transmissions = transmissions;
            // Needs at least one speed command segment, because the total time below is read from
            // Last(), which throws on an empty sequence.
            var ptPtData = pattern.MotionPatternPointData;
            // Each array is taken independently from its own segment list: an index per speed
            // segment, speed start and end values, start values of load, thrust, crank position,
            // crank load speed and position, and durations. A speed segment from X=0.2 to X=0.5
            // gives duration 0.3; the final argument is the end X of the last speed segment.
            this.MotionCalcData = new global::Calculation.Data.Segments(
                Enumerable.Select(ptPtData.SpeedCommandSegments, (item, index) => index).ToArray(),
                Enumerable.Select(ptPtData.SpeedCommandSegments, i => i.StartPoint.Y.Value).ToArray(),
                Enumerable.Select(ptPtData.SpeedCommandSegments, i => i.EndPoint.Y.Value).ToArray(),
                Enumerable.Select(ptPtData.TotalLoadSegments, i => i.StartPoint.Y.Value).ToArray(),
                Enumerable.Select(ptPtData.TotalThrustSegments, i => i.StartPoint.Y.Value).ToArray(),
                Enumerable.Select(ptPtData.CrankPositionSegments, i => i.StartPoint.Y.Value).ToArray(),
                Enumerable.Select(ptPtData.CrankLoadSpeedSegments, i => i.StartPoint.Y.Value).ToArray(),
                Enumerable.Select(ptPtData.SpeedCommandSegments, i => i.EndPoint.X.Value - i.StartPoint.X.Value).ToArray(),
                Enumerable.Select(ptPtData.PositionSegments, i => i.StartPoint.Y.Value).ToArray(),
                ptPtData.SpeedCommandSegments.Last().EndPoint.X.Value
            );
            // ToArray runs the whole candidate cross product once here, so CandidateKeys is a
            // fixed array and later reads do not rebuild keys.
            this.CandidateKeys = GetCandidates(filteredMotorSeries, filteredDriveSeries, Transmissions).ToArray();
            this.ResultList = resultList;
            // Threshold settings come from the result list columns, so they follow whichever
            // result list this instance is built with.
            this.ThresholdSettings = new ThresholdSettings(resultList.Columns);
            this.NeedsSelectRegenerativeOption = needsSelectRegenerativeOption;
            this.MotorOption = filteredMotorSeries.MotorOption;
            this.DriveOption = filteredDriveSeries.DriveOption;
        }
        /// <summary>
        /// Copy constructor for a new result list: the segments, candidate array, load mechanism
        /// and transmissions are shared by reference with the other instance, while thresholds are
        /// rebuilt from the new list's columns.
        /// </summary>
        public CalculationSource(CalculationSource other, ResultList newResultList)
        {
            this.LoadMechanism = other.LoadMechanism;
            this.Transmissions = other.Transmissions;
            this.MotionCalcData = other.MotionCalcData;
            this.CandidateKeys = other.CandidateKeys;
            this.ResultList = newResultList;
            this.ThresholdSettings = new ThresholdSettings(ResultList.Columns);
            this.NeedsSelectRegenerativeOption = other.NeedsSelectRegenerativeOption;
            this.MotorOption = other.MotorOption;
            this.DriveOption = other.DriveOption;
        }
        /// <summary>
        /// Instance carrying only thresholds and options: the load mechanism, transmissions,
        /// segments, candidates and result list stay null, so only members that avoid them (such as
        /// MechanismType, which then reports Unknown) are usable.
        /// </summary>
        public CalculationSource(ThresholdSettings thresholdSettings, bool needsRegOp,
            MotorOption motorOption, DriveOption driveOption)
        {
            this.LoadMechanism = null;
            this.Transmissions = null;
            this.MotionCalcData = null;
            this.CandidateKeys = null;
            this.ResultList = null;
            this.ThresholdSettings = thresholdSettings;
            this.NeedsSelectRegenerativeOption = needsRegOp;
            this.MotorOption = motorOption;
            this.DriveOption = driveOption;
        }

        /// <summary>
        /// Instance carrying only a load mechanism: thresholds and options are null and the
        /// regenerative option flag is set to true.
        /// </summary>
        public CalculationSource(LoadMechanism loadMechanism)
        {
            this.LoadMechanism = loadMechanism;
            this.Transmissions = null;
            this.MotionCalcData = null;
            this.CandidateKeys = null;
            this.ResultList = null;
            this.ThresholdSettings = null;
            this.NeedsSelectRegenerativeOption = true;
            this.MotorOption = null;
            this.DriveOption = null;
        }

        /// <summary>
        /// Source of LoadMechanismCalcData, IsInclining and both script methods; null in the
        /// threshold-only instance.
        /// </summary>
        private LoadMechanism LoadMechanism { get; }
        private TransmissionManager Transmissions { get; }
        /// <summary>
        /// Candidate keys produced by GetCandidates; read by IsLinear and the UI grouping methods.
        /// </summary>
        private IEnumerable<MotorizeAxisKeyAbs> CandidateKeys { get; }
        /// <summary>
        /// Supplies the selected and fixed candidates and the columns used for thresholds.
        /// </summary>
        private ResultList ResultList { get; }

        public ThresholdSettings ThresholdSettings { get; }
        /// <summary>
        /// Falls back to Unknown when no load mechanism was given, so the threshold-only instance
        /// can still answer.
        /// </summary>
        public MechanismType MechanismType
        {
            get
            {
                if (LoadMechanism != null)
                {
                    return LoadMechanism.MechType;
                }
                return MechanismType.Unknown;
            }
        }
        public HistoricalArray LoadMechanismCalcData
        {
            // Builds a new HistoricalArray on every read from each load mechanism element's
            // calculation value; each script call therefore gets its own array.
            get => new HistoricalArray(LoadMechanism.Select(i => i.ToCalcValue()));
        }
        public global::Calculation.Data.Transmissions TransmissionCalcData
        {
            get => Transmissions.CalculationData;
        }
        public global::Calculation.Data.Segments MotionCalcData { get; }
        public bool IsLinear
        {
            // True when any candidate has a linear motor series; an empty candidate set gives
            // false.
            get => CandidateKeys.Any(key => key.MotorInfo is LinearMotorSeries);
        }
        public bool IsInclining
        {
            get => LoadMechanism.IsInclining;
        }

        /// <summary>
        /// Stored as given; the servo path instead reads the drive option's own flag when choosing
        /// regenerative options.
        /// </summary>
        public bool NeedsSelectRegenerativeOption { get; }
        public IEnumerable<MotorizeAxisKeyAbs> RequiredCandidates
        {
            get
            {
                // The selected candidate comes first, then the fixed candidates, with null entries
                // dropped, so a missing selection leaves only the fixed ones.
                var required = new MotorizeCommonKeyAbs[] { ResultList.SelectedCandidate }.Concat(ResultList.FixedCandidates)
                                                                            .Where(c => c != null);

                // Cast is lazy, so each remaining candidate must be a MotorizeAxisKeyAbs by the
                // time the result is enumerated.
                return required.Any() ? required.Cast<MotorizeAxisKeyAbs>() : Enumerable.Empty<MotorizeAxisKeyAbs>();
            }
        }
        public MotorOption MotorOption { get; }
        public DriveOption DriveOption { get; }

        /// <summary>
        /// Runs the load mechanism's sizing script on plain decimals, using a fresh load array and
        /// the shared motion segments.
        /// </summary>
        public global::Calculation.Scripting.ScriptResult<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> ScriptForMotorSizing()
        {
            return this.LoadMechanism.CalculateForMotorSizing(LoadMechanismCalcData, MotionCalcData);
        }
        /// <summary>
        /// Same inputs as ScriptForMotorSizing, but values are tracked in the given calculation
        /// history so their derivation can be recorded.
        /// </summary>
        public global::Calculation.Scripting.ScriptResult<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter> ScriptForCalcHistory(global::Calculation.History.CalcHistory history)
        {
            return this.LoadMechanism.CalculateForCalcHistory(LoadMechanismCalcData, MotionCalcData, history);
        }

        /// <summary>
        /// Flattens every valid motor of every selected motor series and expands each into
        /// candidate keys; nothing is evaluated until the caller enumerates, which the constructor
        /// does with ToArray.
        /// </summary>
        static IEnumerable<MotorizeAxisKeyAbs> GetCandidates(SelectedMotors motors, SelectedDrives drives, TransmissionManager transmissions)
        {
            return motors.MotorSeries
                       .SelectMany(ms => ms.ValidMotors)
                       .SelectMany(x => GetCandidateKey(x, motors.MotorOption, drives, transmissions));
        }

        private static IEnumerable<MotorizeAxisKeyAbs> GetCandidateKey(IMotorSeriesInfo motorSeries, MotorOption motorOption,
            SelectedDrives drives, TransmissionManager transmissions)
        {
            // Servo series are recognised by type; every other series is cast directly to
            // InvMotorSeries, which throws InvalidCastException for any other type.
            var svSeries = motorSeries as MotorSeriesAbs;
            if (svSeries != null)
            {
                return GetServoCandidateKey(svSeries, motorOption, drives, transmissions);
            }
            else
            {
                var invSeries = (InvMotorSeries)motorSeries;
                return GetInverterCandidateKey(invSeries, motorOption, drives, transmissions);
            }
        }

        private static IEnumerable<MotorizeAxisKeyAbs> GetServoCandidateKey(MotorSeriesAbs svSeries, MotorOption motorOption,
            SelectedDrives drives, TransmissionManager transmissions)
        {
            var svSeriesCollection = svSeries.MotorSeriesCollection;
            // For every valid AmpSeries drive, keys are created and then merged in two passes. The
            // first pass groups by amp name without model symbol plus the motor, reducer, brake,
            // oil seal and connectable count, and merges each group into one key listing all model
            // symbols. The second pass groups by drive product name with the same attributes and
            // keeps one key per group, preferring an amp without "DU".
            return drives.DriveSeries
                         .SelectMany(amp => amp.ValidDrives
                                                .OfType<AmpSeries>().SelectMany(ds => CreateServoCandidateKeys(ds, svSeries, svSeriesCollection, motorOption, drives.DriveOption, amp.Product.ConnectableMotorCount, transmissions)))
                         .GroupBy(key => new
                         {
                             ((AmpInfo)key.DriveInfo).NameWithoutModelSymbol,
                             key.MotorTypeName,
                             key.MotorRatedSpeed,
                             key.IsMaxSpeedUp,
                             key.MotorCoolingMethod,
                             key.UseBrake,
                             key.UseOilSeal,
                             key.ReducerType,
                             key.ReducerSeriesName,
                             key.ConnectableMotorCount
                         })
                         .Select(key => AggregateSameAmpSeries(key))
                         .GroupBy(key => new
                         {
                             key.DriveProduct.Name,
                             key.MotorTypeName,
                             key.MotorRatedSpeed,
                             key.IsMaxSpeedUp,
                             key.MotorCoolingMethod,
                             key.UseBrake,
                             key.UseOilSeal,
                             key.ReducerType,
                             key.ReducerSeriesName,
                             key.ConnectableMotorCount,
                         })
                         .Select(key => PrioritizeAllInOneAmp(key));
        }

        public static IEnumerable<MotorizeKeyServo> CreateServoCandidateKeys(AmpSeries ampSeries, MotorSeriesAbs motorSeries, MotorSeriesCollection motorSeriesCollection,
            MotorOption motorOption, DriveOption driveOption, int connectableCount, TransmissionManager transmission)
        {
            // A motor series and an amp series whose torque-up flags differ produce no keys at
            // all.
            if (motorSeries.IsTorqUp != ampSeries.IsTorqUp) yield break;
            foreach (var motorInfo in motorSeries.MotorInfos)
            {
                // The reducer list and the amp choice are worked out per motor, since both depend
                // on the motor type and name.
                var motorData = transmission.MotorData;
                var gearList = GetSupportReducerSeries(motorData, motorInfo);
                var ampInfo = GetValidAmpInfo(ampSeries.AmpInfos, motorInfo, gearList);

                // Regenerative options depend only on the drive option, so every motor of this
                // series gets the same array.
                var selectedRegOp = GetRegenerativeOptions(driveOption).ToArray();
                // A motor with no applicable amp in this series yields nothing.
                if (ampInfo != null)
                {
                    var reducers = CreateReducerKeys(motorInfo.Name, motorData.SelectedFractionalGearRatio, gearList, motorOption.PartnerGearBoxes);
                    foreach (var reducerKey in reducers)
                    {
                        foreach (var brake in UpdateBrakeOption(motorOption.BrakeOption, motorInfo.HasBrake))
                        {
                            foreach (var oilSeal in UpdateOilsealOption(motorOption.OilSeal, motorInfo, motorData.IsUseMelvirixGear))
                            {
                                // Yields one key per reducer, brake and oil seal combination. With
                                // 2 reducer keys, brake options {false, true} on a motor that has
                                // a brake and a single allowed oil seal value, 2 × 2 × 1 = 4 keys
                                // result. The drive type is the first one whose Series text
                                // appears in the amp series name; First throws if none does.
                                yield return new MotorizeKeyServo(motorInfo, ampInfo, motorSeries, motorSeriesCollection, ampSeries, reducerKey,
                                    driveOption.DriveTypes.First(vat => ampInfo.SeriesName.Contains(vat.Series)),
                                    brake, motorOption.CapacityUnit, driveOption.CapacityUnit, driveOption.IsMultiAxisDrive, connectableCount, oilSeal,
                                    driveOption.IsConnectedToBoostTypeSimpleconveter, selectedRegOp);
                            }
                        }
                    }
                }
            }
        }

        private static IEnumerable<ReducerSeries> GetSupportReducerSeries(MotorData motorData, MotorInfoAbs motorInfo)
        {
            // Reducer series are looked up only for rotary motors while the gear is in use. If
            // every gear type switch has the same value (this includes an empty switch group),
            // only the nominal ratio filters; otherwise only the enabled types G1, G5 and G7 are
            // kept, and they must also match the ratio.
            if (motorInfo is RotateMotorInfo rotation && motorData.IsUseMelvirixGear)
            {
                // 全ての減速機のON/OFFがOFFもしくはONの場合、
                // コンディションに指定された仕様値_計算用減速比が一致した減速機のみを取得する。（既存の挙動）
                if (motorData.GearTypeConditionGroup.All(g => g.Value) ||
                    motorData.GearTypeConditionGroup.All(g => !g.Value))
                    return rotation.ReducerSerieses.Where(x => x.Reducers.Any(y => y.NominalGearRatio == motorData.GearRatioConditionGroup.TryGetSelectedSpecName()));

                else
                    return rotation.ReducerSerieses.Where(x => (motorData.GetGearTypeCondition("GenIndMach").Value && x.ReducerType == ReducerType.G1) ||
                                                               (motorData.GetGearTypeCondition("PrecisionWFlange").Value && x.ReducerType == ReducerType.G5) ||
                                                               (motorData.GetGearTypeCondition("PrecisionWShaft").Value && x.ReducerType == ReducerType.G7))
                                                         .Where(x => x.Reducers.Any(y => y.NominalGearRatio == motorData.GearRatioConditionGroup.TryGetSelectedSpecName()));
            }
            else
            {
                // The NotUse sentinel marks the no-reducer case; GetValidAmpInfo and
                // CreateReducerKeys test for it with All(gear != NotUse).
                return new List<ReducerSeries>() { ReducerSeriesAbs.NotUse };
            }
        }

        /// <summary>
        /// Returns the first amp whose name is in the motor's applicable model list, or null. The
        /// wider AllApplicableAmpModels list is used only for geared motors whose names match the
        /// pattern; because All is true on an empty sequence, an empty gear list also counts as
        /// geared here.
        /// </summary>
        private static AmpInfo GetValidAmpInfo(IEnumerable<AmpInfo> ampInfos, MotorInfoAbs motorInfo, IEnumerable<ReducerSeries> gearList)
        {
            // 減速機付且つモータ形名がHK-KTxxxW、HK-STxxxWの場合
            if (gearList.All(gear => gear != ReducerSeriesAbs.NotUse) && Regex.IsMatch(motorInfo.Name, @"^HK-(K|S)T.*W$"))
            {
                return ampInfos.FirstOrDefault(ampInfo => motorInfo.AllApplicableAmpModels.Contains(ampInfo.Name));
            }
            else
            {
                return ampInfos.FirstOrDefault(ampInfo => motorInfo.ApplicableAmpModels.Contains(ampInfo.Name));
            }
        }

        /// <summary>
        /// Regenerative options go into the keys only when the drive option asks for them to be
        /// selected; otherwise an empty sequence is used.
        /// </summary>
        private static IEnumerable<string> GetRegenerativeOptions(DriveOption driveOption)
        {
            if (driveOption.NeedsSelectRegenerativeOption)
            {
                return driveOption.RegenerativeOptions;
            }
            else
            {
                return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Builds the reducer choices in one of three ways: from the motor's own reducer series,
        /// from partner gear boxes, or as a single null key. The null key means no reducer and
        /// still lets the caller's loops produce one key.
        /// </summary>
        private static IEnumerable<ReducerKey> CreateReducerKeys(string motorName, string displayRatio, IEnumerable<ReducerSeries> reducers, IEnumerable<PartnerGearBox> partnerGearBoxes)
        {
            // Geared case. Each series must hold exactly one reducer whose nominal ratio equals
            // displayRatio; GetSupportReducerSeries already kept only series with at least one
            // match. If the filtered list is empty, this branch runs anyway and yields no keys.
            if (reducers.All(gear => gear != ReducerSeriesAbs.NotUse))
            {
                return reducers.Select(gear =>
                {
                    var actualGearRatio = gear.Reducers.SingleOrDefault(r => r.NominalGearRatio == displayRatio).ActualGearRatio;
                    return new ReducerKey(displayRatio, gear.ReducerType, actualGearRatio, null);
                });
            }
            else if (partnerGearBoxes.Any())
            {
                // Only partner gear boxes usable with this motor name become keys; if none fit,
                // the motor gets no candidates.
                return partnerGearBoxes.Where(gear => gear.IsAvailableMotor(motorName))
                                       .Select(gear => new ReducerKey(gear.NominalGearRatio, ReducerType.PartnerGearBox, gear.ActualGearRatio, gear));
            }
            else
            {
                return new ReducerKey[] { null };
            }
        }

        /// <summary>
        /// A motor without a brake keeps only the false option. If the UI options contain only
        /// true, the result is empty and the motor produces no keys.
        /// </summary>
        private static IEnumerable<bool> UpdateBrakeOption(IEnumerable<bool> brakeOptions, bool hasBrake)
        {
            if (!hasBrake)
            {
                return brakeOptions.Where(brake => !brake);
            }
            return brakeOptions;
        }

        private static IEnumerable<bool> UpdateOilsealOption(IEnumerable<bool> oilSealOptions, MotorInfoAbs motorInfo, bool isUseMelvirixGear)
        {
            // An empty result from any branch removes the motor from the candidates. For example,
            // options {true} on a non-rotary motor leave nothing.
            if (!(motorInfo is RotateMotorInfo rotationMotorInfo) || isUseMelvirixGear)
            {
                // 回転形サーボ以外は無し
                // 減速機併用時も解析上はオイルシール無し（IPxx）として選択
                return oilSealOptions.Where(b => !b);
            }
            else
            {
                if (rotationMotorInfo.OilSeal == OilSeal.Standard || rotationMotorInfo.OilSeal == OilSeal.Standard2)
                {
                    // STANDARDは (有り)
                    return oilSealOptions.Where(b => b);
                }
                else if (rotationMotorInfo.OilSeal == OilSeal.Unsupport)
                {
                    // UNSUPPORTは (無し)
                    return oilSealOptions.Where(b => !b);
                }
                else
                {
                    // OPTION時はUIの指定値
                    return oilSealOptions;
                }
            }
        }

        /// <summary>
        /// Merges one group of servo keys that differ only in amp model symbol. Everything is
        /// copied from the first key, except that the drive type lists the model symbols of every
        /// key in the group. Three such keys become one key with three symbols.
        /// </summary>
        private static MotorizeKeyServo AggregateSameAmpSeries(IEnumerable<MotorizeKeyServo> keys)
        {
            var key = keys.First();
            var drive = new DriveType(key.ValidAmpType.Series, keys.Select(k => ((AmpInfo)k.DriveInfo).ModelSymbol));
            return new MotorizeKeyServo((MotorInfoAbs)key.MotorInfo, (AmpInfo)key.DriveInfo, (MotorSeriesAbs)key.MotorSeries, (MotorSeriesCollection)key.MotorProduct,
                key.DriveSeries, key.ReducerKey, drive,
                key.UseBrake, key.MotorCapacityUnit, key.DriveCapacityUnit, key.IsMultiAxisAmp, key.ConnectableMotorCount, key.UseOilSeal, key.IsConnectedToBoostTypeSimpleconveter, key.SelectionTargetRegenerariveOptions.ToArray());
        }

        /// <summary>
        /// Picks one key per drive product group. Given keys whose drive names are A-DU and A in
        /// that order, the key for A is returned; when every key contains "DU", or none does, the
        /// first key is kept.
        /// </summary>
        private static MotorizeKeyServo PrioritizeAllInOneAmp(IEnumerable<MotorizeKeyServo> keys)
        {
            if (keys.Count() == 1) return keys.Single(); // not aggregated.
            if (keys.Any(k => k.DriveInfo.Name.Contains("DU")) && keys.Any(k => !k.DriveInfo.Name.Contains("DU")))
                return keys.First(k => !k.DriveInfo.Name.Contains("DU")); // priotize AMP exept "DU"
            else return keys.First();
        }

        /// <summary>
        /// Uses only drive series whose product is an inverter drive collection. Keys equal on
        /// every listed attribute are collapsed to the first key of the group.
        /// </summary>
        private static IEnumerable<MotorizeAxisKeyAbs> GetInverterCandidateKey(InvMotorSeries invSeries, MotorOption motorOption,
            SelectedDrives drives, TransmissionManager transmissions)
        {
            var invSeriesCollection = InvMotorSeriesHelper.GetMotorSeriesCollection(invSeries);
            return drives.DriveSeries
                         .Where(d => d.Product is InvDriveSeriesCollection)
                         .SelectMany(ds => CreateInvCandidateKeys(ds.ValidDrives.Cast<InvDriveSeries>(), invSeries, invSeriesCollection, motorOption, drives.DriveOption, transmissions))
                         .GroupBy(key => new
                         {
                             key.DriveSeriesName,
                             key.DrvCapacity,
                             key.MotorSeriesName,
                             key.MotorCapacity,
                             key.Volt,
                             key.MultipleRating,
                             key.ControlMethod,
                             key.VfBoostType,
                             key.PMTrqBoostValue,
                             key.Pole,
                             key.UseBrake,
                         })
                         .Select(key => AggregateSameInvSeries(key));
        }

        public static IEnumerable<MotorizeKeyInverter> CreateInvCandidateKeys(IEnumerable<InvDriveSeries> driveInfos, InvMotorSeries motorSeries, InvMotorSeriesCollection motorSeriesCollection,
            MotorOption motorOption, DriveOption driveOption, TransmissionManager transmission)
        {
            // Expands every inverter motor of the series against the given drive series.
            return motorSeries.InvMotorInfos.SelectMany(motor => CreateInvCandidateKeys(driveInfos, motor, motorSeries, motorSeriesCollection, motorOption, driveOption, transmission));
        }

        private static IEnumerable<MotorizeKeyInverter> CreateInvCandidateKeys(IEnumerable<InvDriveSeries> driveInfos, InvMotorInfo motorInfo, InvMotorSeries motorSeries, InvMotorSeriesCollection motorSeriesCollection,
            MotorOption motorOption, DriveOption driveOption, TransmissionManager transmission)
        {
            // Reads the first transmission as MotorData; the cast throws if it is another type.
            // The string "1" stands for no gear and is tested again when the reducer key is built.
            var motor = (MotorData)transmission.TransmissionList.First();
            string ratio = motor.IsUseMelvirixGear ? motor.SelectedFractionalGearRatio : "1";

            // Keeps drive infos whose drive voltage matches the motor, and whose motor capacity
            // and name both match. An empty pole list on a drive info accepts any pole.
            var workInfos = driveInfos.Where(inv => inv.PowerSupplyVoltage == motorInfo.Voltage)
                                         .SelectMany(drv => drv.InvDriveInfos)
                                         .Where(inv => inv.MotorCapacity == motorInfo.Capacity
                                                       && inv.MotorName == motorInfo.Name
                                                       && (inv.MotorPoles.Count() == 0 || inv.MotorPoles.Contains(motorInfo.Pole)));
            // Crosses control methods, brake options and matching drive infos. 2 methods × {true,
            // false} × 3 drive infos gives 12 calls, each yielding zero, one or two keys.
            var inverterKeys = driveOption.ControlMethods.SelectMany(controlId => motorOption.BrakeOption.SelectMany(
                                b => workInfos.SelectMany(inv => CreateInvCandidateKey(inv, motorInfo, motorSeries, motorSeriesCollection, ratio, b, controlId, motorOption, driveOption))));

            // Sorted by motor capacity, then drive capacity, then boost type. This order is what
            // AggregateSameInvSeries later sees as "first" within a group.
            return inverterKeys.OrderBy(x => x.MotorCapacity).ThenBy(x => x.DrvCapacity).ThenBy(x => x.VfBoostType);
        }

        /// <summary>
        /// Yields nothing when any check fails. Otherwise it yields one key per boost type for a
        /// single drive, motor, brake and control method combination.
        /// </summary>
        private static IEnumerable<MotorizeKeyInverter> CreateInvCandidateKey(InvDriveInfo driveInfo, InvMotorInfo motorInfo, InvMotorSeries motorSeries, InvMotorSeriesCollection motorSeriesCollection, string ratio,
            bool brake, ControlMethod controlMethod,
            MotorOption motorOption, DriveOption driveOption)
        {
            // 該当するトルク特性マスタが存在しない場合は除外
            var notExistTrq = string.IsNullOrEmpty(ApplicationInfo.TrqTypeMasterInfo.GetTrqType(driveInfo, motorInfo, driveOption.PMTorqueBoost, controlMethod));

            // The motor must list a mass gear whose nominal ratio is exactly the ratio string,
            // including "1" when no gear is used. SingleOrDefault throws if two gears share the
            // ratio.
            var notSupportGear = motorInfo.MassGears.SingleOrDefault(x => x.NominalGearRatio == ratio) == null;

            // モータマスタの容量等の条件に該当しないものは除外
            var notSupportMotor = !(from motor in ApplicationInfo.MotorMasterInfo
                                    where motor.MotorSeriesName == motorInfo.SeriesName
                                    from masterVoltage in motor.VoltConditionMotorDetails
                                    where masterVoltage.Volt == motorInfo.Voltage
                                       && masterVoltage.Pole == motorInfo.Pole
                                    from masterCapa in masterVoltage.CapacityConditionMotorDetails
                                    where masterCapa.MotorCapacity == motorInfo.Capacity
                                       && ((brake && masterCapa.WithBrake != null) 
                                           || (!brake && masterCapa.WithoutBrake != null))
                                    select masterCapa).Any();

            // The master lookup above requires a matching series, voltage and pole, capacity, and
            // a with-brake or without-brake detail that fits the brake flag; failing any one check
            // drops the combination.
            if (notExistTrq || notSupportMotor || notSupportGear)
            {
                yield break;
            }
            if (motorInfo.Name == "GM-LJP" && motorInfo.Output == 22 && ratio == "1/45" && brake)
            {
                // Not Supported
                yield break;
            }
            // VF・カスタマイズ可変電圧があり、ブーストを指定する場合はそれぞれ別に持つ
            var boostTypes = new List<VfBoostType>();
            // V/F control yields two keys, standard and big boost, for the same drive and brake.
            // Every other control method yields a single key with Unknown boost.
            if (controlMethod == ControlMethod.VFControlConstant ||
                 controlMethod == ControlMethod.VFControlVariable)
            {
                boostTypes.Add(VfBoostType.BoostStandard);
                boostTypes.Add(VfBoostType.BoostBig);
            }
            else
            {
                boostTypes.Add(VfBoostType.Unknown);
            }

            foreach (var boost in boostTypes)
            {
                // The reducer key stays null without a gear. Otherwise the actual ratio is read
                // from the mass gear that the notSupportGear check has already proven to exist.
                ReducerKey reducerKey = null;
                if (ratio != "1")
                {
                    var actualGearRatio = motorInfo.MassGears.SingleOrDefault(g => g.NominalGearRatio == ratio).ActualGearRatio;
                    reducerKey = new ReducerKey(ratio, motorSeries.ReducerType, actualGearRatio, null);
                }
                // The PM torque boost value is passed only for synchronous PM sensorless vector
                // control on one specific drive series, and is 0 otherwise. The drive type must
                // match the drive's series name exactly, or First throws.
                yield return new MotorizeKeyInverter(motorInfo, motorSeries, motorSeriesCollection, driveInfo, reducerKey, controlMethod, boost,
                    driveOption.DriveTypes.First(type => type.Series == driveInfo.SeriesName),
                    controlMethod == ControlMethod.PMSensorlessVectorControlSync && driveInfo.SeriesName == "FR-E700EX"
                        ? driveOption.PMTorqueBoost : 0,
                    brake,
                    motorOption.CapacityUnit, driveOption.CapacityUnit, driveOption.RegenerativeOptions, null,
                    default(SelectionCondition));
            }
        }

        /// <summary>
        /// Unlike the servo merge, nothing is combined. The first key of the group is rebuilt as
        /// is, its regenerative option is unwrapped to null when absent, and it gets a fresh
        /// SelectionCondition.
        /// </summary>
        private static MotorizeKeyInverter AggregateSameInvSeries(IEnumerable<MotorizeKeyInverter> keys)
        {
            var key = keys.First();
            return new MotorizeKeyInverter(
                        (InvMotorInfo)key.MotorInfo,
                        (InvMotorSeries)key.MotorSeries,
                        (InvMotorSeriesCollection)key.MotorProduct,
                        (InvDriveInfo)key.DriveInfo,
                        key.ReducerKey,
                        key.ControlMethod,
                        key.VfBoostType,
                        key.ValidInvType,
                        key.PMTrqBoostValue,
                        key.UseBrake,
                        key.MotorCapacityUnit, key.DriveCapacityUnit, key.SelectionTargetRegenerariveOptions.ToArray(), key.RegenerativeOption.GetOr(() => null),
                        new SelectionCondition());
        }

        // UIでの並び替えのためのグループ
        public IEnumerable<IEnumerable<MotorizeAxisKeyAbs>> GetCandidateKeysGroup()
        {
            // The fixed candidates first get the current motor and drive capacity units, so
            // MotorOption and DriveOption must be set. The iterator is enumerated here and again
            // by Concat below.
            var fixedKeys = GetFixedCandidates();
            fixedKeys.ForEach(keys => keys.ForEach(key => key.UpdateCapacityUnit(MotorOption.CapacityUnit, DriveOption.CapacityUnit)));
            // Servo groups come first, then inverter groups, and finally one single-key group per
            // fixed candidate.
            return GetCandidateKeysGroupSv().Concat(GetCandidateKeysGroupInv().Concat(fixedKeys));
        }

        private IEnumerable<IEnumerable<MotorizeAxisKeyAbs>> GetCandidateKeysGroupSv()
        {
            // Servo candidates are grouped by product, series, speed, cooling, brake, oil seal,
            // reducer, connectable count, structure and wide-range flag. Each group is ordered by
            // size priority, then motor inertia, then drive rated output.
            return CandidateKeys.OfType<MotorizeKeyServo>()
                                .GroupBy(sv => new
                                {
                                    sv.DriveProduct.Name,
                                    sv.MotorSeries.SeriesName,
                                    sv.MotorRatedSpeed,
                                    sv.IsMaxSpeedUp,
                                    sv.MotorCoolingMethod,
                                    sv.UseBrake,
                                    sv.UseOilSeal,
                                    sv.ReducerType,
                                    sv.ReducerSeriesName,
                                    sv.ConnectableMotorCount,
                                    sv.StructureSpec,
                                    sv.IsWideRangeCombination
                                })
                                .Select(x => x.OrderBy(sv => sv.MotorSizePriority)
                                            .ThenBy(sv => sv.MotorInfo.MotorInertia)
                                            .ThenBy(sv => sv.DriveRatedOutput));
        }
        private IEnumerable<IEnumerable<MotorizeAxisKeyAbs>> GetCandidateKeysGroupInv()
        {
            // For rpm-rated motors the pole is replaced by 0, so their keys group together
            // whatever their pole. Each group keeps the candidate array's order and is
            // materialized as an array.
            return CandidateKeys.OfType<MotorizeKeyInverter>()
                                 .GroupBy(inv => new
                                 {
                                     inv.MotorSeriesName,
                                     inv.DriveInfo.SeriesName,
                                     Pole = inv.MotorRatedType == MotorRatedType.Rpm ? 0 : inv.Pole,
                                     inv.MultipleRating,
                                     inv.UseBrake,
                                     inv.ControlMethod
                                 })
                                 .Select(x => x.ToArray());
        }
        /// <summary>
        /// Uses the same order as RequiredCandidates, selected candidate first, but puts each
        /// candidate in its own single-element group and skips a null selection.
        /// </summary>
        private IEnumerable<IEnumerable<MotorizeAxisKeyAbs>> GetFixedCandidates()
        {
            if (ResultList.SelectedCandidate != null)
            {
                yield return new List<MotorizeAxisKeyAbs>() { ResultList.SelectedCandidate.Cast<MotorizeAxisKeyAbs>() };
            }

            foreach (var candidate in ResultList.FixedCandidates)
            {
                yield return new List<MotorizeAxisKeyAbs>() { candidate.Cast<MotorizeAxisKeyAbs>() };
            }
        }

        /// <summary>
        /// 選択仕様に応じて多機能コンバータ一覧をフィルタリングする
        /// </summary>
        /// <param name="converterInfoList">全多機能コンバータ一覧</param>
        /// <returns>フィルタリング後の多機能コンバータ一覧</returns>
        public IEnumerable<MultifunctionConverterInfo> FilteringMultifunctionConverter(IEnumerable<MultifunctionConverterInfo> converterInfoList)
        {
            // Passes the converter list and the drive option's converter choice, connection mode,
            // harmonic suppression, temperature derating and voltage bounds to the shared filter,
            // so DriveOption must not be null.
            return PeripheralHelper.FilteringMultifunctionConverter(
                      converterInfoList
                    , DriveOption.SelectedMultifunctionConverter
                    , DriveOption.ConnectionMode
                    , DriveOption.HarmonicSuppression
                    , DriveOption.TemperatureDeratingSelection
                    , DriveOption.LowerVoltage
                    , DriveOption.UpperVoltage
                );
        }
    }
}
