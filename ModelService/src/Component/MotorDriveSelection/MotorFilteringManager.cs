/*
 * Builds the motor candidate lists for one axis from the user's selection conditions. On
 * construction it registers, for each condition category, three predicates: one each for servo,
 * inverter and sensorless servo motors, telling whether any catalogued motor satisfies a given
 * spec value. It then filters the motor collections once and hands each result to its callback.
 * Linear servo axes use only the servo path. Later runs come through Execute or FilteringStart,
 * which refilter and then start the selection manager's calculation. The public properties turn
 * the current condition list into typed filter values, falling back to every spec when none is
 * marked valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.MModel;
using SyneRia.Extensions;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>This is simulation task execution manager class about motor selection.</summary>
    public class MotorFilteringManager : FilteringManagerAbs
    {
        #region Constructors and Destructor

        /// <summary>Initializes a new instance of the <see cref="MotorFilteringManager"/> class. 
        /// Set the callbacks for the filtered servo, inveter and sensorless servo motors.</summary>
        /// <param name="selectionManager">The parent manager.</param>
        /// <param name="onFilteredServo">Execute when on filtered servo motor.</param>
        /// <param name="onFilteredInveter">Execute when on filtered inveter motor.</param>
        /// <param name="onFilteredSensorless">Execute when on filtered sensorless servo motor.</param>
        public MotorFilteringManager(
            MotorSelectionManager selectionManager, 
            Action<IEnumerable<FilteringMotorResult>> onFilteredServo, 
            Action<IEnumerable<FilteringMotorResult>> onFilteredInveter, 
            Action<IEnumerable<FilteringMotorResult>> onFilteredSensorless
            ) : base(selectionManager)
        {
            // The callbacks must be stored before FilteringMotorCollection runs below, since it
            // invokes them immediately.
            this.OnFilteredServoMotor = onFilteredServo;
            this.OnFilteredInveterMotor = onFilteredInveter;
            this.OnFilteredSensorlessServoMotor = onFilteredSensorless;

            // Predicates are registered before the first filtering pass so the condition list they
            // act on is in place when the motor filters read it.
            this.FilteringConditions();
            this.FilteringMotorCollection();
        }

        #endregion Constructors and Destructor

        #region Properties

        /// <summary>Gets the drive selection.</summary>
        private MotorSelectionManager MotorSelectionManager
        {
            // The cast assumes the base class was constructed with the MotorSelectionManager
            // passed to this constructor, which is the only way this class sets it.
            get { return (MotorSelectionManager)this.SelectionManager; }
        }

        /// <summary>Gets the on filtered servo motor.</summary>
        private Action<IEnumerable<FilteringMotorResult>> OnFilteredServoMotor { get; }

        /// <summary>Gets the on filtered rotary inveter motor.</summary>
        private Action<IEnumerable<FilteringMotorResult>> OnFilteredInveterMotor { get; }

        /// <summary>Gets the on filtered sensorless servo motor.</summary>
        private Action<IEnumerable<FilteringMotorResult>> OnFilteredSensorlessServoMotor { get; }

        /// <summary>Gets the brake filtering.</summary>
        public IEnumerable<bool> BrakeFiltering
        {
            // Returns a lazy sequence, so bool.Parse runs only when the caller enumerates it and
            // throws then on a spec name that is not "True" or "False" (case-insensitive).
            get
            {
                if (this.SelectionManager.AxisSetting.IsLinearServo)
                {
                    // Linear axes get both values, so brake presence places no restriction on the
                    // result.
                    return new[] { true, false };
                }

                var brake = ConditionGroupListHelper.GetValidSpecName(this.SelectionManager.ConditionList, "BrakeOption");
                if (!brake.Any())
                {
                    // When no BrakeOption spec is valid, every BrakeOption spec is used rather
                    // than returning an empty set that would exclude all motors.
                    brake = ConditionGroupListHelper.GetSpecName(this.SelectionManager.ConditionList, "BrakeOption");
                }
                return brake.Select(x => bool.Parse(x));
            }
        }

        /// <summary>Gets the mounting filtering.</summary>
        public IEnumerable<string> MountingFiltering
        {
            // Same valid-then-all fallback as BrakeFiltering, but the spec names are returned as
            // strings without parsing.
            get
            {
                if (this.SelectionManager.AxisSetting.IsLinearServo)
                {
                    // リニアモータはマウンティングなし
                    return Enumerable.Empty<string>();
                }

                var mounting = ConditionGroupListHelper.GetValidSpecName(this.SelectionManager.ConditionList, "Mounting");
                if (!mounting.Any())
                {
                    mounting = ConditionGroupListHelper.GetSpecName(this.SelectionManager.ConditionList, "Mounting");
                }
                // For rotary axes this is empty only if the Mounting group has no spec names at
                // all.
                return mounting;
            }
        }

        /// <summary>Gets the capacity unit.</summary>
        public string CapacityUnit
        {
            // Picks the enabled capacity group, such as CapacitykW or CapacityNm, and falls back
            // to a per-axis default when none is enabled.
            get
            {
                // SingleOrDefault throws InvalidOperationException if two groups whose category
                // starts with "Capacity" are enabled at once.
                var condition =
                    this.SelectionManager.ConditionList.Where(cg => cg.Category.StartsWith("Capacity")).SingleOrDefault(cg => cg.IsEnabled);

                if (this.SelectionManager.AxisSetting.IsLinearServo)
                {
                    // Linear axes default to the thrust-based "CapacityN" category, which is the
                    // only capacity predicate registered for them.
                    return (condition != null) ? condition.Category : "CapacityN";
                }
                else
                {
                    return (condition != null) ? condition.Category : "CapacitykW";
                }
            }
        }

        /// <summary>Gets the temperature filtering.</summary>
        public int? TemperatureFiltering
        {
            // Only the first valid spec is parsed, because Select is lazy and FirstOrDefault stops
            // after one item. The cast to int? makes an empty result null rather than 0.
            get { return ConditionGroupListHelper.GetValidSpecName(this.SelectionManager.ConditionList, "AmbientTemperature").Select(i => int.Parse(i)).Cast<int?>().FirstOrDefault(); }
        }

        /// <summary>Gets the altitude filtering.</summary>
        public int? AltitudeFiltering
        {
            // Same shape as TemperatureFiltering: null when no Altitude spec is valid, otherwise
            // the first valid one as an int.
            get { return ConditionGroupListHelper.GetValidSpecName(this.SelectionManager.ConditionList, "Altitude").Select(i => int.Parse(i)).Cast<int?>().FirstOrDefault(); }
        }

        /// <summary>Gets the oil seal filtering.</summary>
        public IEnumerable<bool> OilSealFiltering
        {
            get
            {
                // As with brakes, linear axes accept both oil seal values.
                if (this.SelectionManager.AxisSetting.IsLinearServo)
                {
                    return new[] { true, false };
                }

                var seal = ConditionGroupListHelper.GetValidSpecName(this.SelectionManager.ConditionList, "OilSeal");
                if (!seal.Any())
                {
                    // Falls back to all OilSeal specs so an empty valid set does not filter
                    // everything out; parsing is deferred as in BrakeFiltering.
                    seal = ConditionGroupListHelper.GetSpecName(this.SelectionManager.ConditionList, "OilSeal");
                }
                return seal.Select(x => bool.Parse(x));
            }
        }

        #endregion Properties

        #region Public Methods and Operators

        /// <summary>Perform motor filtering, </summary>
        /// <param name="caller">The caller name.</param>
        public override void Execute(string caller)
        {
            // 抽出条件を変更し、フィルタリング
            base.Execute(caller);
            // Refiltering follows base.Execute so the callbacks receive lists built from the
            // conditions as they stand after it returns.
            this.FilteringMotorCollection();

            // ここ以降の計算
            this.MotorSelectionManager.CalculationStart(caller);

            return;
        }

        /// <summary>Execute process when filtering start.</summary>
        /// <param name="caller">The caller name.</param>
        protected override void FilteringStart(string caller)
        {
            // Unlike Execute, base.Execute is not called here; only the motor lists are rebuilt
            // before the calculation starts.
            this.FilteringMotorCollection();

            this.MotorSelectionManager.CalculationStart(caller);
        }

        /// <summary>Flash the select motor by arguments.</summary>
        protected override void FilteringConditions()
        {
            // Each SetConditionsFilter call passes a category name and three predicates, for
            // servo, inverter and sensorless servo motors, each taking one spec value.
            if (this.SelectionManager.AxisSetting.IsLinearServo)
            {
                // Linear axes register only thrust capacity here. Inverter and sensorless
                // predicates always return false because those motor kinds are never used on a
                // linear axis.
                this.SetConditionsFilter(
                   "CapacityN",
                    spec =>
                    this.MotorSelectionManager.ServoMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(
                            ms => ((MotorSeriesAbs)ms).MotorInfos.Cast<LinearMotorInfo>().Any(motor => motor.RatedThrust == spec.ParseToInvariantDecimal()))),
                    spec => false,
                    spec => false);
            }
            else
            {
                // Spec strings are converted with ParseToInvariantDecimal and compared as
                // decimals, so "1.5" matches an Output of 1.50 because decimal equality ignores
                // trailing zeros.
                this.SetConditionsFilter(
                    "CapacitykW",
                    spec =>
                    this.MotorSelectionManager.ServoMotorSelectors.Any(
                        p => p.Product.SeriesList.Any(ms => ((MotorSeriesAbs)ms).MotorInfos.Any(motor => motor.Output == spec.ParseToInvariantDecimal()))),
                    spec =>
                    this.MotorSelectionManager.InverterMotorSelectors.Any(
                        p => p.Product.SeriesList.Any(ms => ((InvMotorSeries)ms).InvMotorInfos.Any(motor => motor.Output == spec.ParseToInvariantDecimal()))),
                    spec =>
                    this.MotorSelectionManager.SensorlessServoMotorSelectors.Any(
                        p => p.Product.SeriesList.Any(ms => ((InvMotorSeries)ms).InvMotorInfos.Any(motor => motor.Output == spec.ParseToInvariantDecimal()))));

                // Servo motors are matched on RatedTorque, while inverter and sensorless motors
                // are matched on RatedDispTorque.
                this.SetConditionsFilter(
                    "CapacityNm",
                    spec =>
                    this.MotorSelectionManager.ServoMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(ms => ((MotorSeriesAbs)ms).MotorInfos.Any(motor => motor.RatedTorque == spec.ParseToInvariantDecimal()))),
                    spec =>
                    this.MotorSelectionManager.InverterMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(
                            ms => ((InvMotorSeries)ms).InvMotorInfos.Any(motor => motor.RatedDispTorque == spec.ParseToInvariantDecimal()))),
                    spec =>
                    this.MotorSelectionManager.SensorlessServoMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(
                            ms => ((InvMotorSeries)ms).InvMotorInfos.Any(motor => motor.RatedDispTorque == spec.ParseToInvariantDecimal()))));

                // Rated current is compared across all three motor kinds in the same way as
                // output.
                this.SetConditionsFilter(
                    "CapacityA",
                    spec =>
                    this.MotorSelectionManager.ServoMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(ms => ((MotorSeriesAbs)ms).MotorInfos.Any(motor => motor.RatedCurrent == spec.ParseToInvariantDecimal()))),
                    spec =>
                    this.MotorSelectionManager.InverterMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(ms => ((InvMotorSeries)ms).InvMotorInfos.Any(motor => motor.RatedCurrent == spec.ParseToInvariantDecimal()))),
                    spec =>
                    this.MotorSelectionManager.SensorlessServoMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(ms => ((InvMotorSeries)ms).InvMotorInfos.Any(motor => motor.RatedCurrent == spec.ParseToInvariantDecimal()))));

                // Servo gear ratios come from each motor's reducer series. Inverter ratios are
                // looked up by motor Name and sensorless ratios by SeriesName in
                // ApplicationInfo.MotorMassGearInfo, and all are compared to the spec as is.
                this.SetConditionsFilter(
                    "GearRatio",
                    spec =>
                    this.MotorSelectionManager.ServoMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(
                            ms =>
                            ((MotorSeriesAbs)ms).MotorInfos.Cast<RotateMotorInfo>().Any(
                                motor => motor.ReducerSerieses.Any(gs => gs.Reducers.Any(g => g.NominalGearRatio == spec))))),
                    spec =>
                    this.MotorSelectionManager.InverterMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(
                            ms =>
                            ((InvMotorSeries)ms).InvMotorInfos.SelectMany(inv => ApplicationInfo.MotorMassGearInfo.GetGearRatioList(inv.Name)).Any(ratio => ratio == spec))),
                    spec =>
                    this.MotorSelectionManager.SensorlessServoMotorSelectors.Any(
                        p =>
                        p.Product.SeriesList.Any(
                            ms =>
                            ((InvMotorSeries)ms).InvMotorInfos.SelectMany(ssv => ApplicationInfo.MotorMassGearInfo.GetGearRatioList(ssv.SeriesName))
                              .Any(ratio => ratio == spec))));
            }

            // Registered for linear and rotary axes alike. A motor matches when the spec lies
            // within its temperature range, inclusive at both ends; for example, a range of 0 to
            // 40 accepts "40" and rejects "41". The inverter and sensorless predicates skip motors
            // with no Temperature.
            this.SetConditionsFilter(
                "AmbientTemperature",
                spec =>
                this.MotorSelectionManager.ServoMotorSelectors.Any(
                    p =>
                    p.Product.SeriesList.Any(
                        ms =>
                        ((MotorSeriesAbs)ms).MotorInfos.Any(
                            motor => motor.Temperature.LowerValue <= int.Parse(spec) && !(motor.Temperature.UpperValue < int.Parse(spec))))),
                spec =>
                this.MotorSelectionManager.InverterMotorSelectors.Any(
                    p =>
                    p.Product.SeriesList.Any(
                        ms =>
                        ms.MotorList.Cast<InvMotorInfo>().Any(
                            motor =>
                            motor.Temperature != null && motor.Temperature.LowerValue <= int.Parse(spec) && !(motor.Temperature.UpperValue < int.Parse(spec))))),
                spec =>
                this.MotorSelectionManager.SensorlessServoMotorSelectors.Any(
                    p =>
                    p.Product.SeriesList.Any(
                        ms =>
                        ms.MotorList.Cast<InvMotorInfo>().Any(
                            motor =>
                            motor.Temperature != null && motor.Temperature.LowerValue <= int.Parse(spec) && !(motor.Temperature.UpperValue < int.Parse(spec))))));
            // Servo altitude is checked per motor and inverter/sensorless altitude per series. A
            // series with an empty Altitude never matches; a series rated 1000 accepts a spec of
            // "1000".
            this.SetConditionsFilter(
                "Altitude",
                spec =>
                this.MotorSelectionManager.ServoMotorSelectors.Any(
                    p => p.Product.SeriesList.Any(ms => ((MotorSeriesAbs)ms).MotorInfos.Any(motor => motor.Altitude >= int.Parse(spec)))),
                spec =>
                this.MotorSelectionManager.InverterMotorSelectors.Any(
                    p =>
                    p.Product.SeriesList.Cast<InvMotorSeries>()
                     .Any(ms => !string.IsNullOrEmpty(ms.Altitude) && !(int.Parse(ms.Altitude) < int.Parse(spec)))),
                spec =>
                this.MotorSelectionManager.SensorlessServoMotorSelectors.Any(
                    p =>
                    p.Product.SeriesList.Cast<InvMotorSeries>()
                     .Any(ms => !string.IsNullOrEmpty(ms.Altitude) && !(int.Parse(ms.Altitude) < int.Parse(spec)))));
        }

        /// <summary>Update the is capacity manual settings.</summary>
        protected override void UpdateIsCapManualSetting()
        {
            // Mirrors the manager's manual-capacity flag onto the axis setting.
            this.SelectionManager.AxisSetting.IsSpecifiedMotorCapacity = this.SelectionManager.IsCapManualSetting;
        }

        #endregion Methods
        
        /// <summary>Filterings the motor collection.</summary>
        private void FilteringMotorCollection()
        {
            // For linear axes only the servo callback is invoked; the inverter and sensorless
            // callbacks keep whatever they last received.
            if (this.SelectionManager.AxisSetting.IsLinearServo)
            {
                // The filter is rebuilt on every call so it reflects the current condition list
                // and axis group category.
                var linearMotorFilter = new LinearMotorFilter(this.MotorSelectionManager.ConditionList, this.SelectionManager.AxisSetting.GroupCategory);
                this.OnFilteredServoMotor(MotorFilteringManagerHelper.FilterLinerServoMotor(this.MotorSelectionManager, linearMotorFilter));
            }
            else
            {
                // One RotaryMotorFilter instance is shared by the three rotary filtering calls
                // below, so all three motor kinds are filtered against the same snapshot of
                // conditions.
                var selector = new RotaryMotorFilter(
                    this.MotorSelectionManager.ConditionList,
                    this.SelectionManager.AxisSetting.GroupCategory);
                this.OnFilteredServoMotor(MotorFilteringManagerHelper.FilterRotaryServoMotor(
                    this.MotorSelectionManager,
                    selector));
                // Each callback runs right after its own filtering call, in the order servo,
                // inverter, then sensorless.
                this.OnFilteredInveterMotor(MotorFilteringManagerHelper.FilterInveterMotor(
                    this.MotorSelectionManager,
                    selector));
                this.OnFilteredSensorlessServoMotor(
                    MotorFilteringManagerHelper.FilterSensorlessServoMotor(
                        this.MotorSelectionManager,
                        selector));
            }
        }
    }
}
