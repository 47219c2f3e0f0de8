/*
 * Shows a multi-axis group's calculation result: a chart against time of output, plus current for
 * multifunction converters, together with energy-saving information for the selected result item.
 * Initialize must run first, because YItems, the visibility flags and the chart conversion all
 * read the stored group setting; Initialize also chooses the message key by group category.
 * Energy-saving data comes from the selected item's lazy value. For simple converters it is
 * computed on demand by CreateEnergySavingInfo on a worker task, and until then EnergySavingInfos
 * shows calculating, error or uncalculated placeholders. Both commands start that computation, and
 * the process command also sends a message afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using ModelService;
using ModelService.Calculation;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using ModelService.Component.UnitSetting;
using BrareTraService.Chart;
using Views.Project;

namespace Views.Result.ViewModel
{
    [DataContract(Namespace = "")]
    public class GroupResultDetailViewModel : ResultDetailViewModelAbs<GroupResultItem>
    {
        /// <summary>
        /// Filled on the first read of YItems and reused afterwards, so it reflects the group
        /// category at that moment.
        /// </summary>
        private IEnumerable<SpecificationType> _yItems;

        /// <summary>
        /// Set by Initialize; every member that reads it assumes that call has already happened.
        /// </summary>
        private MAxisGroupSetting GroupSetting { get; set; }

        protected override ResultListInfo ResultListInfo
        {
            get { return ApplicationInfo.GroupResultListInfo; }
        }

        protected override SpecificationType XItem
        {
            get { return SpecificationType.Time; }
        }

        protected override IEnumerable<SpecificationType> YItems
        {
            get
            {
                // A multifunction converter plots output and current; every other type plots only
                // output.
                if (_yItems == null)
                {
                    if (GroupSetting.GroupCategory.Type == MultiAxisType.MultifunctionConverter)
                    {
                        _yItems = new SpecificationType[] { SpecificationType.Output, SpecificationType.Current };
                    }
                    else
                    {
                        _yItems = new SpecificationType[] { SpecificationType.Output };
                    }
                }
                return _yItems;
            }
        }

        private RelayCommand _showCalculationProcessCommand;
        public RelayCommand ShowCalculationProcessCommand
        {
            get
            {
                if (_showCalculationProcessCommand == null)
                {
                    // Starts the computation, then sends true on the default messenger under the
                    // token "GroupResultDetailViewModel" for any recipient registered with it.
                    _showCalculationProcessCommand = new RelayCommand(() =>
                    {
                        CreateEnergySavingInfo();
                        Messenger.Default.Send(true, typeof(GroupResultDetailViewModel).Name);
                    });
                }
                return _showCalculationProcessCommand;
            }
        }

        public string EnergySavingMessage { get; private set; }
        
        /// <summary>
        /// For simple converters the lazy value is read here only once it already exists, so this
        /// getter never starts the computation itself. Before that it returns a calculating
        /// placeholder, error placeholders after a failed run, or uncalculated placeholders. Other
        /// categories read the lazy value directly.
        /// </summary>
        public IEnumerable<EnergySavingInfo> EnergySavingInfos
        {
            get
            {
                if (SelectedItem != null)
                {
                    if (IsShowCalclateButton)
                    {
                        if (IsCalculatedEnergySavingInfos)
                        {
                            if (SelectedItem.EnergySavingInfos.IsValueCreated)
                            {
                                return SelectedItem.EnergySavingInfos.Value;
                            }
                            // The flag is set before the worker finishes, so this placeholder
                            // covers the time in between.
                            return MultiAxisCalculationHelper.CreateCalculatingInfos();
                        }
                        else
                        {
                            if (HasCalculationError)
                            {
                                return MultiAxisCalculationHelper.CreateErrorInfos();
                            }
                            return MultiAxisCalculationHelper.CreateUncalculatedInfos();
                        }
                    }
                    else
                    {
                        return SelectedItem.EnergySavingInfos.Value;
                    }
                }
                else
                {
                    return Enumerable.Empty<EnergySavingInfo>();
                }
            }
        }

        private RelayCommand _calculateEnergySavingCommand;
        public RelayCommand CalculateEnergySavingCommand
        {
            get
            {
                if (_calculateEnergySavingCommand == null)
                {
                    _calculateEnergySavingCommand = new RelayCommand(() => CreateEnergySavingInfo());
                }
                return _calculateEnergySavingCommand;
            }
        }
        
        public bool IsShowCalclateButton
        {
            // The calculate button and the on-demand computation apply only to simple converters.
            get { return GroupSetting.GroupCategory.IsSimpleConverter; }
        }

        private bool _isCalculating;
        public bool IsCalculating
        {
            get { return _isCalculating; }
            set
            {
                // IsEnabledCalculateButton depends on this flag and is re-raised with it.
                Set(ref _isCalculating, value);
                RaisePropertyChanged("IsEnabledCalculateButton");
            }
        }

        private bool _isCalculatedEnergySavingInfos;
        public bool IsCalculatedEnergySavingInfos
        {
            get { return _isCalculatedEnergySavingInfos; }
            set
            {
                // Both EnergySavingInfos and the button state depend on this flag, so both are
                // re-raised.
                Set(ref _isCalculatedEnergySavingInfos, value);
                RaisePropertyChanged("EnergySavingInfos");
                RaisePropertyChanged("IsEnabledCalculateButton");
            }
        }

        public bool IsEnabledCalculateButton
        {
            get
            {
                // Enabled only when the selected item is keyed as a simple converter, no
                // calculation is running, and none of its components uses another company's motor.
                // An empty component list passes the All check.
                if (SelectedItem != null)
                {
                    var key = SelectedItem.MotorizeKey as MotorizeKeySimpleConverter;
                    if(key != null)
                    {
                        if(IsCalculating == false)
                        {
                            return key.Components.All(compo => compo.IsUsedOtherCompanyMotor == false);
                        }
                    }
                }
                return false;
            }
        }

        public bool IsShowEnergySaving
        {
            get { return GroupSetting.IsParent; }
        }

        public bool IsShowEnergySavingChildGroupMsg {
            get { return GroupSetting.GroupCategory.IsChildGroup; }
        }

        public string ChildGroupMessage
        {
            // Appends the parent group name to the message key, separated by a backtick.
            get { return "@MSG_EnergySavingOfChildGroup`" + GroupSetting.ParentGroupName; }
        }

        public bool HasCalculationError { get; set; }

        public void Initialize(MAxisGroupSetting groupSetting)
        {
            // Stored before anything else so that the members reading GroupSetting have it.
            GroupSetting = groupSetting;

            Initialize(MAxisGroupSetting.GetWaveCaption, MAxisGroupSetting.GetSpecificationUnitType, 
                groupSetting.GroupUnitList, groupSetting.WaveDisplaySettings);
            // The checks run in order and the first match wins, so a group that is both a power
            // regeneration converter and a multi-axis drive gets ConverterMessage.
            if(groupSetting.GroupCategory.IsPowerRegenerationConverter)
            {
                EnergySavingMessage = "ConverterMessage";
            }
            else if(groupSetting.GroupCategory.IsMultiAxisDrive)
            {
                EnergySavingMessage = "AmplifierMessage";
            }
            else if(groupSetting.GroupCategory.IsSimpleConverter)
            {
                EnergySavingMessage = "SimpleConverterMessage";
            }
            else if(groupSetting.GroupCategory.Type == MultiAxisType.MultifunctionConverter)
            {
                EnergySavingMessage = "MultifunctionConverterMessage";
            }
            else
            {
                // Null when none of the listed categories match.
                EnergySavingMessage = null;
            }
        }
        

        protected override WaveCaption CreateWaveCaption(SpecificationType type)
        {
            // Output is captioned in kW and current in A, matching the units CreateChartPoints
            // converts to; other types use the base caption.
            switch (type)
            {
                case SpecificationType.Output:
                    return WaveCaptionHelper.CreateWaveCaption("Output", "kW");
                case SpecificationType.Current:
                    return WaveCaptionHelper.CreateWaveCaption("Current", "A");
                default:
                    return base.CreateWaveCaption(type);
            }
        }

        protected override IEnumerable<Point> CreateChartPoints(SpecificationType type, StandardValuePoints points)
        {
            // Points come in standard values. The x axis uses the unit the system selected for the
            // time specification, and the y values are converted below to kW or A.
            IUnit unit = UnitInfoHelper.GetUnitType(GroupSetting.GroupUnitList, MAxisGroupSetting.GetSpecificationUnitType(XItem)).SystemSelectedUnit;

            switch (type)
            {
                case SpecificationType.Output:
                    return StandardValuePointHelper.ConvertFromStandardValuePoints(points, unit,
                        UnitInfoHelper.GetUnitType(GroupSetting.GroupUnitList, UnitUtility.UnitType.Power).GetUnit("kW"));
                case SpecificationType.Current:
                    return StandardValuePointHelper.ConvertFromStandardValuePoints(points, unit,
                        UnitInfoHelper.GetUnitType(GroupSetting.GroupUnitList, UnitUtility.UnitType.Current).GetUnit("A"));
                default:
                    return base.CreateChartPoints(type, points);
            }
        }

        private void CreateEnergySavingInfo()
        {
            // The flags are set on the calling thread before the task starts, so the calculating
            // placeholder appears at once.
            HasCalculationError = false;
            IsCalculating = true;
            IsCalculatedEnergySavingInfos = true;
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    // Reading the lazy Value runs the computation on the worker thread; the result
                    // is cached in the lazy instance, not in this local.
                    var info = SelectedItem.EnergySavingInfos.Value;
                    IsCalculating = false;
                    // Re-raised so the now-created value is read in place of the placeholder.
                    RaisePropertyChanged("EnergySavingInfos");
                }
                catch
                {
                    // The error flag is set before IsCalculatedEnergySavingInfos goes false,
                    // because that setter raises EnergySavingInfos, which then reads this flag to
                    // choose the error placeholders.
                    HasCalculationError = true;
                    IsCalculating = false;
                    IsCalculatedEnergySavingInfos = false;
                    RaisePropertyChanged("EnergySavingInfos");
                }
            });
        }
    }
}
