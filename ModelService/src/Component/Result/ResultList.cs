/*
 * Keeps the per-axis list of candidate results, defines the string keys of its columns, and
 * decides how result rows are ordered and flagged. Initialize binds the list to an axis setting's
 * saved result list and columns, and may upgrade saved selected and pinned candidates.
 * UpdateHiddenOrder ranks every row, first into motor-series buckets and then with a servo sort or
 * an inverter/sensorless-servo sort chosen per bucket, and writes the rank to HiddenOrder.
 * UpdateSelect and UpdateFix recompute one row's Select and Fix flags against the saved
 * candidates. The private structs are hand-written grouping keys that the LINQ GroupBy calls hash
 * and compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia.Extensions;
using ModelService.Component.MModel;

namespace ModelService.Component.Result
{
    /// <summary>
    /// Uses an empty DataContract namespace, so the serialized element names carry no namespace
    /// prefix.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ResultList : ResultListAbs
    {
        /// <summary>
        /// Each key equals its own field name through nameof, so renaming a field also changes the
        /// column key it looks up, including keys read from ColumnValues and Columns below.
        /// </summary>
        public static readonly string Select = nameof(Select);
        public static readonly string Fix = nameof(Fix);
        public static readonly string Result = nameof(Result);
        public static readonly string MotorKind = nameof(MotorKind);
        public static readonly string Motor = nameof(Motor);
        public static readonly string MotorCapacity = nameof(MotorCapacity);
        public static readonly string RatedSpeed = nameof(RatedSpeed);
        public static readonly string Drive = nameof(Drive);
        public static readonly string DriveCapacity = nameof(DriveCapacity);
        public static readonly string ControlMethod = nameof(ControlMethod);
        public static readonly string EffectiveTorque = nameof(EffectiveTorque);
        public static readonly string EffectiveLoadRate = nameof(EffectiveLoadRate);
        public static readonly string PeakTorque = nameof(PeakTorque);
        public static readonly string PeakLoadRate = nameof(PeakLoadRate);
        public static readonly string EffectiveTorqueAtStop = nameof(EffectiveTorqueAtStop);
        public static readonly string EffectiveLoadRateAtStop = nameof(EffectiveLoadRateAtStop);
        public static readonly string CurrentEffectiveLoadRate = nameof(CurrentEffectiveLoadRate);
        public static readonly string MotorOutput = nameof(MotorOutput);
        public static readonly string MotorOutputRate = nameof(MotorOutputRate);
        public static readonly string MaxSpeed = nameof(MaxSpeed);
        public static readonly string MaxSpeedRate = nameof(MaxSpeedRate);
        public static readonly string MinSpeed = nameof(MinSpeed);
        public static readonly string MinSpeedRate = nameof(MinSpeedRate);
        public static readonly string MaxFrequency = nameof(MaxFrequency);
        public static readonly string MaxFrequencyRate = nameof(MaxFrequencyRate);
        public static readonly string MinFrequency = nameof(MinFrequency);
        public static readonly string MinFrequencyRate = nameof(MinFrequencyRate);
        public static readonly string MaxLoadInertia = nameof(MaxLoadInertia);
        public static readonly string InertiaRatio = nameof(InertiaRatio);
        public static readonly string RegenerativePower = nameof(RegenerativePower);
        public static readonly string RegenerativeLoadRate = nameof(RegenerativeLoadRate);
        public static readonly string MotorEquivalentCurrentRate = nameof(MotorEquivalentCurrentRate);
        public static readonly string ElectronicThermalRate = nameof(ElectronicThermalRate);
        public static readonly string InvCurrentLoadRate = nameof(InvCurrentLoadRate);
        public static readonly string RegenerativeOption = nameof(RegenerativeOption);
        public static readonly string ConverterUnit = nameof(ConverterUnit);
        public static readonly string Reactor = nameof(Reactor);
        public static readonly string ConverterPowerRunningLoadRate = nameof(ConverterPowerRunningLoadRate);
        public static readonly string ConverterRegenerationLoadRate = nameof(ConverterRegenerationLoadRate);
        public static readonly string ConverterThermalLoadRate = nameof(ConverterThermalLoadRate);

        protected override ResultListInfo ResultListInfo => ApplicationInfo.ResultListInfo;

        /// <summary>
        /// Casts the InertiaRatio column to DataBarColumn; if that column is absent or of another
        /// type, the indexer or the cast fails instead of returning false.
        /// </summary>
        public bool HasDisableJudgmentCheckedOfInertiaRatio => ((DataBarColumn)Columns[InertiaRatio]).IsDisableJudgmentChecked;

        /// <summary>
        /// Columns are built after PrjResultList is assigned and before candidates are upgraded;
        /// the linear-servo flag and axis unit list decide which columns InitializeColumns creates.
        /// </summary>
        public void Initialize(Project.MAxisSetting axisSetting)
        {
            PrjResultList = axisSetting.ResultSetting.ResultList;
            InitializeColumns(axisSetting.IsLinearServo, axisSetting.AxisUnitList);

            if (axisSetting.NeedsSelectRegenerativeOption)
            {
                // Only a selected candidate that is a MotorizeAxisKeyAbs with a null or empty
                // RegenerativeName is upgraded; other selected candidates are left untouched.
                if (SelectedCandidate is MotorizeAxisKeyAbs selectedCandidate && string.IsNullOrEmpty(selectedCandidate.RegenerativeName) && axisSetting.NeedsSelectRegenerativeOption)
                {
                    selectedCandidate.UpdateOldProject();
                }
                // Cast throws InvalidCastException if any pinned candidate is not a
                // MotorizeAxisKeyAbs; the filter means candidates that already have a
                // RegenerativeName are never upgraded twice.
                foreach (var candidate in FixedCandidates.Cast<MotorizeAxisKeyAbs>().Where(candidate => string.IsNullOrEmpty(candidate.RegenerativeName)))
                {
                    candidate.UpdateOldProject();
                }
            }
        }

        /// <summary>
        /// Ranks all rows and writes a zero-based HiddenOrder; the ForEach at the end numbers rows
        /// 0, 1, 2 in final sequence order, so three rows get 0, 1 and 2.
        /// </summary>
        protected override void UpdateHiddenOrder(bool orderByCapacity)
        {
            var order = 0;
            // Rows are pre-sorted by motor kind, motor priority, full series name and reducer
            // priority, then bucketed by SeriesGroup; GroupBy keeps buckets in order of first
            // appearance, so this pre-sort fixes the bucket order.
            Items
                .Cast<ResultItem>()
                .OrderBy(item => ((MotorKindValue)item.ColumnValues[MotorKind]).Value)
                .ThenBy(item => item.MotorizeAxisKey.MotorPriority)
                .ThenBy(item => item.MotorizeAxisKey.MotorSeriesName)
                .ThenBy(item => item.MotorizeAxisKey.ReducerPriority)
                .GroupBy(item => new SeriesGroup(item))
                .SelectMany(series =>
                {
                    // The sort for a bucket depends only on its first row's key type, so every row
                    // in a bucket is assumed to share it; SortInverterSensorlessServoItem later
                    // casts to MotorizeKeyInverter.
                    if (series.First().MotorizeAxisKey is MotorizeKeyServo)
                    {
                        return SortServoItem(series, orderByCapacity);
                    }
                    return SortInverterSensorlessServoItem(series, orderByCapacity);
                })
                .ForEach(item => item.HiddenOrder = order++);
        }

        /// <summary>
        /// Splits a servo bucket into ServoGroup groups, sorts rows inside each group, then orders
        /// the groups; the result is the groups' rows concatenated.
        /// </summary>
        private static IEnumerable<ResultItem> SortServoItem(IGrouping<SeriesGroup, ResultItem> series, bool orderByCapacity)
        {
            // Because ServoGroup includes IsSelect and IsFix, a selected or pinned row lands in a
            // separate group from otherwise equal rows, yet those flags take no part in the
            // ordering keys, so such groups stay in first-appearance order among ties.
            return series
                .GroupBy(item => new ServoGroup(item))
                .Select(group => new { group.Key, item = SortWithinGroup(group, orderByCapacity) })
                .OrderBy(group => group.Key.IsWiderangeCombination)
                .ThenBy(group => group.item.First().MotorizeAxisKey.MotorRatedOutput)
                .ThenBy(group => group.Key.RatedSpeed)
                .ThenBy(group => group.Key.StructureSpec)
                .ThenBy(group => group.Key.IsMaxSpeedUp)
                .ThenBy(group => group.Key.ReducerType)
                .ThenBy(group => group.Key.UseBrake)
                .ThenBy(group => group.Key.UseOilSeal)
                .ThenBy(group => group.Key.CoolingMethod.ToCoolingMethodOrder())
                .SelectMany(group => group.item);
        }

        /// <summary>
        /// Orders inverter and sensorless-servo groups by output, speed, rating, control method and
        /// brake; Pole is part of the group key but not an ordering key.
        /// </summary>
        private static IEnumerable<ResultItem> SortInverterSensorlessServoItem(IGrouping<SeriesGroup, ResultItem> series, bool orderByCapacity)
        {
            // Inside each group, rows are split again by SameMotorDriveGroup and those subgroups
            // are sorted by VfBoostType; OrderBy is stable, so subgroups with the same boost type
            // keep the order produced by SortWithinGroup.
            return series
                .GroupBy(item => new InverterSensorlessServoGroup(item))
                .Select(group => new { group.Key, item = SortWithinGroup(group, orderByCapacity) })
                .OrderBy(group => group.item.First().MotorizeAxisKey.MotorRatedOutput)
                .ThenBy(group => group.Key.RatedSpeed)
                .ThenBy(group => group.Key.MultipleRating)
                .ThenBy(group => group.Key.ControlMethod)
                .ThenBy(group => group.Key.UseBrake)
                .SelectMany(group => group.item
                    .GroupBy(item => new SameMotorDriveGroup((MotorizeKeyInverter)item.MotorizeAxisKey))
                    .OrderBy(sg => sg.Key.VfBoostType)
                    .SelectMany(item => SortWithinSameMotorDriveGroup(item)));
        }

        /// <summary>
        /// With orderByCapacity, smaller size priority, drive priority and drive capacity come
        /// first.
        /// </summary>
        private static IEnumerable<ResultItem> SortWithinGroup(IEnumerable<ResultItem> group, bool orderByCapacity)
        {
            if (orderByCapacity)
            {
                return group
                    .OrderBy(item => item.MotorizeAxisKey.MotorSizePriority)
                    .ThenBy(item => item.MotorizeAxisKey.DrivePriority)
                    .ThenBy(item => item.MotorizeAxisKey.DriveRatedCapacity);
            }
            // Otherwise rows go ascending by Result value, and among equal results the larger
            // motor size priority and larger drive capacity come first, while drive priority stays
            // ascending.
            return group
                .OrderBy(item => item.Result.Value)
                .ThenByDescending(item => item.MotorizeAxisKey.MotorSizePriority)
                .ThenBy(item => item.MotorizeAxisKey.DrivePriority)
                .ThenByDescending(item => item.MotorizeAxisKey.DriveRatedCapacity);
        }

        /// <summary>
        /// Ties among rows of the same motor and drive are broken by the three converter
        /// selection-mode settings in turn; every row must be a MotorizeKeyInverter or the cast
        /// throws.
        /// </summary>
        private static IEnumerable<ResultItem> SortWithinSameMotorDriveGroup(IEnumerable<ResultItem> group)
        {
            return group.OrderBy(item => ((MotorizeKeyInverter)item.MotorizeAxisKey).ConverterSelectionMode.PriorityConnectionModeSelection)
                .ThenBy(item => ((MotorizeKeyInverter)item.MotorizeAxisKey).ConverterSelectionMode.TemperatureDerating)
                .ThenBy(item => ((MotorizeKeyInverter)item.MotorizeAxisKey).ConverterSelectionMode.PriorityHarmonicSuppression)
                .Select(item => item);
        }

        /// <summary>
        /// When no candidate is saved as selected, the row's Select flag is left as it is, but
        /// UpdateHiddenSelect still runs.
        /// </summary>
        protected override void UpdateSelect(ResultItemAbs item)
        {
            if (SelectedCandidate != null)
            {
                var selectedCandidate = SelectedCandidate as MotorizeAxisKeyAbs;
                var itemKey = item.MotorizeKey as MotorizeAxisKeyAbs;
                // Key and drive type must both match, and the Any check covers all of Items, this
                // row included, so if any row already has Select set, this row ends up false; at
                // most one row can be turned on per pass.
                if (selectedCandidate.EqualSerializeData(itemKey) && selectedCandidate.ValidDriveType.EqualSerializeData(itemKey.ValidDriveType) && !Items.Any(result => result.Select.Value))
                {
                    item.Select.Value = true;
                }
                else
                {
                    item.Select.Value = false;
                }
            }
            // Runs on both branches and after the flag is set, so the hidden selection state
            // reflects the value just written.
            UpdateHiddenSelect(item);
        }

        /// <summary>
        /// Mirrors UpdateSelect for pinned rows, but several rows can be pinned at once, one per
        /// distinct saved candidate.
        /// </summary>
        protected override void UpdateFix(ResultItemAbs item)
        {
            // With no saved pinned candidates the Fix flag is kept unchanged; UpdateHiddenFix runs
            // either way.
            if (FixedCandidates.Any())
            {
                var fixedCandidates = FixedCandidates.Cast<MotorizeAxisKeyAbs>();
                var itemKey = item.MotorizeKey as MotorizeAxisKeyAbs;
                // A row is pinned when it matches a saved pinned candidate and no already-pinned
                // row has the same key and drive type. Duplicate rows therefore get at most one
                // pin per key. Key and drive type must both match the same pinned candidate.
                if (fixedCandidates.Any(fix => fix.EqualSerializeData(itemKey) &&
                                               fix.ValidDriveType.EqualSerializeData(itemKey.ValidDriveType)) &&
                    !Items.Where(result => result.Fix.Value).Any(
                        result => result.MotorizeKey.EqualSerializeData(itemKey) &&
                                 ((MotorizeAxisKeyAbs)result.MotorizeKey).ValidDriveType.EqualSerializeData(itemKey.ValidDriveType)))
                {
                    item.Fix.Value = true;
                }
                else
                {
                    item.Fix.Value = false;
                }
            }
            UpdateHiddenFix(item);
        }

        /// <summary>
        /// OfType skips every candidate that is not a MotorizeKeyInverter, so only inverter keys
        /// receive the compatibility update.
        /// </summary>
        public void EnsureForwardCompatibility()
        {
            foreach (var candidate in Candidates.OfType<MotorizeKeyInverter>())
            {
                candidate.EnsureForwardCompatibility();
            }
        }

        /// <summary>
        /// Buckets rows by the first word of the series name and the motor priority; two rows whose
        /// series names share that first word and whose priorities are equal fall in one bucket.
        /// </summary>
        private struct SeriesGroup : IEquatable<SeriesGroup> // NOT generated closure to reduce culculation amounts when culculationg HashCode.
        {
            public SeriesGroup(ResultItem resultItem)
            {
                // Split(' ')[0] returns the whole name when it has no space, and an empty string
                // for an empty name.
                MotorSeriesName = resultItem.MotorizeAxisKey.MotorSeriesName.Split(' ')[0];
                MotorPriority = resultItem.MotorizeAxisKey.MotorPriority;
            }

            public string MotorSeriesName { get; }
            public int? MotorPriority { get; }

            /// <summary>
            /// XOR-combined hash; a null MotorPriority hashes to 0 through
            /// Nullable&lt;int&gt;.GetHashCode.
            /// </summary>
            public override int GetHashCode() { return MotorSeriesName.GetHashCode() ^ MotorPriority.GetHashCode(); }
            public override bool Equals(object obj) { return obj is SeriesGroup && Equals((SeriesGroup)obj); }
            public bool Equals(SeriesGroup other) { return MotorSeriesName == other.MotorSeriesName && MotorPriority == other.MotorPriority; }
        }

        /// <summary>
        /// Groups servo rows that share selection and pin state and every structural trait used in
        /// the group ordering; the equality and hash cover all ten properties.
        /// </summary>
        private struct ServoGroup : IEquatable<ServoGroup> // NOT generated closure to reduce culculation amounts when culculationg HashCode.
        {
            /// <summary>
            /// Casts to MotorizeKeyServo, so it must only be built for servo rows, which
            /// SortServoItem ensures through the bucket check.
            /// </summary>
            public ServoGroup(ResultItem item)
            {
                var key = (MotorizeKeyServo)item.MotorizeAxisKey;
                IsSelect = item.Select.Value;
                IsFix = item.Fix.Value;
                RatedSpeed = key.MotorSeries.RatedSpeed;
                StructureSpec = key.StructureSpec;
                IsMaxSpeedUp = key.IsMaxSpeedUp;
                IsWiderangeCombination = key.IsWideRangeCombination;
                UseBrake = key.UseBrake;
                UseOilSeal = key.UseOilSeal;
                ReducerType = key.ReducerType;
                CoolingMethod = key.CoolingMethod;
            }

            public bool IsSelect { get; }
            public bool IsFix { get; }
            public decimal RatedSpeed { get; }
            public StructureSpec StructureSpec { get; }
            public bool IsMaxSpeedUp { get; }
            public bool IsWiderangeCombination { get; }
            public bool UseBrake { get; }
            public bool UseOilSeal { get; }
            public ReducerType ReducerType { get; }
            public string CoolingMethod { get; }

            /// <summary>
            /// Equal keys give equal XOR hashes, which GroupBy needs to put equal keys together;
            /// collisions from XOR are settled by Equals.
            /// </summary>
            public override int GetHashCode()
            {
                return IsSelect.GetHashCode()
                       ^ IsFix.GetHashCode()
                       ^ RatedSpeed.GetHashCode()
                       ^ StructureSpec.GetHashCode()
                       ^ IsMaxSpeedUp.GetHashCode()
                       ^ IsWiderangeCombination.GetHashCode()
                       ^ UseBrake.GetHashCode()
                       ^ UseOilSeal.GetHashCode()
                       ^ ReducerType.GetHashCode()
                       ^ CoolingMethod.GetHashCode();
            }

            public override bool Equals(object obj) { return obj is ServoGroup && Equals((ServoGroup)obj); }
            public bool Equals(ServoGroup other)
            {
                return IsSelect == other.IsSelect
                && IsFix == other.IsFix
                && RatedSpeed == other.RatedSpeed
                && StructureSpec == other.StructureSpec
                && IsMaxSpeedUp == other.IsMaxSpeedUp
                && IsWiderangeCombination == other.IsWiderangeCombination
                && UseBrake == other.UseBrake
                && UseOilSeal == other.UseOilSeal
                && ReducerType == other.ReducerType
                && CoolingMethod == other.CoolingMethod;
            }
        }

        /// <summary>
        /// Groups inverter and sensorless-servo rows by selection and pin state, speed, pole count,
        /// brake, multiple rating and control method.
        /// </summary>
        private struct InverterSensorlessServoGroup : IEquatable<InverterSensorlessServoGroup> // NOT generated closure to reduce culculation amounts when culculationg HashCode.
        {
            public InverterSensorlessServoGroup(ResultItem item)
            {
                var key = item.MotorizeAxisKey;
                IsSelect = item.Select.Value;
                IsFix = item.Fix.Value;
                RatedSpeed = key.MotorSeries.RatedSpeed;
                // For motors rated in rpm the pole count is forced to 0, so such rows group
                // together whatever their Pole value; the cast throws if MotorInfo is not an
                // InvMotorInfo.
                Pole = ((InvMotorInfo)key.MotorInfo).RatedType == MotorRatedType.Rpm ? 0 : key.Pole;
                UseBrake = key.UseBrake;
                MultipleRating = key.MultipleRating;
                ControlMethod = key.ControlMethod;
            }

            public bool IsSelect { get; }
            public bool IsFix { get; }
            public decimal RatedSpeed { get; }
            public int Pole { get; }
            public bool UseBrake { get; }
            public MultipleRating MultipleRating { get; }
            public ControlMethod ControlMethod { get; }

            /// <summary>
            /// Pole is an int and is XORed in directly as its own hash.
            /// </summary>
            public override int GetHashCode()
            {
                return IsSelect.GetHashCode()
                       ^ IsFix.GetHashCode()
                       ^ RatedSpeed.GetHashCode()
                       ^ Pole
                       ^ UseBrake.GetHashCode()
                       ^ MultipleRating.GetHashCode()
                       ^ ControlMethod.GetHashCode();
            }

            public override bool Equals(object obj) { return obj is InverterSensorlessServoGroup && Equals((InverterSensorlessServoGroup)obj); }
            public bool Equals(InverterSensorlessServoGroup other) {
                return IsSelect == other.IsSelect
                    && IsFix == other.IsFix
                    && RatedSpeed == other.RatedSpeed
                    && UseBrake == other.UseBrake
                    && Pole == other.Pole
                    && MultipleRating == other.MultipleRating
                    && ControlMethod == other.ControlMethod;
            }
        }

        /// <summary>
        /// Identifies rows that have the same motor, reducer ratio and drive settings, so only
        /// converter selection mode and VfBoostType can differ inside a subgroup.
        /// </summary>
        private struct SameMotorDriveGroup : IEquatable<SameMotorDriveGroup>
        {
            public SameMotorDriveGroup(MotorizeKeyInverter key)
            {
                MotorTypeName = key.MotorTypeName;
                RatedOutput = key.MotorRatedOutput;
                RatedSpeed = key.MotorSeries.RatedSpeed;
                Pole = key.Pole;
                UseBrake = key.UseBrake;
                // Rows without a reducer key get string.Empty for both ratio fields, so the hash
                // and equality below never see a null ratio.
                DisplayRatio = key.HasReducerKey ? key.ReducerKey.DisplayRatio : string.Empty;
                Ratio = key.HasReducerKey ? key.ReducerKey.Ratio : string.Empty;
                DriveTypeName = key.DriveTypeName;
                RatedCapacity = key.DriveRatedCapacity;
                MultipleRating = key.MultipleRating;
                ControlMethod = key.ControlMethod;
                VfBoostType = key.VfBoostType;
            }

            public string MotorTypeName { get; }
            public decimal RatedOutput { get; }
            public decimal RatedSpeed { get; }
            public int Pole { get; }
            public bool UseBrake { get; }
            public string DisplayRatio { get; }
            public string Ratio { get; }
            public string DriveTypeName { get; }
            public decimal RatedCapacity { get; }
            public MultipleRating MultipleRating { get; }
            public ControlMethod ControlMethod { get; }
            public VfBoostType VfBoostType { get; }

            /// <summary>
            /// Hashes all twelve properties, the same set Equals compares, so rows that are equal
            /// always share a hash.
            /// </summary>
            public override int GetHashCode() {
                return MotorTypeName.GetHashCode()
                    ^ RatedOutput.GetHashCode()
                    ^ RatedSpeed.GetHashCode()
                    ^ Pole
                    ^ UseBrake.GetHashCode()
                    ^ DisplayRatio.GetHashCode()
                    ^ Ratio.GetHashCode()
                    ^ DriveTypeName.GetHashCode()
                    ^ RatedCapacity.GetHashCode()
                    ^ MultipleRating.GetHashCode()
                    ^ ControlMethod.GetHashCode()
                    ^ VfBoostType.GetHashCode();
            }

            public override bool Equals(object obj) { return obj is SameMotorDriveGroup && Equals((SameMotorDriveGroup)obj); }
            public bool Equals(SameMotorDriveGroup other) {
                return MotorTypeName == other.MotorTypeName
                    && RatedOutput == other.RatedOutput
                    && RatedSpeed == other.RatedSpeed
                    && Pole == other.Pole
                    && UseBrake == other.UseBrake
                    && DisplayRatio == other.DisplayRatio
                    && Ratio == other.Ratio
                    && DriveTypeName == other.DriveTypeName
                    && RatedCapacity == other.RatedCapacity
                    && MultipleRating == other.MultipleRating
                    && ControlMethod == other.ControlMethod
                    && VfBoostType == other.VfBoostType;
            }
        }
    }
}
