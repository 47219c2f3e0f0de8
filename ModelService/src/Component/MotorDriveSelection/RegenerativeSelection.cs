/*
 * Models the regenerative option choices: resistor, power regenerative converter, simple converter
 * and multifunction converter. Each is a single-selection group whose candidate models are rebuilt
 * from the selected series and the power supply voltage. RegenerativeOptionSetting holds the four
 * groups and forwards Initialize, Reset, UpdateValue and equality checks to each one. A group only
 * rebuilds its conditions after Initialize has given it a PowerSupply. From then on it rebuilds
 * them whenever the series or the supply voltage changes. Series lists come from
 * ApplicationInfo.RegenerativeOptionSeriesList, keyed by option category and MultiAxisType.
 */
using GalaSoft.MvvmLight.CommandWpf;
using ModelService.Component.MModel;
using ModelService.Component.Project;
using SyneRia;
using SyneRia.CustomAttribute;
using SyneRia.Extensions;
using BrareTraService.MMvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace ModelService.Component.MotorDriveSelection
{
    [DataContract(Namespace = "")]
    public class RegenerativeOptionGroup : SingleSelectionComboBoxGroup
    {
        public RegenerativeOptionGroup(ControlType controlName, GroupNameInfos groupNameInfos, string category, bool isOptionSetting, string hintDescription,
            SingleSelectionOptions singleSelectionOptions, IEnumerable<string> seriesList, string seriesSelectedValue, ObservableCollection<Condition> condition, IEnumerable<ConditionGroup> optionSettings, bool isShareAxis = false, bool isEnabled = true)
            : base(controlName, groupNameInfos, category, isOptionSetting, hintDescription, singleSelectionOptions, condition, optionSettings, isShareAxis, isEnabled)
        {
            SeriesList = seriesList;
            // The field is written directly so that construction does not run the setter, which
            // would call UpdateConditions.
            _seriesSelectedValue = seriesSelectedValue;
        }

        /// <summary>
        /// Auto is always the name of the first condition built by GetConditions. Builtin is added
        /// only when the series is InternalBrake.
        /// </summary>
        public static string Auto => "Auto";

        public static string Builtin => "Builtin";

        public static string InternalBrake => "InternalBrake";

        private IEnumerable<string> _seriesList;
        [DataMember(Order = 2)]
        public IEnumerable<string> SeriesList
        {
            get { return _seriesList; }
            private set { Set(ref _seriesList, value); }
        }

        private string _seriesSelectedValue;
        [DataMember(Order = 3)]
        [NullableMember("回生オプションの初期状態ではこの値をnullとしているため")]
        public string SeriesSelectedValue
        {
            get { return _seriesSelectedValue; }
            set
            {
                // Conditions are rebuilt only when Set reports a change and the new value is
                // non-null. Assigning null leaves the current Conditions in place.
                if (Set(ref _seriesSelectedValue, value))
                {
                    if (_seriesSelectedValue != null)
                    {
                        UpdateConditions();
                    }
                }
            }
        }

        /// <summary>
        /// Example: with Auto selected and conditions Auto, A and B where Auto and A are checked,
        /// this yields A. Otherwise it yields just the selected value, and a disabled group yields
        /// nothing. The Auto branch is a deferred query, so it reflects check states at enumeration
        /// time.
        /// </summary>
        public IEnumerable<string> CandidateOptions
        {
            get
            {
                if (IsEnabled)
                {
                    if (SingleSelectionOptions.SelectedValue == Auto)
                    {
                        return Conditions.Where(c => c.Value).Select(v => v.Spec.SpecName).Where(v => v != Auto);
                    }
                    else
                    {
                        return new[] { SingleSelectionOptions.SelectedValue };
                    }
                }
                else
                {
                    return Enumerable.Empty<string>();
                }
            }
        }

        private bool _isExpandedOptionSettings;
        public bool IsExpandedOptionSettings
        {
            get { return _isExpandedOptionSettings; }
            set { Set(ref _isExpandedOptionSettings, value); }
        }

        public IEnumerable<string> SelectedConnectionModeSelection => OptionSettings.GetValidSpecName(ConditionGroup.ConnectionModeSelection);
        public IEnumerable<string> SelectedHarmonicSuppression => OptionSettings.GetValidSpecName(ConditionGroup.HarmonicSuppression);
        public IEnumerable<string> SelectedTemperatureDeratingSelection => OptionSettings.GetValidSpecName(ConditionGroup.TemperatureDeratingSelection);

        private ConditionGroup _connectionModeSelectionCondition;
        /// <summary>
        /// Resolved once and cached. Single throws if OptionSettings has zero or several entries of
        /// this category.
        /// </summary>
        public ConditionGroup ConnectionModeSelectionCondition => _connectionModeSelectionCondition ?? (_connectionModeSelectionCondition = OptionSettings.Single(option => option.Category == ConditionGroup.ConnectionModeSelection));

        private VoltageRangeTextBoxForFRXCGroup _voltageRageTextBox;
        /// <summary>
        /// Also cached. The cast throws if the matching option is not a
        /// VoltageRangeTextBoxForFRXCGroup.
        /// </summary>
        public VoltageRangeTextBoxForFRXCGroup VoltageRageTextBox => _voltageRageTextBox ?? (_voltageRageTextBox = (VoltageRangeTextBoxForFRXCGroup)OptionSettings.Single(option => option.Category == ConditionGroup.PowerSupplyVoltageFRXC));

        private PowerSupply PowerSupply { get; set; }
        private MultiAxisType SystemType { get; set; }
        private bool IsBoostTypeSimpleConverter { get; set; }
        /// <summary>
        /// Counts Initialize calls made with isCallByAxisSetting. It keeps the voltage handler
        /// attached once, and it is the value stored per condition in RegisteredCountMap.
        /// </summary>
        private int RegisteredCount { get; set; }

        public void Initialize(PowerSupply powerSupply, GroupCategory category, bool isCallByAxisSetting)
        {
            // Stored first because UpdateConditions, reached through Reset or the series setter
            // below, returns early while PowerSupply is null.
            PowerSupply = powerSupply;
            if (isCallByAxisSetting)
            {
                // Only the first registration subscribes, so repeated initialization never
                // attaches the voltage handler twice.
                if (RegisteredCount == 0)
                {
                    PowerSupply.Voltage.ConditionValueChanged += OnVoltageChanged;
                    RegisteredCount++;
                }
                else
                {
                    RegisteredCount++;
                }
            }
            if (category.ParentType == ParentType.None)
            {
                SystemType = category.Type;
            }
            else
            {
                // A group nested under a parent takes its system type from the parent category.
                SystemType = category.ParentType.ConvertToMultiAxisType();
            }
            IsBoostTypeSimpleConverter = category.IsBoostTypeSimpleConverter;

            if (SeriesSelectedValue == null)
            {
                // Null means no series has been chosen yet. Reset picks the first series for this
                // system type and builds the conditions.
                Reset();
            }
            else if (String.IsNullOrEmpty(SeriesSelectedValue) && SeriesList.Any())
            {
                // An empty value is replaced by the first entry of the current list, and the
                // setter then rebuilds conditions. This uses the list held before the refresh on
                // the next line.
                SeriesSelectedValue = SeriesList.First();
            }
            SeriesList = GetSeriesList(Category, SystemType);
            if (HasOptionSettings)
            {
                VoltageRageTextBox.UpdateVoltageRangeTextBox(PowerSupply, false);
            }
        }

        public IEnumerable<MultifunctionConverterInfo> FilteringMultifunctionConverter(IEnumerable<MultifunctionConverterInfo> converterInfoList)
        {
            return PeripheralHelper.FilteringMultifunctionConverter(converterInfoList, CandidateOptions, SelectedConnectionModeSelection, SelectedHarmonicSuppression, SelectedTemperatureDeratingSelection, VoltageRageTextBox.LowerVoltage, VoltageRageTextBox.UpperVoltage);
        }

        private void OnVoltageChanged(object sender, EventArgs e)
        {
            UpdateConditions();
        }

        public override void UnregisterEvent()
        {
            // The handler is detached only when a single registration remains. Otherwise the count
            // is just decremented.
            if (RegisteredCount == 1)
            {
                PowerSupply.Voltage.ConditionValueChanged -= OnVoltageChanged;
            }
            else
            {
                RegisteredCount--;
            }
            base.UnregisterEvent();
        }

        /// <summary>
        /// UpdateSeriesList may already rebuild conditions through the setter. The explicit call
        /// still covers an unchanged series, where Set returns false, and a null series.
        /// </summary>
        public void Reset()
        {
            UpdateSeriesList();
            UpdateConditions();
        }

        private void UpdateSeriesList()
        {
            SeriesList = GetSeriesList(Category, SystemType);
            SeriesSelectedValue = SeriesList.FirstOrDefault();
        }

        private void UpdateConditions()
        {
            if (PowerSupply == null) { return; }
            // With a series selected, the first condition is Auto, so Auto becomes the selection
            // and every condition is checked. With a null series the list is empty and the
            // selection becomes null.
            Conditions = GetConditions(SeriesSelectedValue, PowerSupply.Voltage);
            SingleSelectionOptions.SelectedValue = Conditions.FirstOrDefault()?.Spec.SpecName;
            if (SingleSelectionOptions.SelectedValue == Auto)
            {
                foreach (var condition in Conditions)
                {
                    condition.Value = true;
                }
            }
            if (HasOptionSettings)
            {
                VoltageRageTextBox.UpdateVoltageRangeTextBox(PowerSupply, false);
                UpdateOptionEnabled();
            }
        }

        private static IEnumerable<string> GetSeriesList(string category, MultiAxisType systemType)
        {
            // Throws NotImplementedException for any other category. The dictionary indexer throws
            // if systemType has no entry.
            if (category == RegenerativeResistor)
            {
                return ApplicationInfo.RegenerativeOptionSeriesList.RegenerativeResistorSeriesList[systemType];
            }
            else if (category == PowerRegenerativeConverter)
            {
                return ApplicationInfo.RegenerativeOptionSeriesList.PowerRegenerativeConverterSeriesList[systemType];
            }
            else if (category == SimpleConverter)
            {
                return ApplicationInfo.RegenerativeOptionSeriesList.SimpleConverterSeriesList[systemType];
            }
            else if (category == MultifunctionConverter)
            {
                return ApplicationInfo.RegenerativeOptionSeriesList.MultifunctionConverterSeriesList[systemType];
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        private ObservableCollection<Condition> GetConditions(string selectedSeries, ConditionGroup voltage)
        {
            // Handlers on the old conditions are detached and the map is cleared before
            // replacement, so discarded conditions stop raising OnConditionValueChanged.
            foreach (var condition in Conditions)
            {
                condition.PropertyChanged -= OnConditionValueChanged;
            }

            RegisteredCountMap.Clear();

            if (selectedSeries == null)
            {
                // This returns before anything is subscribed, leaving RegisteredCountMap empty.
                return new ObservableCollection<Condition>();
            }
            // The selected voltage spec name must parse as an integer. Int32.Parse throws for null
            // or non-numeric text.
            var voltageCode = voltage.TryGetSelectedSpecName();

            ObservableCollection<Condition> conditions = new ObservableCollection<Condition>();
            // Order matters: Auto first, then Builtin for InternalBrake only, then the model names
            // for this series, voltage and boost flag.
            conditions.Add(new AutoSelectCondition(new Specification(Auto, null), String.Empty, false));
            if (selectedSeries == InternalBrake)
            {
                conditions.Add(new AutoSelectCondition(new Specification(Builtin, null), String.Empty, false));
            }

            foreach (var modelName in ApplicationInfo.GetRegenerativeOptionModelNameList(selectedSeries, Int32.Parse(voltageCode), IsBoostTypeSimpleConverter))
            {
                conditions.Add(new Condition(new Specification(modelName, null), String.Empty, false));
            }
            
            foreach (var condition in conditions)
            {
                // Each new condition is subscribed and recorded in RegisteredCountMap under its
                // spec name, paired with the current RegisteredCount.
                condition.PropertyChanged += OnConditionValueChanged;
                ((ICollection<KeyValuePair<string, int>>)RegisteredCountMap).Add(new KeyValuePair<string, int>(condition.Spec.SpecName, RegisteredCount));
            }

            return conditions;
        }

        public void UpdateOptionEnabled()
        {
            if (!HasOptionSettings) { return; }
            // Option settings are usable only when at least one real model, not just Auto, is
            // listed.
            var isConditionExist = Conditions.Any(condition => condition.Spec.SpecName != Auto);

            foreach (var option in OptionSettings)
            {
                option.IsEnabled = isConditionExist;
            }

            if (isConditionExist)
            {
                var selectedModes = SelectedConnectionModeSelection;
                // Harmonic suppression and all its conditions are disabled when IsSingle holds for
                // the selected connection modes and they contain PowerRegenerationMode2. Otherwise
                // they are enabled.
                var isHarmonicSuppressionEnabled = !(selectedModes.IsSingle() && selectedModes.Contains("PowerRegenerationMode2"));
                var harmonicSupperession = OptionSettings.Single(option => option.Category == ConditionGroup.HarmonicSuppression);
                harmonicSupperession.IsEnabled = isHarmonicSuppressionEnabled;
                foreach (var condition in harmonicSupperession.Conditions)
                {
                    condition.IsEnabled = isHarmonicSuppressionEnabled;
                }
            }
        }

        public override void UpdateValue(ConditionGroup other)
        {
            // other must be a RegenerativeOptionGroup. The series is copied first so that its
            // setter rebuilds Conditions before base.UpdateValue copies the selection onto them.
            // Option enablement is then recomputed from the result.
            var otherValue = other as RegenerativeOptionGroup;
            SeriesSelectedValue = otherValue.SeriesSelectedValue;
            base.UpdateValue(other);
            UpdateOptionEnabled();
        }

        public override bool EqualSerializeData(object value)
        {
            var other = value as RegenerativeOptionGroup;
            // Besides the base data, the series list must match in order and the selected series
            // must be equal.
            return other != null && base.EqualSerializeData(other) && SeriesList.SequenceEqual(other.SeriesList) && SeriesSelectedValue == other.SeriesSelectedValue;
        }
    }
    
    /// <summary>
    /// Holds one dictionary per option category, mapping each MultiAxisType to its series names.
    /// GetSeriesList reads it.
    /// </summary>
    [DataContract(Namespace = "")]
    public class RegenerativeOptionSeriesList
    {
        public RegenerativeOptionSeriesList(IDictionary<MultiAxisType, IEnumerable<string>> regenerativeResistorSeriesList, IDictionary<MultiAxisType, IEnumerable<string>> powerRegenerativeConverterSeriesList, IDictionary<MultiAxisType, IEnumerable<string>> simpleConverterSeriesList, IDictionary<MultiAxisType, IEnumerable<string>> multifunctionConverterSeriesList)
        {
            RegenerativeResistorSeriesList = regenerativeResistorSeriesList;
            PowerRegenerativeConverterSeriesList = powerRegenerativeConverterSeriesList;
            SimpleConverterSeriesList = simpleConverterSeriesList;
            MultifunctionConverterSeriesList = multifunctionConverterSeriesList;
        }

        [DataMember(Order = 1)]
        public IDictionary<MultiAxisType, IEnumerable<string>> RegenerativeResistorSeriesList { get; private set; }

        [DataMember(Order = 2)]
        public IDictionary<MultiAxisType, IEnumerable<string>> PowerRegenerativeConverterSeriesList { get; private set; }

        [DataMember(Order = 3)]
        public IDictionary<MultiAxisType, IEnumerable<string>> SimpleConverterSeriesList { get; private set; }

        [DataMember(Order = 3)]
        public IDictionary<MultiAxisType, IEnumerable<string>> MultifunctionConverterSeriesList { get; private set; }
    }

    /// <summary>
    /// Groups the four regenerative option groups with the manual-setting flag as one serializable
    /// unit.
    /// </summary>
    [DataContract(Namespace = "")]
    public class RegenerativeOptionSetting : SerializableObservableObject, ISerializeDataEquatable
    {
        private bool _isManualSetting;
        public RegenerativeOptionSetting()
        {
            IsManualSetting = false;
            // The default groups come from the initial drive condition group list for "BallScrew".
            var groupList = ApplicationInfo.GetInitialDriveConditionGroupList("BallScrew");
            RegenerativeResistor = groupList.RegenerativeResistorCondition;
            PowerRegenerativeConverter = groupList.PowerRegenerativeConverterCondition;
            SimpleConverter = groupList.SimpleConverterCondition;
            MultifunctionConverter = groupList.MultifunctionConverterCondition;
        }

        public RegenerativeOptionSetting(bool isManual, RegenerativeOptionGroup resistor, RegenerativeOptionGroup commonConv, RegenerativeOptionGroup simpleConv, RegenerativeOptionGroup multifunctionConv)
        {
            IsManualSetting = isManual;
            RegenerativeResistor = resistor;
            PowerRegenerativeConverter = commonConv;
            SimpleConverter = simpleConv;
            MultifunctionConverter = multifunctionConv;
        }

        [DataMember(Order = 1)]
        public bool IsManualSetting
        {
            get { return _isManualSetting; }
            set { Set(ref _isManualSetting, value); }
        }
        [DataMember(Order = 2)]
        public RegenerativeOptionGroup RegenerativeResistor { get; private set; }

        [DataMember(Order = 3)]
        public RegenerativeOptionGroup PowerRegenerativeConverter { get; private set; }

        [DataMember(Order = 4)]
        public RegenerativeOptionGroup SimpleConverter { get; private set; }
        
        [DataMember(Order = 5)]
        public RegenerativeOptionGroup MultifunctionConverter { get; private set; }
        
        public void Initialize(PowerSupply powerSupply, GroupCategory category, bool isCallByAxisSetting)
        {
            // All four groups share the same supply and category. Each registers its own voltage
            // handler when called by axis setting.
            RegenerativeResistor.Initialize(powerSupply, category, isCallByAxisSetting);
            PowerRegenerativeConverter.Initialize(powerSupply, category, isCallByAxisSetting);
            SimpleConverter.Initialize(powerSupply, category, isCallByAxisSetting);
            MultifunctionConverter.Initialize(powerSupply, category, isCallByAxisSetting);
            if (category.Type == MultiAxisType.MultifunctionConverter)
            {
                // For a multifunction converter system, connection mode choices are locked and the
                // option settings are shown expanded.
                MultifunctionConverter.ConnectionModeSelectionCondition.Conditions.ForEach(condition => condition.IsEnabled = false);
                MultifunctionConverter.IsExpandedOptionSettings = true;
            }

            // An enabled FRXC selection in the power regenerative converter group is moved to the
            // multifunction converter group. The former is disabled, the latter enabled, and the
            // selected value copied.
            if (PowerRegenerativeConverter.SeriesSelectedValue == PeripheralHelper.SeriesNameFRXC &&
                PowerRegenerativeConverter.IsEnabled)
            {
                var singleSelectionValue = PowerRegenerativeConverter.SingleSelectionOptions.SelectedValue;
                PowerRegenerativeConverter.IsEnabled = false;
                MultifunctionConverter.IsEnabled = true;
                MultifunctionConverter.SingleSelectionOptions.SelectedValue = singleSelectionValue;
                if (singleSelectionValue != RegenerativeOptionGroup.Auto)
                {
                    // A concrete model checks only the condition with the same spec name. With
                    // Auto, the existing check states are kept.
                    foreach (var condition in MultifunctionConverter)
                    {
                        condition.Value = condition.Spec.SpecName == singleSelectionValue;
                    }
                }
            }
        }

        public void Reset(IEnumerable<ConditionGroup> defaultOptionSetting, PowerSupply powerSupply)
        {
            IsManualSetting = false;
            RegenerativeResistor.Reset();
            PowerRegenerativeConverter.Reset();
            SimpleConverter.Reset();
            MultifunctionConverter.Reset();
            // Only the multifunction converter's option settings are restored. Each takes the
            // default with the same category, and options with no default are left as they are.
            // SingleOrDefault throws if defaults repeat a category.
            foreach (var option in MultifunctionConverter.OptionSettings)
            {
                var defaultOption = defaultOptionSetting.SingleOrDefault(otherOption => otherOption.Category == option.Category);
                if (defaultOption != null)
                {
                    // The FRXC voltage range is recalculated from the power supply rather than
                    // copied from the default.
                    if (defaultOption.Category != ConditionGroup.PowerSupplyVoltageFRXC)
                    {
                        option.UpdateValue(defaultOption);
                    }
                    else
                    {
                        ((VoltageRangeTextBoxForFRXCGroup)option).UpdateVoltageRangeTextBox(powerSupply, true);
                    }
                }
            }
            // Enablement is recomputed after restoring options, since the connection mode may have
            // changed.
            MultifunctionConverter.UpdateOptionEnabled();
        }

        public void UpdateValue(RegenerativeOptionSetting other)
        {
            // Copies the manual flag, then each group from its counterpart. other and each of its
            // groups must be non-null.
            IsManualSetting = other.IsManualSetting;
            RegenerativeResistor.UpdateValue(other.RegenerativeResistor);
            PowerRegenerativeConverter.UpdateValue(other.PowerRegenerativeConverter);
            SimpleConverter.UpdateValue(other.SimpleConverter);
            MultifunctionConverter.UpdateValue(other.MultifunctionConverter);
        }
        
        public bool EqualSerializeData(Object value)
        {
            var other = value as RegenerativeOptionSetting;
            // Equal only when the manual flag and all four groups compare equal by their
            // serialized data.
            return other != null && IsManualSetting == other.IsManualSetting &&
                RegenerativeResistor.EqualSerializeData(other.RegenerativeResistor) && PowerRegenerativeConverter.EqualSerializeData(other.PowerRegenerativeConverter) && SimpleConverter.EqualSerializeData(other.SimpleConverter) && MultifunctionConverter.EqualSerializeData(other.MultifunctionConverter);
        }

        protected override void ConvertOldProject()
        {
            // Data without a simple converter group gets the default one from the "BallScrew"
            // list.
            if (SimpleConverter == null)
            {
                SimpleConverter = ApplicationInfo.GetInitialDriveConditionGroupList("BallScrew").SimpleConverterCondition;
            }
        }
    }
}
