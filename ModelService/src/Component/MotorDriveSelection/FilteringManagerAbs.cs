/*
 * Links a SelectionManagerAbs's condition groups, multi-axis group category and servo, inverter
 * and sensorless model selectors to filtering and recalculation. The constructor sets selector
 * visibility from the target drive type. RegisterEvent then attaches the handlers, and
 * UnregisterEvent detaches them. Handlers either re-filter through the subclass hooks
 * FilteringStart and FilteringConditions or call SelectionManager.CalculationStart. The shared
 * EditMode flag mutes these handlers while this class itself changes condition values or
 * checkboxes, so they do not trigger one another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using SyneRia.Extensions;
using ModelService.Component.Project;

namespace ModelService.Component.MotorDriveSelection
{
    public abstract class FilteringManagerAbs
    {
        #region Field

        #endregion

        #region Property

        /// <summary>
        /// Assigned once in the constructor; every list, setting and calculation call below is
        /// reached through it, so it must not be null when the constructor runs.
        /// </summary>
        protected SelectionManagerAbs SelectionManager { get; }

        #endregion

        protected abstract void FilteringStart(string caller);

        protected abstract void FilteringConditions();

        protected FilteringManagerAbs(SelectionManagerAbs selectionManager)
        {
            // Parameter
            SelectionManager = selectionManager;

            // Sets visibility before any handler is attached, so this first pass triggers no
            // filtering or calculation.
            ChangeVisibility(SelectionManager.ServoSelectors, SelectionManager.AxisSetting.TargetDriveType.EnableServo);
            ChangeVisibility(SelectionManager.InverterSelectors, SelectionManager.AxisSetting.TargetDriveType.EnableInverter);
            ChangeVisibility(SelectionManager.SensorlessServoSelectors, SelectionManager.AxisSetting.TargetDriveType.EnableSensorless);

            EditMode = false;
        }

        #region Event Mehtod

        /// <summary>
        /// Each call adds another subscription, and C# events keep duplicates, so calling this
        /// twice without UnregisterEvent makes every handler run twice per change.
        /// </summary>
        public void RegisterEvent()
        {
            foreach (var conditionGroup in SelectionManager.ConditionList)
            {
                conditionGroup.ConditionValueChanged += OnConditionValueChanged;
                conditionGroup.PropertyChanged += OnConditionGroupChanged;
                conditionGroup.RegisterEvent();

                if (conditionGroup.HasOptionSettings)
                {
                    foreach (var optionGroup in conditionGroup.OptionSettings)
                    {
                        optionGroup.ConditionValueChanged += OnConditionValueChanged;
                        optionGroup.PropertyChanged += OnConditionGroupChanged;
                        optionGroup.RegisterEvent();
                    }
                }
            }

            // The axis count is watched only for multi-axis types other than None and
            // NotCommonBus; UnregisterEvent applies the same test when detaching.
            if (SelectionManager.AxisSetting.GroupCategory.Type != MultiAxisType.None &&
                SelectionManager.AxisSetting.GroupCategory.Type != MultiAxisType.NotCommonBus)
            {
                SelectionManager.AxisSetting.GroupCategory.PropertyChanged += OnAxisCountChanged;
            }

            RegisterServoSelectors();
            RegisterInverterSelectors();
            RegisterSensorlessServoSelectors();

            SelectionManager.PropertyChanged += OnManualSelectionChanged;

            // Runs after all subscriptions so the subclass can set up the initial required-input
            // state from the current conditions.
            UpdateIsCapManualSetting();
        }

        public void RegisterServoSelectors()
        {
            foreach (var motor in SelectionManager.ServoSelectors)
            {
                motor.PropertyChanged += OnModelSelectorChanged;
            }
        }

        public void RegisterInverterSelectors()
        {
            foreach (var motor in SelectionManager.InverterSelectors)
            {
                motor.PropertyChanged += OnModelSelectorChanged;
            }
        }

        public void RegisterSensorlessServoSelectors()
        {
            foreach (var motor in SelectionManager.SensorlessServoSelectors)
            {
                motor.PropertyChanged += OnModelSelectorChanged;
            }
        }

        /// <summary>
        /// Detaches in roughly the reverse order of RegisterEvent, each condition group's own
        /// UnregisterEvent before its handlers are removed.
        /// </summary>
        public void UnregisterEvent()
        {
            SelectionManager.PropertyChanged -= OnManualSelectionChanged;

            UnregisterSensorlessServoSelectors();
            UnregisterInverterSelectors();
            UnregisterServoSelectors();

            if (SelectionManager.AxisSetting.GroupCategory.Type != MultiAxisType.None &&
                SelectionManager.AxisSetting.GroupCategory.Type != MultiAxisType.NotCommonBus)
            {
                SelectionManager.AxisSetting.GroupCategory.PropertyChanged -= OnAxisCountChanged;
            }

            foreach (var conditionGroup in SelectionManager.ConditionList)
            {
                conditionGroup.UnregisterEvent();
                conditionGroup.PropertyChanged -= OnConditionGroupChanged;
                conditionGroup.ConditionValueChanged -= OnConditionValueChanged;

                if (conditionGroup.HasOptionSettings)
                {
                    foreach (var optionGroup in conditionGroup.OptionSettings)
                    {
                        optionGroup.UnregisterEvent();
                        optionGroup.PropertyChanged -= OnConditionGroupChanged;
                        optionGroup.ConditionValueChanged -= OnConditionValueChanged;
                    }
                }
            }
        }


        public void UnregisterServoSelectors()
        {
            foreach (var motor in SelectionManager.ServoSelectors)
            {
                motor.PropertyChanged -= OnModelSelectorChanged;
            }
        }

        public void UnregisterInverterSelectors()
        {
            foreach (var motor in SelectionManager.InverterSelectors)
            {
                motor.PropertyChanged -= OnModelSelectorChanged;
            }
        }

        public void UnregisterSensorlessServoSelectors()
        {
            foreach (var motor in SelectionManager.SensorlessServoSelectors)
            {
                motor.PropertyChanged -= OnModelSelectorChanged;
            }
        }

        #endregion            

        #region Condition

        // 수동 선정 체크시 필수 입력 항목 여부 체크
        public bool IsCapManualSetting
        {
            get
            {
                // True when at least one capacity condition group is enabled, and false when there
                // are none.
                return ConditionGroupListHelper.GetCapacityCondition(SelectionManager.ConditionList).Any(cg => cg.IsEnabled);
            }
        }

        /// <summary>
        /// While true, OnConditionValueChanged skips FilteringStart, and OnConditionGroupChanged
        /// and OnModelSelectorChanged do nothing, which stops changes made by this class from
        /// starting new filtering passes.
        /// </summary>
        public bool EditMode { get; set; }

        /// <summary>
        /// Reapplies visibility from the current TargetDriveType, then runs the subclass's
        /// FilteringConditions; caller is not used here.
        /// </summary>
        public virtual void Execute(string caller)
        {
            ChangeVisibility(SelectionManager.ServoSelectors, SelectionManager.AxisSetting.TargetDriveType.EnableServo);
            ChangeVisibility(SelectionManager.InverterSelectors, SelectionManager.AxisSetting.TargetDriveType.EnableInverter);
            ChangeVisibility(SelectionManager.SensorlessServoSelectors, SelectionManager.AxisSetting.TargetDriveType.EnableSensorless);

            FilteringConditions();
        }

        protected abstract void UpdateIsCapManualSetting();

        /// <summary>
        /// Installs a filter on the group's Conditions view, clears values the filter hides, then
        /// for range or single combobox groups makes sure something is selected and copies it to
        /// the combobox options.
        /// </summary>
        protected void SetConditionsFilter(string category, Func<string, bool> servoPredicate, Func<string, bool> invPredicate, Func<string, bool> ssvPredicate)
        {
            var cg = ConditionGroupListHelper.GetConditionGroup(SelectionManager.ConditionList, category);

            // The filter goes on the default collection view, so every binding that uses the
            // default view of Conditions sees the same filtering.
            var view = CollectionViewSource.GetDefaultView(cg.Conditions);
            view.Filter = obj =>
            {
                var condition = (Condition)obj;

                if (condition is AutoSelectCondition)
                {
                    return true;
                }

                // An AutoSelectCondition always passes; any other condition passes when at least
                // one of the three predicates accepts its spec name.
                return servoPredicate(condition.Spec.SpecName) || invPredicate(condition.Spec.SpecName) || ssvPredicate(condition.Spec.SpecName);
            };

            // 컨디션 선택 해제
            EditMode = true;

            // EditMode is set first so these Value writes do not start FilteringStart from
            // OnConditionValueChanged.
            foreach (var item in cg)
            {
                if (!view.Filter(item))
                {
                    item.Value = false;
                }
            }

            // 조건 선택 설정
            var rangeGroup = cg as RangeSelectionComboBoxGroup;
            var singleGroup = cg as SingleSelectionComboBoxGroup;

            // Groups with no conditions, or that are neither range nor single selection, keep
            // their values as they are after the clearing step.
            if (cg.Any() && (rangeGroup != null || singleGroup != null))
            {
                // With conditions A, B and C where A is hidden and none selected, B becomes
                // selected. When the filter hides everything, the first condition is selected even
                // though it is hidden.
                if (!cg.Any(c => c.Value) && !view.IsEmpty)
                {
                    cg.First(c => view.Filter(c)).Value = true;
                }
                else if (view.IsEmpty)
                {
                    cg.First().Value = true;
                }

                // If the group is a RegenerativeOptionGroup whose first condition is selected,
                // every condition that passes the filter is selected as well.
                if ((cg as RegenerativeOptionGroup)?.FirstOrDefault()?.Value == true)
                {
                    cg.Where(c => view.Filter(c)).ForEach(c => c.Value = true);
                }

                if (rangeGroup != null)
                {
                    // Bounds come from the first and last selected conditions in list order: with
                    // A off, B on and C on, lower is B and upper is C.
                    rangeGroup.RangeSelectionOptions.LowerSelectedValue = cg.Conditions.First(c => c.Value).Spec.SpecName;
                    rangeGroup.RangeSelectionOptions.UpperSelectedValue = cg.Conditions.Last(c => c.Value).Spec.SpecName;
                }
                else if (singleGroup != null)
                {
                    singleGroup.SingleSelectionOptions.SelectedValue = cg.Conditions.First(c => c.Value).Spec.SpecName;
                }
            }
            else
            {
                // 조건이 하나도 매치되지 않은 경우
            }

            // Set to false whatever its value was before the call.
            EditMode = false;
        }

        #endregion

        #region Event

        /// <summary>
        /// Applies cross-group enable rules with EditMode raised, then runs filtering for the
        /// changed category unless EditMode is on.
        /// </summary>
        private void OnConditionValueChanged(object sender, EventArgs e)
        {
            var conditionGroup = sender as ConditionGroup;

            if (conditionGroup.Category == "Gear")
            {
                // The earlier EditMode value is saved and put back, so a change that arrives
                // during an outer edit stays muted.
                var wasEditMode = EditMode;
                EditMode = true;

                var condition = ConditionGroupHelper.GetCondition(conditionGroup, "true");

                // When the Gear group's "true" condition is selected, the other
                // TransmissionMotorCommonSettings groups are enabled and OilSeal is disabled; when
                // it is not selected, the reverse. Single throws if there is not exactly one
                // OilSeal group.
                SelectionManager.ConditionList.Where(cg => cg.GroupNameInfos.Name == "TransmissionMotorCommonSettings" && cg.Category != "Gear")
                                              .ForEach(cg => cg.IsEnabled = condition.Value);

                SelectionManager.ConditionList.Single(cg => cg.Category == "OilSeal").IsEnabled = !condition.Value;

                EditMode = wasEditMode;
            }

            if (conditionGroup.Category == "ControlMethod")
            {
                var wasEditMode = EditMode;
                EditMode = true;

                var condition = ConditionGroupHelper.GetCondition(conditionGroup, "PMSensorlessVectorControlSync");

                // With a control method selected, PMTrqBoost is enabled only when
                // PMSensorlessVectorControlSync is the one selected; with nothing selected it
                // stays enabled.
                if (conditionGroup.Any(c => c.Value) == true)
                {
                    ConditionGroupListHelper.GetConditionGroup(SelectionManager.ConditionList, "PMTrqBoost").IsEnabled = condition.Value;
                }
                else
                {
                    ConditionGroupListHelper.GetConditionGroup(SelectionManager.ConditionList, "PMTrqBoost").IsEnabled = true;
                }

                EditMode = wasEditMode;
            }

            if (conditionGroup.Category == ConditionGroupListHelper.ConnectionModeSelection)
            {
                // This refresh runs without raising EditMode, so any value changes it causes are
                // handled normally.
                ConditionGroupListHelper.GetMultifunctionConverterCondition(SelectionManager.ConditionList).UpdateOptionEnabled();
            }

            if (!EditMode)
            {
                // The changed group's category is passed as the caller, so the subclass can tell
                // which condition started the pass.
                FilteringStart(conditionGroup.Category);
            }
        }

        /// <summary>
        /// Only a change to Conditions outside EditMode re-runs FilteringConditions; other property
        /// changes are ignored.
        /// </summary>
        protected virtual void OnConditionGroupChanged(object sender, PropertyChangedEventArgs e)
        {
            var conditionGroup = sender as ConditionGroup;

            if (e.PropertyName == nameof(ConditionGroup.Conditions) && !EditMode)
            {
                FilteringConditions();
            }
        }

        private void ChangeVisibility(IEnumerable<ModelSelectorAbs> models, bool value)
        {
            // A linear servo axis shows every selector, whatever value is passed.
            if (SelectionManager.AxisSetting.IsLinearServo)
            {
                models.ForEach(motor => motor.IsVisible = true);
                return;
            }

            models.ForEach(motor => motor.IsVisible = value);
        }

        private void OnAxisCountChanged(object sender, PropertyChangedEventArgs e)
        {
            // Series/Capacity UI 표시 처리
            if (e.PropertyName == "AxisCount")
            {
                // Conditions are filtered again before FilteringStart, so model filtering for the
                // new axis count uses the updated condition lists.
                FilteringConditions();
                FilteringStart("AxisCount");
            }
        }

        private void OnManualSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectionManager.IsManualSelection))
            {
                // 수동 선정 미체크
                if (!((SelectionManagerAbs)sender).IsManualSelection)
                {
                    ToUnselected(SelectionManager.ServoSelectors);
                    ToUnselected(SelectionManager.InverterSelectors);
                    ToUnselected(SelectionManager.SensorlessServoSelectors);

                    SelectionManager.CalculationStart("PropertyName");
                }
                else
                {
                    // 수동선정 체크시, 수동 선정할 기종이 없으면 자동 선정으로 동작
                    if (SelectionManager.ServoSelectors.All(a => !a.IsChecked)
                         && SelectionManager.InverterSelectors.All(a => !a.IsChecked)
                         && SelectionManager.SensorlessServoSelectors.All(a => !a.IsChecked))
                    {

                        SelectionManager.CalculationStart(e.PropertyName);

                    }
                }
            }
            else if (e.PropertyName == nameof(SelectionManager.IsCapManualSetting))
            {
                // UI 필수입력조건 : 시리즈 선택 이후 적용
                UpdateIsCapManualSetting();
            }
        }

        private void ToUnselected(IEnumerable<ModelSelectorAbs> motors)
        {
            // Raising EditMode stops OnModelSelectorChanged from recalculating once for every
            // unchecked selector; it is set back to false afterwards, whatever it was before.
            EditMode = true;
            foreach (var motor in motors)
            {
                motor.IsChecked = false;
            }
            EditMode = false;
        }

        private void OnModelSelectorChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ModelSelectorAbs.IsChecked) && !EditMode)
            {
                // Checking or unchecking a selector syncs IsManualSelection with IsManualSelected,
                // then recalculates with the caller name ModelSelectorAbs.
                SelectionManager.IsManualSelection = SelectionManager.IsManualSelected;
                SelectionManager.CalculationStart(nameof(ModelSelectorAbs));
            }
        }

        #endregion
    }
}
