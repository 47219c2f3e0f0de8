/*
 * Manages drive-candidate selection for one axis by keeping three selector lists (servo, inverter
 * and sensorless servo) held in SelectionManagerAbs and marking each selector through filters
 * built from the condition list and the axis setting. It also narrows which condition choices stay
 * available, by asking whether any product in those lists supports each choice. Initialize adopts
 * a new condition list, then runs FilteringConditions before FilteringDriveCollection, so choice
 * availability is settled before drives are filtered. Condition edits arrive through the
 * overridden event handlers, which refilter and then invoke the calculation callback unless
 * EditMode is set. CreateSelectionManager builds a successor for a changed axis, carrying over
 * condition values and selector state, and the static helpers turn secret codes into hidden model
 * names for the catalog lookups.
 */
using SyneRia.Extensions;
using ModelService.Component.MModel;
using ModelService.Component.Project;
using ModelService.Component.SecretFunction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// An empty Namespace makes DataContractSerializer write and read these members without an XML
    /// namespace.
    /// </summary>
    [DataContract(Namespace = "")]
    public class DriveSelectionManager : SelectionManagerAbs
    {
        #region コンストラクタ

        /// <summary>
        /// Leaves axis, selectors and callback to the base class; only the condition list is
        /// supplied.
        /// </summary>
        public DriveSelectionManager(ConditionGroupList conditionList) : base(conditionList) { }

        /// <summary>
        /// マスターDB上で選定する場合のコンストラクタ
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="servo"></param>
        /// <param name="inverter"></param>
        /// <param name="sensorless"></param>
        /// <param name="calculationStart"></param>
        /// <param name="selectionManager"></param>
        public DriveSelectionManager(MAxisSetting axis, IEnumerable<DriveSelector> servo, IEnumerable<DriveSelector> inverter, IEnumerable<DriveSelector> sensorless, Action<string> calculationStart, DriveSelectionManager selectionManager)
            : base(axis, calculationStart, servo, inverter, sensorless, selectionManager)
        {
            // Lambdas rather than values are handed to the axis, so each time the axis asks it
            // reads the manager's current selector lists, including lists replaced later by the
            // Update*Selectors methods.
            axis.HasCandidateByTargetDriveType = () => HasCandidateByTargetDriveType;
            axis.HasCandidateByPowerSupplyVoltage = () => HasCandidateByPowerSupplyVoltage;
        }

        #endregion

        #region パブリックプロパティ

        /// <summary>
        /// The base class stores selectors as ModelSelectorAbs; these views re-expose them typed.
        /// Cast is lazy, so each enumeration reads the current base list, and it throws
        /// InvalidCastException during enumeration if an element is not a DriveSelector.
        /// </summary>
        public IEnumerable<DriveSelector> ServoDriveSelectors => ServoSelectors.Cast<DriveSelector>();
        public IEnumerable<DriveSelector> InverterDriveSelectors => InverterSelectors.Cast<DriveSelector>();
        public IEnumerable<DriveSelector> SensorlessServoDriveSelectors => SensorlessServoSelectors.Cast<DriveSelector>();

        /// <summary>
        /// 候補となるドライブがあるかどうか判定
        /// 駆動方式で判断
        /// </summary>
        public bool HasCandidateByTargetDriveType => ServoSelectors.Any() || InverterSelectors.Any() || SensorlessServoSelectors.Any() ? true : false;

        /// <summary>
        /// 候補となるドライブがあるかどうか判定
        /// 電源電圧で判断
        /// 駆動方式候補チェック済の前提で判定し、駆動方式候補もしくは電源電圧条件が
        /// チェック未済であればチェックを行う
        /// </summary>
        public bool HasCandidateByPowerSupplyVoltage
        {
            get
            {
                // Stays 0 only until TryParse writes it; when the selected spec name is missing or
                // not an integer, the property falls through to false regardless of candidates.
                var selectedVoltage = 0;
                if (int.TryParse(AxisSetting.PowerSupply.Voltage.TryGetSelectedSpecName(), out selectedVoltage))
                {
                    // With candidates present, only products already in the three lists are
                    // checked. Without any, the full catalog for the mechanism and group category
                    // is queried instead, so a voltage can be judged even before any drive type
                    // has produced selectors.
                    if (HasCandidateByTargetDriveType)
                    {
                        return ServoDriveSelectors.Any(selector => selector.Product.ContainsPowerSupplyVoltage(selectedVoltage))
                            || InverterDriveSelectors.Any(selector => selector.Product.ContainsPowerSupplyVoltage(selectedVoltage))
                            || SensorlessServoDriveSelectors.Any(selector => selector.Product.ContainsPowerSupplyVoltage(selectedVoltage));
                    }
                    else
                    {
                        // Secret function codes from the user's valid function list become hidden
                        // model names, which are passed to each of the three catalog lookups
                        // below.
                        var secrets = GetSecretModelNames(UserSettingInfo.ValidFuncList.ValidFuncName.Select(vf => vf.SecretFunctionCode).ToArray());

                        return ApplicationInfo.GetServoDriveCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets)
                                   .Any(product => product.ContainsPowerSupplyVoltage(selectedVoltage))
                            || ApplicationInfo.GetInverterDriveCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets)
                                   .Any(product => product.ContainsPowerSupplyVoltage(selectedVoltage))
                            || ApplicationInfo.GetSensorlessServoDriveCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets)
                                   .Any(product => product.ContainsPowerSupplyVoltage(selectedVoltage));
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Builds a new SelectedDrives on every read, from ValidDriveSeries: checked selectors in
        /// manual mode, otherwise those both enabled and visible.
        /// </summary>
        public SelectedDrives SelectedResult => new SelectedDrives(ValidDriveSeries, this, AxisSetting.GroupCategory);

        public IEnumerable<DriveType> SelectedDriveType
        {
            get
            {
                // Valid selectors are grouped by product name and each group becomes one DriveType
                // holding that name and its communication model symbols. For servo groups the
                // symbols are de-duplicated: two selectors named "X" with symbols "A" and "A" give
                // DriveType("X", ["A"]).
                var servo = ModelSelectorHelper.GetValidInfo(ServoDriveSelectors, IsManualSelection).GroupBy(ds => ds.Product.Name)
                    .Select(product => new DriveType(product.Key, product.Select(drive => drive.Product.CommunicationType.ModelSymbol).Distinct()));

                var inv = ModelSelectorHelper.GetValidInfo(InverterDriveSelectors, IsManualSelection)
                          .GroupBy(ds => ds.Product.Name).Select(product => new DriveType(product.Key, product.Select(drive => drive.Product.CommunicationType.ModelSymbol)));

                var sv = ModelSelectorHelper.GetValidInfo(SensorlessServoDriveSelectors, IsManualSelection)
                         .GroupBy(ds => ds.Product.Name).Select(product => new DriveType(product.Key, product.Select(drive => drive.Product.CommunicationType.ModelSymbol)));

                // Result order is all servo types, then inverter types, then sensorless servo
                // types; the query is lazy and re-runs on each enumeration.
                return servo.Concat(inv).Concat(sv);
            }
        }

        /// <summary>
        /// 回生選定条件から現在、有効な選択肢を返す
        /// </summary>
        public IEnumerable<string> SelectedRegenerativeOptions
        {
            get
            {
                // Returns empty when none of the four regenerative groups has a selection.
                // Otherwise the selections are joined in the order regenerative converter,
                // resistor, simple converter, multifunction converter, and the Auto entry is
                // dropped, so a selection of only Auto also yields an empty sequence.
                if (!ConditionList.SelectedRegenerativeConverter.Any() && !ConditionList.SelectedRegenerativeResistor.Any()
                     && !ConditionList.SelectedSimpleConverter.Any() && !ConditionList.SelectedMultifunctionConverter.Any())
                {
                    return Enumerable.Empty<string>();
                }

                return ConditionList.SelectedRegenerativeConverter
                        .Concat(ConditionList.SelectedRegenerativeResistor)
                        .Concat(ConditionList.SelectedSimpleConverter)
                        .Concat(ConditionList.SelectedMultifunctionConverter).Where(v => v != RegenerativeOptionGroup.Auto);
            }
        }

        /// <summary>
        /// 制御方式から現在、有効な選択肢を返す
        /// </summary>
        public IEnumerable<ControlMethod> ControlMethodFiltering
        {
            get
            {
                // Linear servo axes offer no control method choice, so the filter is empty for
                // them.
                if (AxisSetting.IsLinearServo)
                {
                    return Enumerable.Empty<ControlMethod>();
                }

                // Spec names still valid under the current conditions are preferred; if none are
                // valid, every spec name of the group is used, so an empty valid set widens to all
                // listed methods instead of leaving nothing.
                var validSpecName = ConditionGroupHelper.GetValidSpecName(ConditionList, ConditionGroup.ControlMethod);
                if (!validSpecName.Any())
                {
                    validSpecName = ConditionList.GetSpecName(ConditionGroup.ControlMethod);
                }

                // Each spec name must match a ControlMethod member name exactly, since Enum.Parse
                // here is case-sensitive; a mismatch throws ArgumentException, and only when the
                // sequence is enumerated.
                return validSpecName.Select(x => (ControlMethod)Enum.Parse(typeof(ControlMethod), x));
            }
        }

        /// <summary>
        /// FRXCの接続方法から現在、有効な選択肢を返す
        /// </summary>
        public IEnumerable<string> ConnectionModeFiltering => ConditionList.MultifunctionConverterCondition.SelectedConnectionModeSelection;

        /// <summary>
        ///  FRXCの高調波対策から現在、有効な選択肢を返す
        /// </summary>
        public IEnumerable<string> HarmonicSuppressionFiltering => ConditionList.MultifunctionConverterCondition.SelectedHarmonicSuppression;

        /// <summary>
        ///  FRXCの温度ディレーティングから現在、有効な選択肢を返す
        /// </summary>
        public IEnumerable<string> TemperatureDeratingSelectionFiltering => ConditionList.MultifunctionConverterCondition.SelectedTemperatureDeratingSelection;
                                                                              
        /// <summary>
        /// PMトルクブーストコントロール方式から現在、有効な選択肢を返す
        /// モーター単体選定等、軸構成がない場合は常に0となる
        /// </summary>
        public int PMTrqBoost => AxisSetting.IsLinearServo ? 0 : ConditionList.SelectedPMTrqBoost.SingleOrDefault();

        /// <summary>
        /// 駆動機の容量の単位を返す　キロワットかアンペアかを返す
        /// </summary>
        public string CapacityUnit
        {
            get
            {
                // SingleOrDefault throws InvalidOperationException if more than one capacity group
                // is enabled at once; with none enabled the unit falls back to the kW category.
                var conditionGroup = ConditionList.CapacityCondition.SingleOrDefault(cg => cg.IsEnabled);
                // The enabled group's Category string doubles as the unit name returned to
                // callers.
                return conditionGroup != null ? conditionGroup.Category : ConditionGroup.CapacitykW;
            }
        }
                
        #endregion

        #region フィルタリング用
        /// <summary>
        /// FRXCの選定オプションから現在、有効な選択肢を返す
        /// </summary>
        public IEnumerable<string> SelectedMultifunctionConverterFiltering => ConditionList.MultifunctionConverterCondition.CandidateOptions;
        /// <summary>
        /// FRXCの低電圧下限値
        /// </summary>
        public decimal LowerVoltageFiltering => ConditionList.MultifunctionConverterCondition.VoltageRageTextBox.LowerVoltage;
        /// <summary>
        /// FRXCの低電圧上限値
        /// </summary>
        public decimal UpperVoltageFiltering => ConditionList.MultifunctionConverterCondition.VoltageRageTextBox.UpperVoltage;
        #endregion

        #region FR-XCオーダー欄表示制御
        /// <summary>
        /// FR-XCの回生オプションヘッダー欄の表示制御
        /// </summary>
        public bool IsVisibleOptionFRXCForRegenerativeOptionHeader
        {
            get
            {
                // The header shows only when all four regenerative option groups on the axis are
                // disabled and at least one inverter or sensorless candidate exists; servo
                // candidates alone never show it.
                return !AxisSetting.RegenerativeOptionSetting.RegenerativeResistor.IsEnabled
                    && !AxisSetting.RegenerativeOptionSetting.PowerRegenerativeConverter.IsEnabled
                    && !AxisSetting.RegenerativeOptionSetting.SimpleConverter.IsEnabled
                    && !AxisSetting.RegenerativeOptionSetting.MultifunctionConverter.IsEnabled
                    && (InverterSelectors.Any() || SensorlessServoSelectors.Any());
            }
        }
        /// <summary>
        /// FR-XCの回生オプション用フィルタ欄の表示制御
        /// </summary>
        public bool IsVisibleOptionFRXCForRegenerativeoption
        {
            get
            {
                // Requires the multifunction converter group to be enabled, while the header
                // property requires it disabled, so the two properties are never true together.
                return AxisSetting.RegenerativeOptionSetting.MultifunctionConverter.IsEnabled
                    && (InverterSelectors.Any() || SensorlessServoSelectors.Any());
            }
        }
        #endregion
        
        /// <summary>
        /// 有効なドライブシリーズ
        /// </summary>
        private IEnumerable<DriveSelector> ValidDriveSeries
        {
            get
            {
                // In manual selection the user's check marks decide validity; otherwise the result
                // of the last filtering pass (enabled and visible) decides.
                if (IsManualSelection)
                {
                    return ValidDriveSeriesInner(motor => motor.IsChecked);
                }
                return ValidDriveSeriesInner(motor => motor.IsEnable && motor.IsVisible);
            }
        }

        /// <summary>
        /// Applies one predicate to each of the three lists and joins them lazily, servo first, so
        /// the result follows later changes to selector flags.
        /// </summary>
        private IEnumerable<DriveSelector> ValidDriveSeriesInner(Func<DriveSelector, bool> predicate)
        {
            return ServoDriveSelectors.Where(drive => predicate.Invoke(drive))
              .Concat(InverterDriveSelectors.Where(drive => predicate.Invoke(drive)))
              .Concat(SensorlessServoDriveSelectors.Where(drive => predicate.Invoke(drive)));
        }
        #region 継承メソッド
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="newCondition"></param>
        public override void Initialize(ConditionGroupList newCondition)
        {
            // Base initialization runs first, before any axis-held group is passed to the new
            // list.
            base.Initialize(newCondition);

            // Each axis-held group (voltage, torque boost, the four regenerative options,
            // temperature, altitude) is passed to Replace on the new list before that list becomes
            // ConditionList.
            newCondition.Replace(AxisSetting.PowerSupply.Voltage);
            newCondition.Replace(AxisSetting.ToruqeUp);
            newCondition.Replace(AxisSetting.RegenerativeOptionSetting.RegenerativeResistor);
            newCondition.Replace(AxisSetting.RegenerativeOptionSetting.PowerRegenerativeConverter);
            newCondition.Replace(AxisSetting.RegenerativeOptionSetting.SimpleConverter);
            newCondition.Replace(AxisSetting.RegenerativeOptionSetting.MultifunctionConverter);
            newCondition.Replace(AxisSetting.DriveTemperature);
            newCondition.Replace(AxisSetting.DriveAltitude);

            // Must be assigned before the two passes below, since both read ConditionList.
            // FilteringConditions goes first so the drive filter then sees the updated choice
            // availability.
            ConditionList = newCondition;
            // 有効な選定条件を確認
            FilteringConditions();

            // 選定条件に合わせてドライブを選定
            FilteringDriveCollection();
        }

        /// <summary>
        /// ロータリーサーボアンプのフィルタリング
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FilteringDriveResult> FilterRotaryServoDrive(RotaryDriveFilter filter)
        {
            // Each of the four filter wrappers passes this manager and the shared filter object to
            // DriveFilteringManagerHelper; FilteringDriveCollection feeds the results to
            // DriveSelector.Update.
            return DriveFilteringManagerHelper.FilterRotaryServoDrive(this, filter);
        }

        /// <summary>
        /// インバーターのフィルタリング
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FilteringDriveResult> FilterInverterDrive(RotaryDriveFilter filter)
        {
            return DriveFilteringManagerHelper.FilterInverterDrive(this, filter);
        }

        /// <summary>
        /// 速度センサレスベクトル制御用インバーターのフィルタリング
        /// </summary>
        /// <returns></returns>
        private IEnumerable<FilteringDriveResult> FilterSensorlessServoDrive(RotaryDriveFilter filter)
        {
            return DriveFilteringManagerHelper.FilterSensorlessServoDrive(this, filter);
        }

        /// <summary>
        /// リニアサーボアンプのフィルタリング
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private IEnumerable<FilteringDriveResult> FilterLinearServoDrive(LinearDriveFilter filter)
        {
            return DriveFilteringManagerHelper.FilterLinearServoDrive(this, filter);
        }

        /// <summary>
        /// Handlers are removed while ServoSelectors still holds the old selectors and registered
        /// only after the assignment, so handlers end up on the new selectors alone. The
        /// notification uses the typed view's name.
        /// </summary>
        public override void UpdateServoSelectors(IEnumerable<ModelSelectorAbs> selectors)
        {
            //以前のSelectorに対するイベントハンドラの削除と今回のSelectorへのイベントハンドラの登録
            UnregisterServoSelectors();
            ServoSelectors = selectors;
            RegisterServoSelectors();
            this.RaisePropertyChanged(nameof(ServoDriveSelectors));
        }

        /// <summary>
        /// Same unregister, assign, register, notify order as for servo, for the inverter list.
        /// </summary>
        public override void UpdateInverterSelectors(IEnumerable<ModelSelectorAbs> selectors)
        {
            //以前のSelectorに対するイベントハンドラの削除と今回のSelectorへのイベントハンドラの登録
            UnregisterInverterSelectors();
            InverterSelectors = selectors;
            RegisterInverterSelectors();
            this.RaisePropertyChanged(nameof(InverterDriveSelectors));
        }

        /// <summary>
        /// Same order again for the sensorless servo list.
        /// </summary>
        public override void UpdateSensorlessServoSelectors(IEnumerable<ModelSelectorAbs> selectors)
        {
            //以前のSelectorに対するイベントハンドラの削除と今回のSelectorへのイベントハンドラの登録
            UnregisterSensorlessServoSelectors();
            SensorlessServoSelectors = selectors;
            RegisterSensorlessServoSelectors();
            this.RaisePropertyChanged(nameof(SensorlessServoDriveSelectors));
        }

        /// <summary>
        /// 軸情報のドライブタイプのチェック内容などを考慮して、DriveSelectionManager を生成する。
        /// </summary>
        /// <param name="axisSetting"></param>
        /// <param name="secretKeys"></param>
        /// <param name="calculationStart"></param>
        /// <returns></returns>
        public DriveSelectionManager CreateSelectionManager(MAxisSetting axisSetting,
              Component.SecretFunction.Code[] secretKeys, Action<string> calculationStart)
        {
            // Unknown codes contribute no names; the resulting names decide which hidden models
            // the catalog lookups below receive.
            var secrets = GetSecretModelNames(secretKeys);

            // 初期化する。
            var initialConditionList = ApplicationInfo.GetInitialDriveConditionGroupList(axisSetting.SelectedMechanismName);

            // 既存のチェック結果をコピーして、新しい条件を更新する。
            initialConditionList.UpdateValue(this.ConditionList);

            // 既存のSelectorの状態を反映してモデル一覧を初期化
            var servoSelectors = CreateDriveSelector(axisSetting.TargetDriveType.EnableServo,
                                          () => ApplicationInfo.GetServoDriveCollection(axisSetting.SelectedMechanismName, axisSetting.GroupCategory, secrets),
                                          () => this.ServoDriveSelectors);
            // CreateDriveSelector builds fresh selectors from the catalog and copies state from
            // this manager's matching list through UpdateValue; a drive type disabled on the axis
            // gets an empty list and no catalog lookup.
            var inverterSelectors = CreateDriveSelector(axisSetting.TargetDriveType.EnableInverter,
                                          () => ApplicationInfo.GetInverterDriveCollection(axisSetting.SelectedMechanismName, axisSetting.GroupCategory, secrets),
                                          () => this.InverterDriveSelectors);
            var sensorlessSelectors = CreateDriveSelector(axisSetting.TargetDriveType.EnableSensorless,
                                          () => ApplicationInfo.GetSensorlessServoDriveCollection(axisSetting.SelectedMechanismName, axisSetting.GroupCategory, secrets),
                                          () => this.SensorlessServoDriveSelectors);

            // For a linear servo axis whose current condition list has no group whose category
            // contains the kW or A capacity names, manual capacity mode is switched off on this
            // manager, before it is passed to the new one's constructor.
            if (axisSetting.IsLinearServo
                && !this.ConditionList.Any(cg => cg.Category.Contains(ConditionGroup.CapacitykW) || cg.Category.Contains(ConditionGroup.CapacityA)))
            {
                IsCapManualSetting = false;
            }

            // The constructor wires the axis callbacks to the new manager, and Initialize runs
            // both filtering passes, so the caller receives a manager already filtered.
            var selectionManager = new DriveSelectionManager(axisSetting, servoSelectors, inverterSelectors, sensorlessSelectors, calculationStart, this);
            selectionManager.Initialize(initialConditionList);

            // The returned manager is separate from this one; this manager is only the source of
            // copied state.
            return selectionManager;
        }

        /// <summary>
        /// Both sources are functions so nothing is fetched for a disabled drive type. ToArray
        /// materializes the selectors once; a lazy Select would create new DriveSelector objects on
        /// every enumeration, losing flags and event registrations.
        /// </summary>
        private static IEnumerable<DriveSelector> CreateDriveSelector(bool isEnabled, Func<IEnumerable<IDriveProductInfo>> products, Func<IEnumerable<DriveSelector>> selector)
        {
            if (isEnabled)
            {
                return products.Invoke().Select(dc => new DriveSelector(dc)).UpdateValue(selector.Invoke()).ToArray();
            }
            return Enumerable.Empty<DriveSelector>();
        }
        /// <summary>
        /// 現在の設定に合わせたサーボリストを作る
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DriveSelector> GetServoSelector(IEnumerable<DriveSelector> servoCache, IEnumerable<string> secrets)
        {
            if (AxisSetting.TargetDriveType.EnableServo)
            {
                // A non-empty cache is returned as is; an empty cache counts as absent and
                // triggers a catalog load without copying any earlier selector state.
                return servoCache.Any() ? servoCache : ApplicationInfo.GetServoDriveCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets).Select(mc => new DriveSelector(mc)).ToArray();
            }

            return Enumerable.Empty<DriveSelector>();
        }

        /// <summary>
        /// 現在の設定に合わせたインバータリストを作る
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DriveSelector> GetInverterSelector(IEnumerable<DriveSelector> invCache, IEnumerable<string> secrets)
        {
            // Same cache-or-catalog rule as the servo version, gated on the inverter drive type.
            if (AxisSetting.TargetDriveType.EnableInverter)
            {
                return invCache.Any() ? invCache : ApplicationInfo.GetInverterDriveCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets).Select(dc => new DriveSelector(dc)).ToArray();
            }

            return Enumerable.Empty<DriveSelector>();
        }

        /// <summary>
        /// 現在の設定に合わせた速度センサレスベクトル制御用インバータリストを作る
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DriveSelector> GetSensorlessSelector(IEnumerable<DriveSelector> ssvCache, IEnumerable<string> secrets)
        {
            // Same rule again, gated on the sensorless drive type.
            if (AxisSetting.TargetDriveType.EnableSensorless)
            {
                return ssvCache.Any() ? ssvCache : ApplicationInfo.GetSensorlessServoDriveCollection(AxisSetting.SelectedMechanismName, AxisSetting.GroupCategory, secrets).Select(dc => new DriveSelector(dc)).ToArray();
            }

            return Enumerable.Empty<DriveSelector>();
        }

        /// <summary>
        /// 選定処理開始
        /// </summary>
        /// <param name="caller"></param>
        public override void Execute(string caller)
        {
            // The base step runs first, then drives are refiltered, and only then does the
            // calculation callback start, so the calculation sees the updated selector flags.
            base.Execute(caller);

            FilteringDriveCollection();
            this.CalculationStart(caller);
        }

        /// <summary>
        /// フィルタリング処理開始
        /// </summary>
        /// <param name="caller"></param>
        protected override void FilteringStart(string caller)
        {
            // Same filter-then-calculate order as Execute, without the base step; caller names the
            // condition category that triggered it.
            FilteringDriveCollection();
            this.CalculationStart(caller);
        }

        /// <summary>
        /// 有効な選定条件を絞られたドライブ情報を基にチェックする
        /// </summary>
        protected override void FilteringConditions()
        {
            //定格容量　定格電流
            SetConditionsFilter(ConditionGroup.CapacitykW, ContainsCpacitykW);
            // Each group is paired with a predicate that tells whether any current candidate
            // supports a given spec; SetConditionsFilter receives the group and predicate.
            SetConditionsFilter(ConditionGroup.CapacityA, ContainsCpacityA);

            //回生オプション
            SetConditionsFilter(ConditionGroup.RegenerativeResistor, ContainsRegenerativeOption);
            // The four regenerative groups each get their own predicate, since each option type is
            // looked up differently per product.
            SetConditionsFilter(ConditionGroup.PowerRegenerativeConverter, ContainsRegenerationConverter);

            //簡易コンバータ
            SetConditionsFilter(ConditionGroup.SimpleConverter, ContainsSimpleConverter);

            //FR-XC
            SetConditionsFilter(ConditionGroup.MultifunctionConverter, ContainsMultifunctionConverter);
            //使用温度
            SetConditionsFilter(ConditionGroup.AmbientTemperature, CanAcceptAmbientTemperature);
            //使用高度
            SetConditionsFilter(ConditionGroup.Altitude, CanAcceptAltitude);
            //通信方式
            SetConditionsFilter(ConditionGroup.CommandIF, ContainsCommunicationType);
        }

        #region フィルタリング条件判定メソッド
        //パワー　キロワット
        private bool ContainsCpacitykW(string spec)
        {
            // Parsed with the invariant culture, so "0.75" means 0.75 whatever the machine's
            // locale.
            var capacity = spec.ParseToInvariantDecimal();

            // True when any product in any of the three lists covers the capacity; with all lists
            // empty every capacity spec is rejected.
            return ServoDriveSelectors.Any(p => p.Product.ContainsCpacitykW(capacity)) ||
                InverterDriveSelectors.Any(p => p.Product.ContainsCpacitykW(capacity)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.ContainsCpacitykW(capacity));
        }

        //アンペア
        private bool ContainsCpacityA(string spec)
        {
            // Same invariant parsing as the kW check, applied to the ampere rating.
            var capacity = spec.ParseToInvariantDecimal();

            return ServoDriveSelectors.Any(p => p.Product.ContainsCpacityA(capacity)) ||
                InverterDriveSelectors.Any(p => p.Product.ContainsCpacityA(capacity)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.ContainsCpacityA(capacity));
        }

        //回生オプション
        private bool ContainsRegenerativeOption(string name)
        {
            // True when any candidate of any drive type lists the named regenerative option.
            return ServoDriveSelectors.Any(p => p.Product.ContainsRegenerativeOption(name)) ||
                InverterDriveSelectors.Any(p => p.Product.ContainsRegenerativeOption(name)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.ContainsRegenerativeOption(name));
        }

        //パワーリジェネレーションコンバータ
        private bool ContainsRegenerationConverter(string name)
        {
            return ServoDriveSelectors.Any(p => p.Product.ContainsRegenerationConverter(name)) ||
                InverterDriveSelectors.Any(p => p.Product.ContainsRegenerativeOption(name)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.ContainsRegenerativeOption(name));
        }

        //簡易コンバータ
        private bool ContainsSimpleConverter(string name)
        {
            // Only servo candidates are consulted, so inverter or sensorless candidates never make
            // a simple converter spec available.
            return ServoDriveSelectors.Any(p => p.Product.ContainsSimpleConverter(name));
        }

        //FR-XC使用
        private bool ContainsMultifunctionConverter(string name)
        {
            // Only inverter and sensorless candidates are consulted, through their regenerative
            // option lookup; servo candidates never make this group available.
            return InverterDriveSelectors.Any(p => p.Product.ContainsRegenerativeOption(name)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.ContainsRegenerativeOption(name));
        }

        //使用温度
        private bool CanAcceptAmbientTemperature(string spec)
        {
            // int.Parse uses the current culture and throws FormatException for a non-integer spec
            // such as "40.5".
            var temperature = int.Parse(spec);
            return ServoDriveSelectors.Any(p => p.Product.CanAcceptAmbientTemperature(temperature)) ||
                InverterDriveSelectors.Any(p => p.Product.CanAcceptAmbientTemperature(temperature)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.CanAcceptAmbientTemperature(temperature));
        }

        //使用高度
        private bool CanAcceptAltitude(string spec)
        {
            // Same integer parsing rule as the temperature check.
            var altitude = int.Parse(spec);
            return ServoDriveSelectors.Any(p => p.Product.CanAcceptAltitude(altitude)) ||
                InverterDriveSelectors.Any(p => p.Product.CanAcceptAltitude(altitude)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.CanAcceptAltitude(altitude));
        }

        //通信方式
        private bool ContainsCommunicationType(string type)
        {
            // True when any candidate of any drive type supports the named communication type.
            return ServoDriveSelectors.Any(p => p.Product.ContainsCommunicationType(type)) ||
                InverterDriveSelectors.Any(p => p.Product.ContainsCommunicationType(type)) ||
                SensorlessServoDriveSelectors.Any(p => p.Product.ContainsCommunicationType(type));
        }
        #endregion フィルタリング条件判定メソッド

        protected override void UpdateIsCapManualSetting()
        {
            // Mirrors the manual capacity flag onto the axis so the axis reflects this manager's
            // mode.
            AxisSetting.IsSpecifiedDriveCapacity = IsCapManualSetting;
        }

        #region イベントハンドラ
        /// <summary>
        /// 条件の値が変更された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnConditionValueChanged(object sender, EventArgs e)
        {
            // The sender's Category decides which extra steps run before the common refilter at
            // the end.
            var cg = sender as ConditionGroup;
            //制御方式
            if (cg.Category == ConditionGroup.ControlMethod)
            {
                // EditMode is set while the torque boost group's enabled state changes, so
                // handlers that check EditMode skip refiltering during the change; it is cleared
                // before the end of this method, so one refilter still follows.
                EditMode = true;

                // The condition is looked up by a fixed key, so the key must match a condition in
                // the control method group.
                var sensorlessSync = cg.GetCondition("PMSensorlessVectorControlSync");

                //制御方式が選択されている場合は「センサレスベクトル制御」の選択状態に合わせて「承認済みPMモータドライブ制御の設定」を活性/非活性にする
                if (cg.Any(c => c.Value))
                {
                    // With any control method chosen, the torque boost group is enabled exactly
                    // when the sensorless sync condition is selected.
                    ConditionList.PMTrqBoostCondition.IsEnabled = sensorlessSync.Value;
                }
                //制御方式が選択されていない場合は「承認済みPMモータドライブ制御の設定」を活性化する
                else
                {
                    ConditionList.PMTrqBoostCondition.IsEnabled = true;
                }
                EditMode = false;
            }

            // FR-XC-SC用のConnectionModeSelection時のイベント
            if (cg.Category == ConditionGroup.ConnectionModeSelection)
            {
                // Option enablement is refreshed before the refilter below, so filtering reads the
                // updated options.
                ConditionList.MultifunctionConverterCondition.UpdateOptionEnabled();
            }

            // Every condition change ends in one FilteringStart named after its category, unless
            // EditMode is set.
            if (!EditMode)
            {
                FilteringStart(cg.Category);             
            }
        }

        /// <summary>
        /// 必ずAAAorC固定になったオプションの対応
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnConditionGroupChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // After the base handling, a change to the lower or upper voltage input starts
            // filtering when EditMode is clear, even though the drive lists are unaffected, and an
            // IsEnabled change on a regenerative option group refreshes both multifunction
            // converter visibility properties.
            base.OnConditionGroupChanged(sender, e);

            // プロパティ変更時の処理
            if ((e.PropertyName == "LowerInputValue" || e.PropertyName == "UpperInputValue") && !this.EditMode)
            {
                //電圧上下限はリストには影響ないが、
                // 3軸選定時に他軸の電圧上下限設定時に変更が必要なのでコールする必要がある
                FilteringStart("VoltageRangeTextBoxForFRXCGroup");
            }
            // IsEnabledの変更時に、必ずAAAorC固定の状態をチェックする
            if (e.PropertyName == "IsEnabled" && sender is RegenerativeOptionGroup)
            {
                // AAAorC固定状態の表示/非表示の確認処理
                NotifyIsVisibleOptionFRXC();
            }
        }

        #endregion イベントハンドラ

        #endregion 継承メソッド

        /// <summary>
        /// 有効なドライブコレクションを絞る
        /// </summary>
        private void FilteringDriveCollection()
        {
            // 選定条件を対象アンプの要件で絞る
            if (!AxisSetting.IsLinearServo)
            {
                // One RotaryDriveFilter is shared so all three lists are judged against the same
                // conditions and axis state.
                var filter = new RotaryDriveFilter(ConditionList, AxisSetting);

                DriveSelector.Update(ServoDriveSelectors, FilterRotaryServoDrive(filter));
                DriveSelector.Update(InverterDriveSelectors, FilterInverterDrive(filter));
                DriveSelector.Update(SensorlessServoDriveSelectors, FilterSensorlessServoDrive(filter));

            }
            else
            {
                // Linear axes update only the servo list; inverter and sensorless selectors keep
                // their previous flags.
                var filter = new LinearDriveFilter(ConditionList, AxisSetting);
                DriveSelector.Update(ServoDriveSelectors, FilterLinearServoDrive(filter));
            }
        }

        /// <summary>
        /// シークレットキーに対応する製品名一覧を返す
        /// </summary>
        /// <param name="secretKeys"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetSecretModelNames(params Code[] secretKeys)
        {
            // An empty key array gives an empty sequence at once.
            if (!secretKeys.Any()) return Enumerable.Empty<string>();

            // Keys absent from ValidCodes are skipped; a code given twice yields its names twice,
            // since nothing removes duplicates here.
            return secretKeys.Where(key => ValidCodes.ContainsKey(key))
                      .SelectMany(key => ValidCodes[key]);
        }

        /// <summary>
        /// 指定されたモデル名から有効なシークレットキーを返す
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        public static IEnumerable<Code> GetSecretModelKeys(IEnumerable<string> names)
        {
            // Returns each code whose name list contains any given name by exact string match,
            // each code once; names matching no list yield nothing.
            return ValidCodes.Where(vc => names.Any(n => vc.Value.Contains(n))).Select(a => a.Key).Distinct();
        }

        /// <summary>
        /// シークレットキーが有効かどうかを応答する
        /// </summary>
        /// <param name="code">有効を問い合わせるシークレットキー</param>
        /// <returns>有効な場合True　無効な場合False</returns>
        public static bool ExistsCode(Code code)
        {
            // True only for codes present as keys of the table.
            return ValidCodes.ContainsKey(code);
        }

        /// <summary>
        /// シークレットキー別の有効な製品名一覧
        /// </summary>
        private static IDictionary<Code, IEnumerable<string>> ValidCodes
        {
            get
            {
                // A new dictionary is built on every access, so nothing written to the returned
                // object persists to the next read.
                return new Dictionary<Code, IEnumerable<string>>{
                    { Code.J5GN1, new List<string> { "MR-J5-G-N1", "MR-J5W2-G-N1", "MR-J5W3-G-N1", "MR-J5D1-G-N1", "MR-J5D2-G-N1", "MR-J5D3-G-N1" } },
                    { Code.J4TM, new List<string> { "MR-J4-TM" } },
                    { Code.JETseries, new List<string> { "MR-JET-G", "MR-JET-G-N1" } },
                    { Code.JEseries, new List<string> { "MR-JE-A", "MR-JE-AS", "MR-JE-B", "MR-JE-C", "MR-JE-BF" }}
                };
            }
        }

        #region 内部利用
        /// <summary>
        /// AAAorC固定状態の表示/非表示を更新する
        /// </summary>
        public void NotifyIsVisibleOptionFRXC()
        {
            // Both notifications are raised together because both properties read the same
            // regenerative enable flags and candidate lists.
            RaisePropertyChanged(nameof(IsVisibleOptionFRXCForRegenerativeOptionHeader));
            RaisePropertyChanged(nameof(IsVisibleOptionFRXCForRegenerativeoption));
        }
        #endregion
    }
}
