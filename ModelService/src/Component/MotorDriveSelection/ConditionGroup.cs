/*
 * Keeps a category's options in an observable collection and turns each option's Value change into
 * one group-level ConditionValueChanged event. Watching is reference counted: RegisterEvent and
 * UnregisterEvent move a group-wide count and a per-spec-name count, and an option's handler is
 * attached when its count leaves zero and detached when it returns to zero. The AddConditions
 * overloads add only new spec names, give them the current registration count, and replace the
 * collection with a reordered copy. UpdateValue and EqualSerializeData copy or compare state
 * between two groups, and the deserialization hooks restore the defaults that field initializers
 * would set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// 絞り込み条件のグループ
    /// A group of options of one category (Category is one of the constants below). Selected
    /// options (Value true) of enabled groups narrow the motor or drive lists; a group without a
    /// selected option does not narrow them. ConditionValueChanged is raised, with the group as
    /// sender, when an option is selected or cleared while the group's events are registered.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(SingleSelectionComboBoxGroup))]
    [KnownType(typeof(RangeSelectionComboBoxGroup))]
    [KnownType(typeof(HintComboBoxGroup))]
    [KnownType(typeof(VoltageRangeTextBoxForFRXCGroup))]
    [KnownType(typeof(RegenerativeOptionGroup))]
    public class ConditionGroup : SerializableObservableObject, IEnumerable<Condition>, ISerializeDataEquatable
    {
        #region カテゴリ

        /// <summary>
        /// Each constant's text equals its identifier, and it is what Category holds.
        /// </summary>
        public const string PowerSupplyVoltage = "PowerSupplyVoltage";
        public const string PowerSupplyVoltageFRXC = "PowerSupplyVoltageFRXC";
        public const string MaximallyIncreasedTorque = "MaximallyIncreasedTorque";
        public const string CapacitykW = "CapacitykW";
        public const string CapacityNm = "CapacityNm";
        public const string CapacityA = "CapacityA";
        public const string CapacityN = "CapacityN";
        public const string AmbientTemperature = "AmbientTemperature";
        public const string Altitude = "Altitude";
        public const string Waterproof = "Waterproof";
        public const string Dustproof = "Dustproof";
        public const string BrakeOption = "BrakeOption";
        public const string RatedSpeed = "RatedSpeed";
        public const string RatedSpeedLM = "RatedSpeedLM";
        public const string Gear = "Gear";
        public const string GearType = "GearType";
        public const string ShaftDirection = "ShaftDirection";
        public const string GearRatio = "GearRatio";
        public const string Vendor = "Vendor";
        public const string GearRatioByPartnerVendor = "GearRatioByPartnerVendor";
        public const string NumberOfPoles = "NumberOfPoles";
        public const string OilSeal = "OilSeal";
        public const string StructureSpec = "StructureSpec";
        public const string AbsoluteEncoder = "AbsoluteEncoder";
        public const string EncoderResolution = "EncoderResolution";
        public const string MotorType = "MotorType";
        public const string MotorEfficiency = "MotorEfficiency";
        public const string CoolingMethod = "CoolingMethod";
        public const string Mounting = "Mounting";
        public const string RegenerativeResistor = "RegenerativeResistor";
        public const string PowerRegenerativeConverter = "PowerRegenerativeConverter";
        public const string SimpleConverter = "SimpleConverter";
        public const string MultifunctionConverter = "MultifunctionConverter";
        public const string CommandIF = "CommandIF";
        public const string MultipleRating = "MultipleRating";
        public const string ControlMethod = "ControlMethod";
        public const string PMTrqBoost = "PMTrqBoost";
        public const string ConnectionModeSelection = "ConnectionModeSelection";
        public const string HarmonicSuppression = "HarmonicSuppression";
        public const string TemperatureDeratingSelection = "TemperatureDeratingSelection";

        #endregion

        /// <summary>
        /// The group name of the gear options of the transmission (gear, gear type, ratio, ...).
        /// </summary>
        private const string TransmissionMotorCommonSettings = "TransmissionMotorCommonSettings";

        /// <summary>
        /// AddConditions replaces this with a new collection instead of adding to it, so a holder
        /// of the old collection does not see added options.
        /// </summary>
        [DataMember(Order = 106, Name = "Conditions")]
        private ObservableCollection<Condition> _conditions;

        /// <summary>
        /// Serialized as IsEnabled and IsVisible; a new group is visible, and enabled as the
        /// constructor argument says.
        /// </summary>
        [DataMember(Order = 109, Name = "IsEnabled")]
        private bool _isEnabled = true;

        [DataMember(Order = 110, Name = "IsVisible")]
        private bool _isVisible = true;

        /// <summary>
        /// The message fields and the registration state are not data members; OnDeserializing
        /// resets them, so a loaded group starts with no handlers attached.
        /// </summary>
        private string _additionalMessage = string.Empty;
        private string _reasonOfFixedCondition = string.Empty;
        private bool _shouldInitialize;
        /// <summary>
        /// RegisterEvent calls minus UnregisterEvent calls, never below zero; options added later
        /// start with this count.
        /// </summary>
        private int _eventRegisteredCount;
        private Dictionary<string, int> _registeredCountMap = new Dictionary<string, int>();

        /// <summary>
        /// Keeps the given option collection itself and attaches no handlers; ConditionValueChanged
        /// is raised only after RegisterEvent.
        /// </summary>
        public ConditionGroup(ControlType controlName,
            GroupNameInfos groupNameInfos,
            string category,
            string caption,
            bool isOptionSetting,
            string hintDescription,
            ObservableCollection<Condition> conditions,
            IEnumerable<ConditionGroup> optionSettings,
            bool isShareAxis,
            bool isEnabled)
        {
            ControlName = controlName;
            GroupNameInfos = groupNameInfos;
            Category = category;
            Caption = caption;
            IsOptionSetting = isOptionSetting;
            HintDescription = hintDescription;
            _conditions = conditions;
            OptionSettings = optionSettings;
            IsShareAxis = isShareAxis;
            _isEnabled = isEnabled;
        }

        /// <summary>
        /// 条件値変更イベント
        /// </summary>
        public event EventHandler ConditionValueChanged;

        /// <summary>
        /// UI部品の種類
        /// </summary>
        [DataMember(Order = 101)]
        public ControlType ControlName { get; private set; }

        [DataMember(Order = 102)]
        public GroupNameInfos GroupNameInfos { get; private set; }

        /// <summary>
        /// 条件の種類（定数のいずれか）
        /// </summary>
        [DataMember(Order = 103)]
        public string Category { get; private set; }

        /// <summary>
        /// 表示名
        /// </summary>
        [DataMember(Order = 104)]
        public string Caption { get; private set; }

        /// <summary>
        /// 条件設定画面の「標準」か「オプション」の表示位置切り替え判定
        /// </summary>
        [DataMember(Order = 105)]
        public bool IsOptionSetting { get; private set; }

        /// <summary>
        /// ヒント情報
        /// </summary>
        [DataMember(Order = 107)]
        public string HintDescription { get; private set; }

        /// <summary>
        /// 付随する条件グループ
        /// </summary>
        [DataMember(Order = 108)]
        public IEnumerable<ConditionGroup> OptionSettings { get; private set; }

        /// <summary>
        /// 軸間で共有する条件か
        /// </summary>
        [DataMember(Order = 111)]
        public bool IsShareAxis { get; private set; }

        public ObservableCollection<Condition> Conditions
        {
            get { return _conditions; }
            // AddConditions sets the collection through here, so each swap raises a change notice
            // for Conditions.
            protected set { Set(ref _conditions, value); }
        }

        public bool HasOptionSettings
        {
            // False for both a null and an empty OptionSettings; after deserialization a missing
            // value becomes empty.
            get { return OptionSettings != null && OptionSettings.Any(); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { Set(ref _isEnabled, value); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value); }
        }

        /// <summary>
        /// 条件に付け加えて表示するメッセージ
        /// </summary>
        public string AdditionalMessage
        {
            get { return _additionalMessage; }
            set { Set(ref _additionalMessage, value); }
        }

        /// <summary>
        /// 条件が固定されている理由
        /// </summary>
        public string ReasonOfFixedCondition
        {
            get { return _reasonOfFixedCondition; }
            set { Set(ref _reasonOfFixedCondition, value); }
        }

        /// <summary>
        /// 画面に選択の初期化を求める合図
        /// </summary>
        public bool ShouldInitialize
        {
            get { return _shouldInitialize; }
            set { Set(ref _shouldInitialize, value); }
        }

        /// <summary>
        /// Number of event registrations per option (by spec name); an option is watched while
        /// its count is above zero.
        /// </summary>
        protected Dictionary<string, int> RegisteredCountMap
        {
            get { return _registeredCountMap; }
        }

        public Condition GetCondition(string specName)
        {
            // Null when no option has the spec name; with duplicate names the first one is
            // returned.
            return Conditions.FirstOrDefault(c => c.Spec.SpecName == specName);
        }

        /// <summary>
        /// The spec name of the first selected option, or null when none is selected.
        /// </summary>
        public string TryGetSelectedSpecName()
        {
            return Conditions.FirstOrDefault(c => c.Value)?.Spec.SpecName;
        }

        #region 追加

        public void AddConditions(IEnumerable<decimal> values)
        {
            // Decimals go in as invariant text and are ordered numerically: 9, 10 and 2.5 end up
            // as 2.5, 9, 10, whereas text order would put 10 first.
            AddConditions(values.Select(v => v.ToInvariantString()), NumericOrder);
        }

        public void AddConditions(IEnumerable<int> values)
        {
            // Integers use invariant text so the spec names do not depend on the current culture,
            // and share the numeric order.
            AddConditions(values.Select(v => v.ToString(CultureInfo.InvariantCulture)), NumericOrder);
        }

        public void AddConditions(IEnumerable<string> values)
        {
            // No order key: new strings keep their input order and go after the existing options.
            AddConditions(values, null);
        }

        public void AddPowerSupplyVoltageConditions(IEnumerable<int> voltages)
        {
            // Voltages, temperatures and altitudes all use the integer overload and its numeric
            // order.
            AddConditions(voltages);
        }

        public void AddTemperatureConditions(IEnumerable<int> temperatures)
        {
            AddConditions(temperatures);
        }

        public void AddAltitudeConditions(IEnumerable<int> altitudes)
        {
            AddConditions(altitudes);
        }

        /// <summary>
        /// Gear ratios ("1/5") are ordered from the largest fraction to the smallest.
        /// </summary>
        public void AddGearRatioConditions(IEnumerable<string> ratios)
        {
            // The key is the negated parsed fraction, so ascending order puts the largest ratio
            // first; if "1/5" parses to 0.2 and "1/10" to 0.1, keys -0.2 and -0.1 put 1/5 first.
            // Text that does not parse gets key -1. All options are reordered, not only the new
            // ones.
            AddConditions(ratios, specName => -specName.ParseFraction().GetOr(() => decimal.One));
        }

        /// <summary>
        /// Adds the partner gear box option to the gear choices, once.
        /// </summary>
        public void AddPartnerMakerGearCondition()
        {
            // The option's display name is the constant itself; with no order key it goes last,
            // and a second call adds nothing because the spec name already exists.
            AddConditions(new[] { Condition.GearBoxByPartnerVendor }, null, Condition.GearBoxByPartnerVendor);
        }

        #endregion

        #region 生成

        /// <summary>
        /// 他社製ギヤボックスのベンダー選択グループ
        /// </summary>
        public static ConditionGroup CreateVendorConditionGroup(IEnumerable<Condition> conditions)
        {
            // The vendor and partner gear ratio groups share one builder that differs only in
            // category.
            return CreateSingleSelectionGroup(Vendor, conditions);
        }

        /// <summary>
        /// 他社製ギヤボックスの減速比選択グループ
        /// </summary>
        public static ConditionGroup CreateGearRatioByPartnerVendorConditionGroup(IEnumerable<Condition> conditions)
        {
            return CreateSingleSelectionGroup(GearRatioByPartnerVendor, conditions);
        }

        private static ConditionGroup CreateSingleSelectionGroup(string category, IEnumerable<Condition> conditions)
        {
            // Copies the options into a new collection; the initial selection given to the group
            // is the spec name of the first option with Value true, or null if none is.
            var list = new ObservableCollection<Condition>(conditions);
            return new SingleSelectionComboBoxGroup(
                ControlType.SingleComboBox,
                new GroupNameInfos(TransmissionMotorCommonSettings),
                category,
                false,
                string.Empty,
                new SingleSelectionOptions(list.FirstOrDefault(c => c.Value)?.Spec.SpecName),
                list,
                Enumerable.Empty<ConditionGroup>());
        }

        #endregion

        #region イベント

        /// <summary>
        /// Starts watching the options. Groups shared by several owners are registered once per
        /// owner and must be unregistered as often.
        /// </summary>
        public virtual void RegisterEvent()
        {
            // Counted even when the group has no options, so options added later still learn how
            // many registrations are active.
            _eventRegisteredCount++;
            foreach (var condition in Conditions)
            {
                int count;
                // A missing spec name leaves count at 0, so the handler is attached only on an
                // option's first registration; a group registered twice has count 2 and one
                // handler per option.
                RegisteredCountMap.TryGetValue(condition.Spec.SpecName, out count);
                if (count == 0)
                {
                    condition.PropertyChanged += OnConditionValueChanged;
                }
                RegisteredCountMap[condition.Spec.SpecName] = count + 1;
            }
        }

        public virtual void UnregisterEvent()
        {
            // Clamped at zero so extra unregistrations cannot make later added options start with
            // a negative count.
            if (_eventRegisteredCount > 0)
            {
                _eventRegisteredCount--;
            }
            foreach (var condition in Conditions)
            {
                int count;
                // Names never counted or already at zero are skipped. Only the step from 1 to 0
                // detaches: at count 2 a call leaves 1 and the handler stays, and the next call
                // removes it.
                if (RegisteredCountMap.TryGetValue(condition.Spec.SpecName, out count) && count > 0)
                {
                    RegisteredCountMap[condition.Spec.SpecName] = count - 1;
                    if (count == 1)
                    {
                        condition.PropertyChanged -= OnConditionValueChanged;
                    }
                }
            }
        }

        protected void OnConditionValueChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes count; IsEnabled changes do not raise the event. The sender is
            // the group, so a listener reads Conditions to see the new selection.
            if (e.PropertyName == nameof(Condition.Value))
            {
                ConditionValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Takes the group's state (on or off) and the selection of each option with the same spec
        /// name from the other group.
        /// </summary>
        public virtual void UpdateValue(ConditionGroup other)
        {
            // The enabled state is taken first; options are then matched by spec name, options the
            // other group lacks keep their Value, and the other group's extra options are ignored.
            // Each changed Value may raise ConditionValueChanged while the group is registered.
            IsEnabled = other.IsEnabled;
            foreach (var condition in Conditions)
            {
                var otherCondition = other.GetCondition(condition.Spec.SpecName);
                if (otherCondition != null)
                {
                    condition.Value = otherCondition.Value;
                }
            }
        }

        public virtual bool EqualSerializeData(object value)
        {
            var other = value as ConditionGroup;
            // Requires the same category, enabled state, and spec names and selections in the same
            // order, so equal options listed in another order differ; visibility, caption and
            // messages are not compared.
            return other != null
                && Category == other.Category
                && IsEnabled == other.IsEnabled
                && Conditions.Select(c => c.Spec.SpecName).SequenceEqual(other.Conditions.Select(c => c.Spec.SpecName))
                && Conditions.Select(c => c.Value).SequenceEqual(other.Conditions.Select(c => c.Value));
        }

        public IEnumerator<Condition> GetEnumerator()
        {
            // Enumerates the collection current at the call; AddConditions swaps it, so an
            // enumerator taken earlier keeps walking the old one.
            return Conditions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static decimal NumericOrder(string specName)
        {
            decimal value;
            // NumberStyles.Number also accepts a sign and thousands separators. Text that is not a
            // number gets decimal.MaxValue and sorts after every number; OrderBy is stable, so
            // such options keep their relative order.
            return specName.TryParseToInvariantDecimal(out value, NumberStyles.Number) ? value : decimal.MaxValue;
        }

        /// <summary>
        /// Adds an unselected option for each spec name the group does not have yet, then orders
        /// the options by the key when one is given.
        /// </summary>
        private void AddConditions(IEnumerable<string> specNames, Func<string, decimal> orderKey, string name = null)
        {
            // Distinct drops repeats in the input and the Where drops names the group already has,
            // so each spec name is added once; new options start unselected with the given name or
            // an empty one.
            var added = specNames
                .Distinct()
                .Where(specName => Conditions.All(c => c.Spec.SpecName != specName))
                .Select(specName => new Condition(new Specification(specName, null), name ?? string.Empty, false))
                .ToList();
            if (!added.Any())
            {
                // Nothing new means no reorder and no new collection, so the existing order and
                // references stay.
                return;
            }

            foreach (var condition in added)
            {
                // A new option is watched only if the group is registered now, and its count
                // equals the group's registration count so the same number of UnregisterEvent
                // calls detaches it; registered twice, it starts at 2.
                if (_eventRegisteredCount > 0)
                {
                    condition.PropertyChanged += OnConditionValueChanged;
                }
                RegisteredCountMap[condition.Spec.SpecName] = _eventRegisteredCount;
            }

            // Existing and new options are sorted together when a key is given, then copied into a
            // new collection set through Conditions.
            var all = Conditions.Concat(added);
            if (orderKey != null)
            {
                all = all.OrderBy(c => orderKey(c.Spec.SpecName));
            }
            Conditions = new ObservableCollection<Condition>(all.ToList());
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            // Runs before members are read; data contract deserialization skips initializers and
            // constructors, so the defaults are set here and a stored IsEnabled or IsVisible value
            // then overrides them.
            _isEnabled = true;
            _isVisible = true;
            _additionalMessage = string.Empty;
            _reasonOfFixedCondition = string.Empty;
            // A fresh map means no option counts as registered after loading.
            _registeredCountMap = new Dictionary<string, int>();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Stored data without options or option settings leaves these null; empty values keep
            // enumeration, GetCondition and HasOptionSettings working.
            if (_conditions == null)
            {
                _conditions = new ObservableCollection<Condition>();
            }
            if (OptionSettings == null)
            {
                OptionSettings = Enumerable.Empty<ConditionGroup>();
            }
        }
    }
}
