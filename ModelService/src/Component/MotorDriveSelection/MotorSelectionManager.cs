/*
 * Keeps the motor candidates for one axis in three groups (servo, inverter, sensorless servo) and
 * narrows them from a condition list. Initialize and Execute both run the same path: condition
 * values are pruned to those that some loaded product can satisfy, then each selector's state is
 * updated through RotaryMotorFilter or LinearMotorFilter. Linear servo axes use only the servo
 * group and a smaller set of conditions, and skip the gear, brake and mounting logic.
 * CreateSelectionManager builds a fresh manager for changed axis settings and carries over the
 * current condition values and selector state. A static table maps access codes to extra model
 * names that may be loaded.
 */
using SyneRia.Extensions;
using ModelService.Component.MModel;
using ModelService.Component.Project;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Data;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// Only the settings defined by the base class and this one are serialized; the three selector
    /// views below are recomputed from the base collections on every read.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorSelectionManager : SelectionManagerAbs
    {
        /// <summary>
        /// Builds a manager from a condition list alone; it does no filtering until Initialize is
        /// called.
        /// </summary>
        public MotorSelectionManager(ConditionGroupList conditionList) : base(conditionList) { }
        /// <summary>
        /// The previous manager is handed to the base so that state can be taken over when a
        /// manager is rebuilt; note that the base receives the arguments in a different order than
        /// this constructor takes them.
        /// </summary>
        public MotorSelectionManager(MAxisSetting axis, IEnumerable<MotorSelector> servo, IEnumerable<MotorSelector> inverter, IEnumerable<MotorSelector> sensorless, Action<string> calculationStart, MotorSelectionManager selectionManager) : base(axis, calculationStart, servo, inverter, sensorless, selectionManager) { }

        public IEnumerable<MotorSelector> ServoMotorSelectors
        {
            get
            {
                // Cast throws only when an element is enumerated, so the base collections must
                // hold only MotorSelector instances.
                return ServoSelectors.Cast<MotorSelector>();
            }
        }
        public IEnumerable<MotorSelector> InverterMotorSelectors
        {
            get
            {
                return InverterSelectors.Cast<MotorSelector>();
            }
        }
        public IEnumerable<MotorSelector> SensorlessServoMotorSelectors
        {
            get
            {
                return SensorlessServoSelectors.Cast<MotorSelector>();
            }
        }

        public SelectedMotors SelectedResult
        {
            get
            {
                // Builds a new snapshot on every read, so callers that compare results get a
                // different instance each time.
                return new SelectedMotors(ValidMotorSeries, this);
            }
        }

        public IEnumerable<bool> BrakeFiltering
        {
            get
            {
                // A linear servo has no brake condition, so both values are offered, which puts no
                // limit on brake selection.
                if (AxisSetting.IsLinearServo) return new[] { true, false };

                var spec = ConditionGroupHelper.GetValidSpecName(ConditionList, ConditionGroup.BrakeOption);
                // When no spec value passes the current filter, every spec name is used, so the
                // result is never narrowed to nothing by the filter alone.
                if (!spec.Any()) spec = ConditionList.GetSpecName(ConditionGroup.BrakeOption);
                // Spec names must be boolean text such as "True" or "False"; anything else makes
                // bool.Parse throw when the result is enumerated.
                return spec.Select(x => bool.Parse(x));
            }
        }
        public IEnumerable<string> MountingFiltering
        {
            get
            {
                // An empty sequence tells callers that mounting is not a criterion for linear
                // motors.
                if (AxisSetting.IsLinearServo) return Enumerable.Empty<string>();

                var spec = ConditionGroupHelper.GetValidSpecName(ConditionList, ConditionGroup.Mounting);
                if (!spec.Any()) spec = ConditionList.GetSpecName(ConditionGroup.Mounting);
                return spec;
            }
        }
        public string CapacityUnit
        {
            get
            {
                // SingleOrDefault requires that at most one capacity group is enabled; two enabled
                // groups throw InvalidOperationException.
                var cc = ConditionList.CapacityCondition.SingleOrDefault(cg => cg.IsEnabled);
                if (AxisSetting.IsLinearServo)
                {
                    // With no enabled group, linear axes fall back to force (N) and rotary axes to
                    // kW.
                    return cc != null ? cc.Category : ConditionGroup.CapacityN;
                }
                else
                {
                    return cc != null ? cc.Category : ConditionGroup.CapacitykW;
                }
            }
        }

        public IEnumerable<bool> OilSealFiltering
        {
            get
            {
                // Same rule as BrakeFiltering: linear axes offer both values, otherwise the valid
                // spec names are used, and all spec names when none pass the filter.
                if (AxisSetting.IsLinearServo) return new[] { true, false };

                var spec = ConditionGroupHelper.GetValidSpecName(ConditionList, ConditionGroup.OilSeal);
                if (!spec.Any()) spec = ConditionList.GetSpecName(ConditionGroup.OilSeal);
                return spec.Select(x => bool.Parse(x));
            }
        }
        public IEnumerable<PartnerGearBox> PartnerGearBoxes
        {
            get
            {
                // Partner reducers are only offered for rotary axes when partner series exist and
                // the partner gearbox option is chosen in the conditions.
                if (AxisSetting.IsLinearServo || !ApplicationInfo.HasPartnerGearBoxSeries || !ConditionList.IsSelectedPartnerGearBox)
                    return Enumerable.Empty<PartnerGearBox>();
                else
                    return ApplicationInfo.PartnerGearBoxSeries.Where(seris => seris.Value.PartnerProductInfo.Vendor.Name == ConditionList.SelectedVendor)
                                                               .SelectMany(seris => seris.Value.Reducers)
                                                               .Where(gear => gear.NominalGearRatio == ConditionList.SelectedGearRatioByPartnerVendor)
                                                               .Cast<PartnerGearBox>();
            }
        }
        /// <summary>
        /// Reports false for linear axes even if the condition list still holds a partner gearbox
        /// selection.
        /// </summary>
        public bool IsSelectedPartnerGearBox
        {
            get
            {
                if (AxisSetting.IsLinearServo)
                    return false;
                else
                    return ConditionList.IsSelectedPartnerGearBox;
            }
        }

        /// <summary>
        /// In manual selection the user's checks decide the result; otherwise every selector left
        /// enabled and visible by filtering counts.
        /// </summary>
        IEnumerable<MotorSelector> ValidMotorSeries
        {
            get
            {
                if (IsManualSelection) return ValidMotorSeriesInner(motor => motor.IsChecked);
                return ValidMotorSeriesInner(motor => motor.IsEnable && motor.IsVisible);
            }
        }
        IEnumerable<MotorSelector> ValidMotorSeriesInner(Func<MotorSelector, bool> predicate)
        {
            // The result lists servo first, then inverter, then sensorless, and it is lazily
            // evaluated, so it shows the selector state at the time it is enumerated.
            return ServoMotorSelectors.Where(motor => predicate(motor))
                                      .Concat(InverterMotorSelectors.Where(motor => predicate(motor)))
                                      .Concat(SensorlessServoMotorSelectors.Where(motor => predicate(motor)));
        }

        public override void Initialize(ConditionGroupList newCondition)
        {
            // The base initialization runs before the axis values are written into newCondition.
            base.Initialize(newCondition);

            // Voltage and torque-up values from the axis replace the matching entries in the new
            // condition list before it is used.
            newCondition.Replace(AxisSetting.PowerSupply.Voltage);
            newCondition.Replace(AxisSetting.ToruqeUp);
            if (!AxisSetting.IsLinearServo)
            {
                foreach (var gear in AxisSetting.GearOption)
                {
                    // UnitConditionの値の条件値の更新
                    newCondition.Replace(gear);
                }
                // Partner gear conditions are shown or hidden here from the current partner
                // gearbox choice, so the visibility matches the loaded value before any filtering.
                if (ApplicationInfo.HasPartnerGearBoxSeries)
                    // PartnerGearBoxの条件の表示非表示の更新
                    newCondition.UpdateVisibilityGearCondition(newCondition.GearCondition.GetCondition(Condition.GearBoxByPartnerVendor).Value);
            }
            // ConditionList has to be assigned before the two filtering calls, because they read
            // it, for example the selected vendor and the filter objects built from it.
            ConditionList = newCondition;
            // フィルタ用の条件値を設定
            FilteringConditions();

            // Applies the prepared conditions to the selectors, so a new manager starts with its
            // candidates already filtered.
            FilteringMotorCollection();
        }

        public IEnumerable<FilteringMotorResult> FilterRotaryServoMotor(RotaryMotorFilter filter)
        {
            // When the drive type excludes servo, an empty result is still built over the servo
            // selectors so they can be updated to match.
            if (AxisSetting.TargetDriveType.EnableServo)
            {
                // When the filter asks for a partner gearbox, the servo motors are matched against
                // PartnerGearBoxes, meaning the chosen vendor's reducers with the chosen ratio,
                // not against the motors' own gear options.
                if (filter.IsSelectedPartnerGearBox)
                    return FilteringMotorResult.FilterPartnerVendorGearBox(ServoMotorSelectors, filter, PartnerGearBoxes);
                else
                    return FilteringMotorResult.FilterRotaryServoMotor(ServoMotorSelectors, filter);
            }
            else
                return FilteringMotorResult.CreateEmptyResult(ServoMotorSelectors);
        }

        public IEnumerable<FilteringMotorResult> FilterInverterMotor(RotaryMotorFilter filter)
        {
            // Same pattern as the servo case: a disabled inverter drive type yields an empty
            // result over the existing inverter selectors.
            if (AxisSetting.TargetDriveType.EnableInverter)
                return FilteringMotorResult.FilterInverterMotor(InverterMotorSelectors, filter);
            else
                return FilteringMotorResult.CreateEmptyResult(InverterMotorSelectors);
        }

        public IEnumerable<FilteringMotorResult> FilterSensorlessServoMotor(RotaryMotorFilter filter)
        {
            // A disabled sensorless drive type yields an empty result over the sensorless
            // selectors.
            if (AxisSetting.TargetDriveType.EnableSensorless)
                return FilteringMotorResult.FilterSensorlessServoMotor(SensorlessServoMotorSelectors, filter);
            else
                return FilteringMotorResult.CreateEmptyResult(SensorlessServoMotorSelectors);
        }

        public IEnumerable<FilteringMotorResult> FilterLinerServoMotor(LinearMotorFilter filter)
        {
            // Linear motors come only from the servo group, and this path does not check the drive
            // type.
            return FilteringMotorResult.FilterLinearMotor(ServoMotorSelectors, filter);
        }

        public override void UpdateServoSelectors(IEnumerable<ModelSelectorAbs> selectors)
        {
            // Collection変更による処理
            UnregisterServoSelectors();
            // The old collection is unregistered before it is replaced and the new one is
            // registered after, so handlers are never left attached to selectors that are no
            // longer held.
            ServoSelectors = selectors;
            RegisterServoSelectors();

            // CollectionPropertyの変更通知
            // *_CheckedChangedよりもこちらを先に発行した方が再計算Indicatorの表示がスムーズ
            RaisePropertyChanged("ServoMotorSelectors");
        }

        public override void UpdateInverterSelectors(IEnumerable<ModelSelectorAbs> selectors)
        {
            // Collection変更による処理
            UnregisterInverterSelectors();
            // Same unregister, assign and register order as for the servo selectors.
            InverterSelectors = selectors;
            RegisterInverterSelectors();

            // CollectionPropertyの変更通知
            // *_CheckedChangedよりもこちらを先に発行した方が再計算Indicatorの表示がスムーズ
            RaisePropertyChanged("InverterMotorSelectors");
        }

        public override void UpdateSensorlessServoSelectors(IEnumerable<ModelSelectorAbs> selectors)
        {
            // Collection変更による処理
            UnregisterSensorlessServoSelectors();
            // Same unregister, assign and register order as for the servo selectors.
            SensorlessServoSelectors = selectors;
            RegisterSensorlessServoSelectors();

            // CollectionPropertyの変更通知
            // *_CheckedChangedよりもこちらを先に発行した方が再計算Indicatorの表示がスムーズ
            RaisePropertyChanged("SensorlessServoMotorSelectors");
        }

        // 再構築は上層(ModelServiceから以下のメソッドとSingleSerectionManager生成)に任せた方がいろいろと幸せ
        public MotorSelectionManager CreateSelectionManager(MAxisSetting axisSetting, Component.SecretFunction.Code[] secretKeys, Action<string> calculationStart)
        {
            // Codes with no entry in the table are ignored, so unknown keys only add no model
            // names.
            var secrets = GetSecretModelNames(secretKeys);
            // The new condition list starts from the defaults for the selected mechanism, and
            // UpdateValue then copies in the values from the current list.
            ConditionGroupList cndList = ApplicationInfo.GetInitialMotorConditionGroupList(axisSetting.SelectedMechanismName);
            cndList.UpdateValue(ConditionList);

            // Each group is built only if the new axis allows that drive type; the lambdas delay
            // loading products until that is known.
            var servo = CreateMotorSelector(axisSetting.TargetDriveType.EnableServo, 
                                            () => ApplicationInfo.GetServoMotorCollection(axisSetting.SelectedMechanismName, axisSetting.GroupCategory, secrets), 
                                            () => ServoMotorSelectors);
            var inverter = CreateMotorSelector(axisSetting.TargetDriveType.EnableInverter,
                                               () => ApplicationInfo.GetInverterMotorCollection(axisSetting.SelectedMechanismName, axisSetting.GroupCategory, secrets), 
                                               () => InverterMotorSelectors);
            var sensorless = CreateMotorSelector(axisSetting.TargetDriveType.EnableSensorless,
                                                 () => ApplicationInfo.GetSensorlessServoMotorCollection(axisSetting.SelectedMechanismName, axisSetting.GroupCategory, secrets), 
                                                 () => SensorlessServoMotorSelectors);

            // The new manager gets this instance as its predecessor, and Initialize runs on it
            // before it is returned, so the caller receives an already filtered manager.
            MotorSelectionManager result = new MotorSelectionManager(axisSetting, servo, inverter, sensorless, calculationStart, this);
            result.Initialize(cndList);
            return result;
        }

        static IEnumerable<MotorSelector> CreateMotorSelector(bool isEnabled, Func<IEnumerable<IMotorProductInfo>> products, Func<IEnumerable<MotorSelector>> selector)
        {
            // Each product is wrapped in a new selector, merged with the current selectors through
            // UpdateValue, and then copied to an array so that later enumeration returns the same
            // instances.
            if (isEnabled)
                return products()
                        .Select(dc => new MotorSelector(dc))
                        .UpdateValue(selector()).ToArray();
            else
                return Enumerable.Empty<MotorSelector>();
        }

        public IEnumerable<MotorSelector> GetServoSelector(IEnumerable<MotorSelector> servoCache, IEnumerable<string> secrets)
        {
            if (AxisSetting.TargetDriveType.EnableServo)
            {
                // An empty cache means the products are loaded again for the current mechanism and
                // group; a non-empty cache is returned as is, whatever mechanism it was built for.
                if (!servoCache.Any())
                    return ApplicationInfo.GetServoMotorCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets).Select(mc => new MotorSelector(mc)).ToArray();
                else
                    return servoCache;
            }
            else
                return Enumerable.Empty<MotorSelector>();
        }

        public IEnumerable<MotorSelector> GetInverterSelector(IEnumerable<MotorSelector> invCache, IEnumerable<string> secrets)
        {
            if (AxisSetting.TargetDriveType.EnableInverter)
            {
                // Same rule as GetServoSelector: the cache is reused when it has any element,
                // otherwise inverter products are loaded.
                if (!invCache.Any())
                    return ApplicationInfo.GetInverterMotorCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets).Select(mc => new MotorSelector(mc)).ToArray();
                else
                    return invCache;
            }
            else
                return Enumerable.Empty<MotorSelector>();
        }

        public IEnumerable<MotorSelector> GetSensorlessSelector(IEnumerable<MotorSelector> ssvCache, IEnumerable<string> secrets)
        {
            if (AxisSetting.TargetDriveType.EnableSensorless)
            {
                // Same rule as GetServoSelector: the cache is reused when it has any element,
                // otherwise sensorless products are loaded.
                if (!ssvCache.Any())
                    return ApplicationInfo.GetSensorlessServoMotorCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets).Select(mc => new MotorSelector(mc)).ToArray();
                else
                    return ssvCache;
            }
            else
                return Enumerable.Empty<MotorSelector>();
        }

        // 条件を元にフィルタリングしてselectorを表示状態を切り替える
        public override void Execute(string caller)
        {
            // The base call runs first; then the selectors are filtered again, because the
            // conditions may now also carry range limits such as capacity.
            base.Execute(caller);

            // キャパ等の範囲制限も加わっている場合があるので
            FilteringMotorCollection();

            // Calculation starts only after filtering, so it works on the updated selector state.
            CalculationStart(caller);
        }

        protected override void FilteringStart(string caller)
        {
            // Same steps as Execute without the base call; OnConditionValueChanged reaches it with
            // the changed category as the caller.
            FilteringMotorCollection();
            CalculationStart(caller);
        }

        protected override void FilteringConditions()
        {
            // Linear axes filter only capacity in N; the gear and other rotary capacity units do
            // not apply to them.
            if (AxisSetting.IsLinearServo)
            {
                SetConditionsFilter(ConditionGroup.CapacityN, ContainsCpacityN);
            }
            else
            {
                // 各条件値に対してフィルタリングを行う
                SetConditionsFilter(ConditionGroup.CapacitykW, ContainsCpacitykW);
                SetConditionsFilter(ConditionGroup.CapacityNm, ContainsCpacityNm);
                SetConditionsFilter(ConditionGroup.CapacityA, ContainsCpacityA);
                SetConditionsFilter(ConditionGroup.GearRatio, ContainsNominalGearRatio);
                if (ApplicationInfo.HasPartnerGearBoxSeries)
                {
                    // The partner ratio filter is set only when partner series exist, because
                    // ContainsNominalGearRatioByPartner reads PartnerGearBoxSeries.
                    SetConditionsFilter(ConditionGroup.GearRatioByPartnerVendor, ContainsNominalGearRatioByPartner);
                }
                    
            }

            // Ambient temperature and altitude are filtered for both axis kinds.
            SetConditionsFilter(ConditionGroup.AmbientTemperature, CanAcceptAmbientTemperature);
            SetConditionsFilter(ConditionGroup.Altitude, CanAcceptAltitude);
        }

        // 容量(kW)
        bool ContainsCpacitykW(string spec)
        {
            // A capacity value stays offered if at least one motor in any of the three groups
            // covers it; for example a "0.75" spec is kept when a single inverter motor accepts
            // 0.75, even if no servo motor does.
            decimal capacity = spec.ParseToInvariantDecimal(NumberStyles.Number);
            return ServoMotorSelectors.Any(p => p.Product.ContainsCpacitykW(capacity))
                || InverterMotorSelectors.Any(p => p.Product.ContainsCpacitykW(capacity))
                || SensorlessServoMotorSelectors.Any(p => p.Product.ContainsCpacitykW(capacity));
        }

        // 容量(A)
        bool ContainsCpacityA(string spec)
        {
            // Same rule as for kW: the spec is parsed with NumberStyles.Number and kept if any
            // selector in any group accepts it.
            decimal capacity = spec.ParseToInvariantDecimal(NumberStyles.Number);
            return ServoMotorSelectors.Any(p => p.Product.ContainsCpacityA(capacity))
                || InverterMotorSelectors.Any(p => p.Product.ContainsCpacityA(capacity))
                || SensorlessServoMotorSelectors.Any(p => p.Product.ContainsCpacityA(capacity));
        }

        // 容量(Nm)
        bool ContainsCpacityNm(string spec)
        {
            // Same rule as for kW, applied to torque capacity.
            decimal capacity = spec.ParseToInvariantDecimal(NumberStyles.Number);
            return ServoMotorSelectors.Any(p => p.Product.ContainsCpacityNm(capacity))
                || InverterMotorSelectors.Any(p => p.Product.ContainsCpacityNm(capacity))
                || SensorlessServoMotorSelectors.Any(p => p.Product.ContainsCpacityNm(capacity));
        }

        // 容量(N)
        bool ContainsCpacityN(string spec)
        {
            // Only the servo group is checked because linear motors are held only there.
            decimal capacity = spec.ParseToInvariantDecimal(NumberStyles.Number);
            return ServoMotorSelectors.Any(p => p.Product.ContainsCpacityN(capacity));
        }

        bool ContainsNominalGearRatio(string ratio)
        {
            // A ratio string is kept when any product in any group lists it; the comparison is
            // passed to the product as text, without numeric parsing.
            return ServoMotorSelectors.Any(p => p.Product.ContainsNominalGearRatio(ratio))
                || InverterMotorSelectors.Any(p => p.Product.ContainsNominalGearRatio(ratio))
                || SensorlessServoMotorSelectors.Any(p => p.Product.ContainsNominalGearRatio(ratio));
        }

        bool CanAcceptAmbientTemperature(string spec)
        {
            // The spec must be integer text; int.Parse throws otherwise. A temperature stays
            // offered when at least one motor in any group accepts it.
            int temperature = int.Parse(spec);
            return ServoMotorSelectors.Any(p => p.Product.CanAcceptAmbientTemperature(temperature))
                || InverterMotorSelectors.Any(p => p.Product.CanAcceptAmbientTemperature(temperature))
                || SensorlessServoMotorSelectors.Any(p => p.Product.CanAcceptAmbientTemperature(temperature));
        }

        bool CanAcceptAltitude(string spec)
        {
            // The spec must be integer text. Same any-group rule as for temperature.
            int altitude = int.Parse(spec);
            return ServoMotorSelectors.Any(p => p.Product.CanAcceptAltitude(altitude))
                || InverterMotorSelectors.Any(p => p.Product.CanAcceptAltitude(altitude))
                || SensorlessServoMotorSelectors.Any(p => p.Product.CanAcceptAltitude(altitude));
        }

        bool ContainsNominalGearRatioByPartner(string ratio)
        {
            // Only reducers of the currently selected vendor count, so changing the vendor changes
            // which ratios pass; the Vendor branch of OnConditionValueChanged re-runs this filter
            // for that reason.
            return ApplicationInfo.PartnerGearBoxSeries.Where(series => series.Value.PartnerProductInfo.Vendor.Name == ConditionList.SelectedVendor)
                                                       .Select(series => series.Value)
                                                       .Any(series => series.Reducers.Any(gear => gear.NominalGearRatio == ratio));
        }

        protected override void UpdateIsCapManualSetting()
        {
            // Copies the manual capacity flag onto the axis so the axis setting reflects it.
            AxisSetting.IsSpecifiedMotorCapacity = IsCapManualSetting;
        }

        protected override void OnConditionValueChanged(object sender, EventArgs e)
        {
            var cnd = sender as ConditionGroup;
            // category is what FilteringStart receives as the caller; it may be switched to Vendor
            // below.
            var category = cnd.Category;
            if (cnd.Category == ConditionGroup.Gear)
            {
                // EditMode stays true while the related gear conditions are changed, which stops
                // FilteringStart at the end of this handler from running until it is reset.
                EditMode = true;
                // The value of the "true" condition in the gear group decides whether the gear
                // conditions are enabled.
                var value = cnd.GetCondition("true");
                ConditionList.UpdateIsEnabledGearCondition(value.Value);
                if (cnd.Conditions.Any(c => c.Spec.SpecName == Condition.GearBoxByPartnerVendor))
                {
                    bool value1 = cnd.GetCondition(Condition.GearBoxByPartnerVendor).Value;
                    // The caller becomes Vendor only when the partner choice and the vendor
                    // condition's current visibility disagree, meaning the vendor condition is
                    // about to be shown or hidden.
                    if ((!value1 && ConditionList.VendorCondition.IsVisible) || (value1 && !ConditionList.VendorCondition.IsVisible))
                        category = ConditionGroup.Vendor;
                    ConditionList.UpdateVisibilityGearCondition(value1);

                    // The message key is set only while a partner gearbox is chosen and is cleared
                    // otherwise.
                    if (value1) cnd.AdditionalMessage = "FilterSettingForGearBoxByPartnerVendor";
                    else cnd.AdditionalMessage = string.Empty;
                }
                // EditMode is reset before the check below, so one filtering pass runs for the
                // whole gear change.
                EditMode = false;
            }
            else if (cnd.Category == ConditionGroup.Vendor)
            {
                // 条件値に対してフィルタリングを行う
                SetConditionsFilter(ConditionGroup.GearRatioByPartnerVendor, ContainsNominalGearRatioByPartner);
                // After the ratio filter changes, the ratio selection is reset to the first ratio
                // that still passes.
                InitializeSelectedValue(ConditionList.GearRatioByPartnerVendorCondition);
            }

            if (!EditMode)
                FilteringStart(category);
        }

        private void InitializeSelectedValue(SingleSelectionComboBoxGroup conditionGroup)
        {
            // The filter used is the one on the default collection view of the group's conditions,
            // the view that a bound list shows.
            var Conditions = CollectionViewSource.GetDefaultView(conditionGroup.Conditions);
            bool setValue = false;

            EditMode = true;
            // Among the conditions that pass, the first one is set true and every later one false;
            // conditions that fail keep their value. For example, if A fails and B and C pass, B
            // becomes true, C false and A is unchanged.
            foreach (Condition t in conditionGroup)
            {
                if (Conditions.Filter(t))
                {
                    if (!setValue)
                    {
                        t.Value = true;
                        setValue = true;
                    }
                    else
                    {
                        t.Value = false;
                    }
                }
            }
            // EditMode is still true while the selected value is updated, so
            // OnConditionValueChanged does not start filtering for these changes.
            conditionGroup.UpdateSelectedValue();
            EditMode = false;
        }

        private void FilteringMotorCollection()
        {
            if (!AxisSetting.IsLinearServo)
            {
                // One rotary filter is built from the current conditions and shared by all three
                // groups, so they are judged by the same values.
                var filter = new RotaryMotorFilter(ConditionList, AxisSetting.GroupCategory);
                MotorSelector.Update(ServoMotorSelectors, FilterRotaryServoMotor(filter));
                MotorSelector.Update(InverterMotorSelectors, FilterInverterMotor(filter));
                MotorSelector.Update(SensorlessServoMotorSelectors, FilterSensorlessServoMotor(filter));
            }
            else
            {
                // Linear filtering updates only the servo selectors, since the other groups are
                // not used for linear axes.
                var filter = new LinearMotorFilter(ConditionList, AxisSetting.GroupCategory);
                MotorSelector.Update(ServoMotorSelectors, FilterLinerServoMotor(filter));
            }
        }

        public static IEnumerable<string> GetSecretModelNames(params Component.SecretFunction.Code[] secretKeys)
        {
            // Keys that are not in the table are skipped, and names are joined in key order; if
            // two keys are passed, both name lists are returned one after the other.
            if (secretKeys.Any())
                return secretKeys.Where(key => ValidCodes.ContainsKey(key)).SelectMany(key => ValidCodes[key]);
            else return Enumerable.Empty<string>();
        }

        public static IEnumerable<Component.SecretFunction.Code> GetSecretModelKeys(IEnumerable<string> names)
        {
            // Reverse lookup: a code is returned when its list holds any of the given names, and
            // each code appears once.
            return ValidCodes.Where(vc => names.Any(n => vc.Value.Contains(n))).Select(a => a.Key).Distinct();
        }

        public static bool ExistsCode(Component.SecretFunction.Code code)
        {
            return ValidCodes.ContainsKey(code);
        }

        /// <summary>
        /// A new dictionary is built on every read, so any change a caller makes to the returned
        /// object does not affect later lookups.
        /// </summary>
        static IDictionary<ModelService.Component.SecretFunction.Code, IEnumerable<string>> ValidCodes
        {
            get
            {
                return new Dictionary<Component.SecretFunction.Code, IEnumerable<string>>()
                {
                    { Component.SecretFunction.Code.JETseries, new List<string>(){"HK-KN","HK-FN","HK-SN","HG-KNS","HG-SNS","LSM1-KG","LSM1-SG"} },
                    { Component.SecretFunction.Code.JEseries, new List<string>() { "HG-KN", "HG-SN", "HJ-KS", "HJ-FS"} },
                    { Component.SecretFunction.Code.LMAJ, new List<string>() { "LM-AJ", "LM-AU"} }
                };
            }
        }
    }
}
