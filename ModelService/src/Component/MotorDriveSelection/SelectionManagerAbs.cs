/*
 * Drives condition-based narrowing of models for one axis. It owns the ConditionGroupList and
 * three selector lists (servo, inverter and sensorless servo) and reacts to their change
 * notifications. RegisterEvent subscribes to every condition group and its option settings, to the
 * axis group's axis count for multi-axis group types, to every selector and to this object's own
 * PropertyChanged; UnregisterEvent removes the same subscriptions. A change to a condition or to
 * the axis count calls FilteringConditions, and checking a model updates IsManualSelection and
 * calls the CalculationStart callback. EditMode is switched on around changes the manager makes
 * itself, so that its handlers ignore them and do not filter again.
 */
using BrareTraService.MMvvmLight;
using ModelService.Component.Project;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using SyneRia;
using SyneRia.Extensions;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// 選定機種のベースクラス
    /// </summary>
    [KnownType(typeof(MotorSelectionManager))]
    [KnownType(typeof(DriveSelectionManager))]
    [DataContract(Namespace = "")]
    public abstract class SelectionManagerAbs : SerializableObservableObject, ISerializeDataEquatable
    {
        ConditionGroupList _conditionList;          // 絞込みの項目のコレクションリストコレクション
        bool _isManualSelection = false;            // 選定を開始するフラグ(選択した機種が、絞込んだ項目に存在しない場合はfalseになる。)
        bool _isCapManualSetting = false;           // 容量を手動で設定するか

        /// <summary>
        /// The three selector lists are serialized through these private fields, because the public
        /// properties carry no DataMember; a deserialized instance gets its lists through the
        /// fields.
        /// </summary>
        [DataMember(Order = 3, Name = "ServoSelectors")]
        IEnumerable<ModelSelectorAbs> _servoSelectors;          // 中容量

        [DataMember(Order = 4, Name = "InverterSelectors")]
        IEnumerable<ModelSelectorAbs> _inverterSelectors;         // 小容量

        [DataMember(Order = 5, Name = "SensorlessServoSelectors")]
        IEnumerable<ModelSelectorAbs> _sensorlessServoSelectors;         // サーボ

        /// <summary>
        /// 絞込み開始のイベント
        /// </summary>
        /// <param name="caller">M切替元</param>
        protected abstract void FilteringStart(string caller);

        /// <summary>
        /// 絞込み
        /// </summary>
        protected abstract void FilteringConditions();

        /// <summary>
        /// 容量の手動設定状態を更新する
        /// </summary>
        protected abstract void UpdateIsCapManualSetting();

        /// <summary>
        /// 条件値変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected abstract void OnConditionValueChanged(object sender, EventArgs e);

        public abstract void UpdateServoSelectors(
            IEnumerable<ModelSelectorAbs> selectors);

        public abstract void UpdateInverterSelectors(
            IEnumerable<ModelSelectorAbs> selectors);

        public abstract void UpdateSensorlessServoSelectors(
            IEnumerable<ModelSelectorAbs> selectors);

        /// <summary>
        /// Defaults to true; the copying constructor replaces it with the value of the manager
        /// passed in.
        /// </summary>
        bool _isSummaryView = true;

        /// <summary>
        /// Starts every selector list empty rather than null so that IsManualSelected, Execute and
        /// the register methods can enumerate them; this constructor sets no axis setting or
        /// callback.
        /// </summary>
        protected SelectionManagerAbs(ConditionGroupList conditionList)
        {
            ConditionList = conditionList;
            ServoSelectors = Enumerable.Empty<ModelSelectorAbs>();
            InverterSelectors = Enumerable.Empty<ModelSelectorAbs>();
            SensorlessServoSelectors = Enumerable.Empty<ModelSelectorAbs>();
        }

        /// <summary>
        /// Builds a manager for the given axis with new selector lists, copying from the existing
        /// manager only the summary-view, capacity and manual-selection flags; the condition list
        /// is not taken from it here.
        /// </summary>
        protected SelectionManagerAbs(
            MAxisSetting axisSetting,
            Action<string> calculationStart,
            IEnumerable<ModelSelectorAbs> servo, IEnumerable<ModelSelectorAbs> inverter, IEnumerable<ModelSelectorAbs> sensorless,
            SelectionManagerAbs selectionManager)
        {
            AxisSetting = axisSetting;
            CalculationStart = calculationStart;
            ServoSelectors = servo;
            InverterSelectors = inverter;
            SensorlessServoSelectors = sensorless;
            IsSummaryView = selectionManager.IsSummaryView;
            IsCapManualSetting = selectionManager.IsCapManualSetting;
            // OnManualSelectionChanged is attached only in RegisterEvent, which has not yet run on
            // this new instance, so setting IsManualSelection here starts no calculation.
            IsManualSelection = selectionManager.IsManualSelection;
        }

        /// <summary>
        /// 軸設定
        /// </summary>
        public MAxisSetting AxisSetting { get; }

        /// <summary>
        /// 再絞込み開始イベント
        /// </summary>
        public Action<string> CalculationStart { get; }

        /// <summary>
        /// Set conditions during execution.
        /// </summary>
        public bool EditMode { get; set; } = false;

        // 性質
        #region

        /// <summary>
        /// 絞込みの項目のコレクションリストコレクション
        /// </summary>
        [DataMember(Order = 1)]
        public ConditionGroupList ConditionList
        {
            get { return _conditionList; }
            protected set { Set(ref _conditionList, value); }
        }

        /// <summary>
        /// 機種を手動で選択しているか
        /// </summary>
        [DataMember(Order = 2)]
        public bool IsManualSelection
        {
            get { return _isManualSelection; }
            set { Set(ref _isManualSelection, value); }
        }

        /// <summary>
        /// 中容量のコレクションリスト
        /// </summary>
        public IEnumerable<ModelSelectorAbs> ServoSelectors
        {
            get { return _servoSelectors; }
            protected set { Set(ref _servoSelectors, value); }
        }

        /// <summary>
        ///    小容量のコレクションリスト
        /// </summary>
        public IEnumerable<ModelSelectorAbs> InverterSelectors
        {
            get { return _inverterSelectors; }
            protected set { Set(ref _inverterSelectors, value); }
        }

        /// <summary>
        /// サーボのコレクションリスト
        /// </summary>
        public IEnumerable<ModelSelectorAbs> SensorlessServoSelectors
        {
            get { return _sensorlessServoSelectors; }
            protected set { Set(ref _sensorlessServoSelectors, value); }
        }

        /// <summary>
        /// 運転条件一覧表示の有効/無効
        /// </summary>
        [DataMember(Order = 6)]
        public bool IsSummaryView
        {
            get { return _isSummaryView; }
            set { Set(ref _isSummaryView, value); }
        }

        /// <summary>
        /// 容量を手動で設定するか
        /// </summary>
        [DataMember(Order = 7)]
        public bool IsCapManualSetting
        {
            get { return _isCapManualSetting; }
            set { Set(ref _isCapManualSetting, value); }
        }

        /// <summary>
        /// 容量を手動で設定しているか
        /// </summary>
        public bool IsCapacityManualSetting =>
            ConditionList.CapacityCondition.Any(cg => cg.IsEnabled);

        /// <summary>
        /// いずれかの機種が選択されているかどうかを教えるプロパティ
        /// </summary>
        public bool IsManualSelected
        {
            get
            {
                // Looks at the servo, then inverter, then sensorless lists and stops at the first
                // checked model; when all are unchecked or empty the result is false.
                if (ServoSelectors.Any(model => model.IsChecked)) return true;
                if (InverterSelectors.Any(model => model.IsChecked)) return true;
                return SensorlessServoSelectors.Any(model => model.IsChecked);
            }
        }

        /// <summary>
        /// Temperature value of condition.
        /// </summary>
        public int? TemperatureFiltering => ConditionList.SelectedAmbientTemperature;

        /// <summary>
        /// Altitude value of condition.
        /// </summary>
        public int? AltitudeFiltering => ConditionList.SelectedAltitude;

        #endregion

        /// <summary>
        /// Sets each list's visibility from the axis's target drive type, then refreshes the range
        /// values of every RangeSelectionComboBoxGroup in newCondition; newCondition is only read
        /// and does not replace ConditionList.
        /// </summary>
        public virtual void Initialize(ConditionGroupList newCondition)
        {
            ChangeVisibility(ServoSelectors, AxisSetting.TargetDriveType.EnableServo);
            ChangeVisibility(InverterSelectors, AxisSetting.TargetDriveType.EnableInverter);
            ChangeVisibility(SensorlessServoSelectors, AxisSetting.TargetDriveType.EnableSensorless);

            var comboBoxes = newCondition.OfType<RangeSelectionComboBoxGroup>();
            foreach (var box in comboBoxes)
            {
                box.UpdateRangeValue();
            }
        }

        /// <summary>
        /// INotifyPropertyChangedイベントを登録
        /// </summary>
        public void RegisterEvent()
        {
            // Each condition group gets both handlers before its own RegisterEvent runs, and
            // groups with option settings repeat the same three steps for each option group.
            foreach (var cg in ConditionList)
            {
                cg.ConditionValueChanged += OnConditionValueChanged;
                cg.PropertyChanged += OnConditionGroupChanged;
                cg.RegisterEvent();

                if (cg.HasOptionSettings)
                {
                    foreach (var opCg in cg.OptionSettings)
                    {
                        opCg.ConditionValueChanged += OnConditionValueChanged;
                        opCg.PropertyChanged += OnConditionGroupChanged;
                        opCg.RegisterEvent();
                    }
                }
            }

            // The axis count is watched only for group types other than single axis and non common
            // bus. UnregisterEvent must use the same test so that subscriptions stay balanced.
            if (AxisSetting.GroupCategory.Type != MultiAxisType.None &&
                AxisSetting.GroupCategory.Type != MultiAxisType.NotCommonBus)
            {
                AxisSetting.GroupCategory.PropertyChanged += OnAxisCountChanged;
            }

            RegisterServoSelectors();
            RegisterInverterSelectors();
            RegisterSensorlessServoSelectors();
            // Listening to its own PropertyChanged lets a change of IsManualSelection or
            // IsCapManualSetting, whether from the UI or from OnModelSelectorChanged, reach
            // OnManualSelectionChanged.
            PropertyChanged += OnManualSelectionChanged;
            // Once all handlers are in place, the subclass aligns the capacity manual-setting
            // state with the current conditions.
            UpdateIsCapManualSetting();
        }

        /// <summary>
        /// Each list has its own register and unregister method so one list can be resubscribed
        /// without touching the others; registering a list twice attaches the handler twice.
        /// </summary>
        public void RegisterServoSelectors()
        {
            foreach (var motor in ServoSelectors)
            {
                motor.PropertyChanged += OnModelSelectorChanged;
            }
        }

        public void RegisterInverterSelectors()
        {
            foreach (var drive in InverterSelectors)
            {
                drive.PropertyChanged += OnModelSelectorChanged;
            }
        }

        public void RegisterSensorlessServoSelectors()
        {
            foreach (var drive in SensorlessServoSelectors)
            {
                drive.PropertyChanged += OnModelSelectorChanged;
            }
        }

        /// <summary>
        /// イベントを解除する
        /// </summary>
        public void UnregisterEvent()
        {
            // Undoes RegisterEvent in reverse order: first its own handler, then the selectors,
            // the axis count and finally the condition groups.
            PropertyChanged -= OnManualSelectionChanged;

            UnregisterSensorlessServoSelectors();
            UnregisterInverterSelectors();
            UnregisterServoSelectors();

            if (AxisSetting.GroupCategory.Type != MultiAxisType.None &&
                AxisSetting.GroupCategory.Type != MultiAxisType.NotCommonBus)
            {
                AxisSetting.GroupCategory.PropertyChanged -= OnAxisCountChanged;
            }

            foreach (var cg in ConditionList)
            {
                // Each group's own UnregisterEvent runs first, then both handlers are removed,
                // mirroring the order used when registering.
                cg.UnregisterEvent();
                cg.PropertyChanged -= OnConditionGroupChanged;
                cg.ConditionValueChanged -= OnConditionValueChanged;

                if (cg.HasOptionSettings)
                {
                    foreach (var opCg in cg.OptionSettings)
                    {
                        opCg.UnregisterEvent();
                        opCg.PropertyChanged -= OnConditionGroupChanged;
                        opCg.ConditionValueChanged -= OnConditionValueChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Removing a handler that was never attached has no effect on a C# event, so calling this
        /// on a list that was never registered changes nothing.
        /// </summary>
        public void UnregisterServoSelectors()
        {
            foreach (var motor in ServoSelectors)
            {
                motor.PropertyChanged -= OnModelSelectorChanged;
            }
        }

        public void UnregisterInverterSelectors()
        {
            foreach (var drive in InverterSelectors)
            {
                drive.PropertyChanged -= OnModelSelectorChanged;
            }
        }

        public void UnregisterSensorlessServoSelectors()
        {
            foreach(var drive in SensorlessServoSelectors)
            {
                drive.PropertyChanged -= OnModelSelectorChanged;
            }
        }

        /// <summary>
        /// Resets visibility exactly as Initialize does, then runs the subclass's
        /// FilteringConditions; caller is not used by this base version.
        /// </summary>
        public virtual void Execute(string caller)
        {
            ChangeVisibility(ServoSelectors, AxisSetting.TargetDriveType.EnableServo);
            ChangeVisibility(InverterSelectors, AxisSetting.TargetDriveType.EnableInverter);
            ChangeVisibility(SensorlessServoSelectors, AxisSetting.TargetDriveType.EnableSensorless);

            FilteringConditions();
        }

        /// <summary>
        /// Installs a filter on the default collection view of the named group's Conditions, so
        /// only conditions whose spec name passes containsCondition are shown, while
        /// AutoSelectCondition entries always pass. Example: if containsCondition accepts only "A",
        /// a checked condition with spec name "B" is hidden and then unchecked below.
        /// </summary>
        protected void SetConditionsFilter(string category, Func<string, bool> containsCondition)
        {
            var cg = ConditionList.GetConditionGroup(category);
            var view = CollectionViewSource.GetDefaultView(cg.Conditions);
            view.Filter = obj =>
            {
                var condition = (Condition)obj;
                if (condition is AutoSelectCondition) return true;
                return containsCondition(condition.Spec.SpecName);
            };

            // EditMode stays on while values change below so OnConditionGroupChanged does not
            // filter again for each change, and is turned off once the combo box group is set up.
            EditMode = true;

            // Filteringに弾かれたConditionの選択を外す
            foreach (var condition in cg)
            {
                // view.Filter here is the delegate just assigned, called directly for every
                // condition in the group, hidden ones included.
                if (view.Filter(condition) == false) condition.Value = false;
            }

            InitializeComboBoxGroup(cg, view);

            EditMode = false;
        }

        /// <summary>
        /// Only combo box groups (range or single selection) that have conditions are adjusted. If
        /// none is checked and the view still shows items, the first condition passing the filter
        /// is checked. If the view is empty, the group's first condition is checked even though it
        /// is filtered out. If something is checked and items are visible, the checks are left as
        /// they are.
        /// </summary>
        static void InitializeComboBoxGroup(ConditionGroup conditionGroup, ICollectionView view)
        {
            var rb = conditionGroup as RangeSelectionComboBoxGroup;
            var cb = conditionGroup as SingleSelectionComboBoxGroup;

            if (conditionGroup.Any() && (rb != null || cb != null))
            {
                if (conditionGroup.Any(c => c.Value) == false && view.IsEmpty == false)
                {
                    conditionGroup.First(c => view.Filter(c)).Value = true;
                }
                else if (view.IsEmpty)
                {
                    conditionGroup.First().Value = true;
                }

                // Applies only when the group's first condition ends up checked, which may be the
                // one just checked by the step above.
                if (conditionGroup is RegenerativeOptionGroup regOp &&
                    regOp.FirstOrDefault()?.Value == true)
                {
                    // 回生コンバータ選択肢は本体と併用可・オプションの場合は
                    // 本体も一緒にON
                    conditionGroup
                        .Where(c => view.Filter(c))
                        .ForEach(c => c.Value = true);
                }

                // Called after all checks are settled so the group's selected value reflects the
                // final state.
                if (rb != null) rb.UpdateSelectedValue();
                else if (cb != null) cb.UpdateSelectedValue();
            }
            else
            {
                // Titleしかない場合はここを通る
            }
        }

        /// <summary>
        /// 条件グループの変更時に再絞込みを行う
        /// </summary>
        protected virtual void OnConditionGroupChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a "Conditions" change leads to filtering again, and only outside EditMode,
            // which the manager sets during its own edits.
            if (e.PropertyName == "Conditions" && !EditMode) FilteringConditions();
        }

        /// <summary>
        /// 台数の変更時に再絞込みを行う
        /// </summary>
        void OnAxisCountChanged(object sender, PropertyChangedEventArgs e)
        {
            // Subscribed only for multi-axis group types; an AxisCount change both runs the
            // filtering again and starts it with caller "AxisCount".
            if (e.PropertyName == "AxisCount")
            {
                FilteringConditions();
                FilteringStart("AxisCount");
            }
        }

        /// <summary>
        /// 手動選択・容量手動設定の変更時の処理
        /// </summary>
        void OnManualSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsManualSelection")
            {
                // Turning manual selection off clears every check in all three lists and then
                // calls CalculationStart once.
                if (((SelectionManagerAbs)sender).IsManualSelection == false)
                {
                    ToUnselected(ServoSelectors);
                    ToUnselected(InverterSelectors);
                    ToUnselected(SensorlessServoSelectors);
                    CalculationStart(nameof(e.PropertyName));
                }
                else
                {
                    // Turning it on starts a calculation only when no model is checked. When the
                    // change comes from OnModelSelectorChanged a model is checked, and that
                    // handler calls CalculationStart itself.
                    if (ServoSelectors.All(a => a.IsChecked == false) &&
                        InverterSelectors.All(a => a.IsChecked == false) &&
                        SensorlessServoSelectors.All(a => a.IsChecked == false))
                    {
                        CalculationStart(e.PropertyName);
                    }
                }
            }
            else if (e.PropertyName == "IsCapManualSetting")
            {
                // A change of IsCapManualSetting is handed to the subclass's
                // UpdateIsCapManualSetting.
                UpdateIsCapManualSetting();
            }
        }

        /// <summary>
        /// 機種の選択を解除する
        /// </summary>
        /// <param name="motors"></param>
        void ToUnselected(IEnumerable<ModelSelectorAbs> motors)
        {
            // With EditMode on across the loop, OnModelSelectorChanged skips each IsChecked change
            // instead of starting a calculation per model.
            EditMode = true;

            foreach (var motor in motors)
            {
                motor.IsChecked = false;
            }

            EditMode = false;
        }

        /// <summary>
        /// 機種選択フラグが立ったらIsManualSelectionをtrueにして絞込みを再開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnModelSelectorChanged(object sender, PropertyChangedEventArgs e)
        {
            // Example: unchecking the last checked model makes IsManualSelected false, so
            // IsManualSelection turns false and OnManualSelectionChanged runs its reset branch;
            // CalculationStart is then called here with "ModelSelectorAbs".
            if (e.PropertyName == "IsChecked" && !EditMode)
            {
                IsManualSelection = IsManualSelected;
                CalculationStart(nameof(ModelSelectorAbs));
            }
        }



        /// <summary>
        /// 軸を増やしたときに非表示になるのを防ぐ
        /// </summary>
        /// <param name="models"></param>
        /// <param name="value"></param>
        void ChangeVisibility(IEnumerable<ModelSelectorAbs> models, bool value)
        {
            // On a linear servo axis every model is shown whatever the drive type; otherwise each
            // model's visibility follows the enable flag passed in for its list.
            if (AxisSetting.IsLinearServo)
            {
                models.ForEach(motor => motor.IsVisible = true);
            }
            else
            {
                models.ForEach(motor => motor.IsVisible = value);
            }
        }

        /// <summary>
        /// Equal only when the other object is a SelectionManagerAbs and the condition list,
        /// manual-selection flag, all three selector lists (element by element) and
        /// IsCapManualSetting match; IsSummaryView and EditMode are not compared.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            if (!(value is SelectionManagerAbs manager)) return false;

            return ConditionList.SequenceEqualSerializeData(manager.ConditionList) &&
                   IsManualSelection == manager.IsManualSelection &&
                   ServoSelectors.SequenceEqualSerializeData(manager.ServoSelectors) &&
                   InverterSelectors.SequenceEqualSerializeData(manager.InverterSelectors) &&
                   SensorlessServoSelectors.SequenceEqualSerializeData(manager.SensorlessServoSelectors) &&
                   IsCapManualSetting == manager.IsCapManualSetting;
        }
    }
}
