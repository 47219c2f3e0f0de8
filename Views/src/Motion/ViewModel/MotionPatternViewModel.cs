using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.CommandWpf;
using ModelService;
using ModelService.Calculation;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.Motion;
using ModelService.Component.Motion.Import;
using ModelService.Component.Project;
using ModelService.Component.Unit;
using SyneRia.Extensions;
using BrareTra.UIKit;
using Views.Common;

namespace Views.Motion.ViewModel
{
    /// <summary>
    /// 運転パターンの選定ステップのビューモデル。
    /// The motion pattern and the display settings of its section list are data members; the
    /// list, the copy and paste manager and the handlers are built again after loading.
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotionPatternViewModel : SubViewModelBase
    {
        #region Constants and Fields

        private MotionPanel _selectedPanel;
        private SectionListSetting _sectionListSetting;
        private CopyPasteManager _copyPasteManager;
        private LoadMechanism _loadMechanism;
        private string _sectionOperationError;
        private RelayCommand<SectionType> _addSectionCommand;
        private RelayCommand<ToolBarItem> _toolBarCommand;
        private PointDataRequestMessenger _pointDataRequestMessenger;
        private SectionType _importSectionType;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The motion pattern is created by Initialize for the mechanism of the axis.
        /// </summary>
        public MotionPatternViewModel()
        {
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the motion step is shown again for the axis.
        /// </summary>
        public event EventHandler CurrentStepChanged;

        #endregion

        #region Public Properties

        public override SelectionStep SelectionStep
        {
            get { return SelectionStep.MotionPattern; }
        }

        /// <summary>
        /// 必須項目かどうか
        /// </summary>
        public override bool IsRequiredSetting { get { return true; } }

        [DataMember(Order = 1)]
        public MotionPattern MotionPattern { get; private set; }

        /// <summary>
        /// 表示条件一覧の表示設定
        /// </summary>
        [DataMember(Order = 2)]
        public SectionListDisplaySettings SectionListDisplaySettings { get; private set; }

        /// <summary>
        /// 表の設定
        /// Built when first asked for, after Initialize.
        /// </summary>
        public SectionListSetting SectionListSetting
        {
            get
            {
                return _sectionListSetting ?? (_sectionListSetting = new SectionListSetting(SectionListDisplaySettings, MotionPattern.SectionManager, _loadMechanism.GetSpecificationName));
            }
        }

        /// <summary>
        /// Built when first asked for, after Initialize.
        /// </summary>
        public CopyPasteManager CopyPasteManager
        {
            get { return _copyPasteManager ?? (_copyPasteManager = new CopyPasteManager(this)); }
        }

        /// <summary>
        /// 選択されているパネル
        /// </summary>
        public MotionPanel SelectedPanel
        {
            get { return _selectedPanel; }
            set { Set(ref _selectedPanel, value); }
        }

        /// <summary>
        /// 総点数
        /// </summary>
        public int Count { get { return MotionPattern.SectionManager.TotalCount; } }

        public AppVersion CompatibleVersion { get { return MotionPattern.SectionManager.CompatibleVersion; } }

        /// <summary>
        /// A pattern is complete when it has a section and no error.
        /// </summary>
        public override bool IsSettingComplete { get { return !MotionPattern.HasError && !MotionPattern.SectionManager.IsEmpty; } }

        public bool HasErrors { get { return MotionPattern.HasError; } }

        /// <summary>
        /// 追加できるセクションの種類
        /// </summary>
        public IEnumerable<SectionType> AddableSectionTypes
        {
            get
            {
                var types = new[] { SectionType.Trapezoid, SectionType.Triangle, SectionType.AccelDecel, SectionType.ConstantSpeed, SectionType.CsvFile, SectionType.LogViewerFile };
                return MotionPattern.MechanismType == MechanismType.WinderUnwinder ? types.Concat(new[] { SectionType.WinderUnwinder }) : types;
            }
        }

        /// <summary>
        /// The error of the last section operation that failed, as a caption key; empty when the
        /// last one succeeded.
        /// </summary>
        public string SectionOperationError
        {
            get { return _sectionOperationError; }
            private set { Set(ref _sectionOperationError, value); }
        }

        /// <summary>
        /// セクション追加コマンド
        /// A file section is added with the points read from the file.
        /// </summary>
        public RelayCommand<SectionType> AddSectionCommand
        {
            get
            {
                return _addSectionCommand ?? (_addSectionCommand = new RelayCommand<SectionType>(type =>
                {
                    SectionOperationError = string.Empty;
                    if (type == SectionType.CsvFile || type == SectionType.LogViewerFile)
                    {
                        RequestPointData(type);
                    }
                    else
                    {
                        MotionPattern.SectionManager.AddRight(type);
                    }
                }));
            }
        }

        /// <summary>
        /// ツールバーコマンド
        /// </summary>
        public RelayCommand<ToolBarItem> ToolBarCommand
        {
            get
            {
                return _toolBarCommand ?? (_toolBarCommand = new RelayCommand<ToolBarItem>(item =>
                {
                    SectionOperationError = string.Empty;
                    switch (item)
                    {
                        case ToolBarItem.Remove:
                            MotionPattern.SectionManager.Remove();
                            break;
                        case ToolBarItem.Clear:
                            MotionPattern.SectionManager.Clear();
                            break;
                        case ToolBarItem.Copy:
                            CopyPasteManager.Copy();
                            break;
                        case ToolBarItem.Cut:
                            CopyPasteManager.Cut();
                            break;
                        case ToolBarItem.Paste:
                            CopyPasteManager.Paste();
                            break;
                    }
                }, item =>
                {
                    switch (item)
                    {
                        case ToolBarItem.Remove:
                            return !MotionPattern.SectionManager.IsSelectingStartSection;
                        case ToolBarItem.Copy:
                            return CopyPasteManager.CanCopy;
                        case ToolBarItem.Cut:
                            return CopyPasteManager.CanCut;
                        case ToolBarItem.Paste:
                            return CopyPasteManager.CanPaste;
                        default:
                            return true;
                    }
                }));
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// 初期化
        /// A restored pattern is kept and initialized for the mechanism; otherwise a new one is
        /// created for it.
        /// </summary>
        /// <param name="axisSetting">軸情報</param>
        /// <param name="loadMechanism">負荷機構</param>
        /// <param name="distancePerRev">1回転あたりの移動量</param>
        public void Initialize(MAxisSetting axisSetting, LoadMechanism loadMechanism, DistancePerRev distancePerRev)
        {
            MotionPattern = MotionPatternFactory.CreateOrKeepInstance(loadMechanism, MotionPattern);
            MotionPattern.Initialize(loadMechanism, OnMotionPatternChanged, OnMotionPatternErrorChanged,
                                     () => axisSetting.TargetDriveType.EnableServo, distancePerRev, axisSetting);

            if (SectionListDisplaySettings == null)
            {
                SectionListDisplaySettings = ApplicationInfo.InitialSectionListDisplaySettings;
            }
            _loadMechanism = loadMechanism;
            _pointDataRequestMessenger = new PointDataRequestMessenger(OnImportedPointData);
        }

        /// <summary>
        /// Passes the distance per revolution of the mechanism and transmission to the pattern,
        /// only when it changed.
        /// </summary>
        public void SetDs(DistancePerRev distancePerRev)
        {
            if (!MotionPattern.MotorMMperRev.Equals(distancePerRev.Value))
            {
                MotionPattern.MotorMMperRev = distancePerRev.Value;
            }
        }

        public void RaiseCurrentStepChanged()
        {
            CurrentStepChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 変更があるか
        /// </summary>
        /// <param name="preValue">変更前の値</param>
        /// <returns>変更があればTrue</returns>
        public override bool IsModify(SubViewModelBase preValue)
        {
            var preVM = preValue as MotionPatternViewModel;
            return !MotionPattern.EqualSerializeData(preVM.MotionPattern);
        }

        public void RegisterEvent()
        {
            MotionPattern.SectionManager.SectionOperationErrorOccurred += OnSectionOperationErrorOccurred;
            MotionPattern.MotionUnitManager.ErrorOccurred += OnMotionUnitErrorOccurred;
        }

        /// <summary>
        /// Releases the copy and paste manager and the list, where they were built, then the
        /// pattern.
        /// </summary>
        public void UnregisterEvent()
        {
            MotionPattern.SectionManager.SectionOperationErrorOccurred -= OnSectionOperationErrorOccurred;
            MotionPattern.MotionUnitManager.ErrorOccurred -= OnMotionUnitErrorOccurred;
            _copyPasteManager?.UnregisterEvent();
            _sectionListSetting?.UnregisterEvent();
            MotionPattern.UnregisterEvent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// A change of the sections is calculated again; a change of units only changes the
        /// numbers shown, and the result detail is told the speed unit for its chart.
        /// </summary>
        private void OnMotionPatternChanged(bool isUnitChanged)
        {
            RaisePropertyChanged(nameof(Count));
            if (!isUnitChanged)
            {
                Send(CalculationEvent.CalculationRestarted);
            }
            else
            {
                Send(MotionPattern.MotionUnitManager.SelectedSpeedUnit);
            }
        }

        private void OnMotionPatternErrorChanged()
        {
            RaisePropertyChanged(nameof(HasErrors));
            RaisePropertyChanged(nameof(IsSettingComplete));
        }

        private void OnSectionOperationErrorOccurred(object sender, SectionOperationErrorEventArgs e)
        {
            SectionOperationError = e.ErrorType.ToString();
        }

        /// <summary>
        /// A speed unit refused by the unit manager is told with its alert.
        /// </summary>
        private void OnMotionUnitErrorOccurred(object sender, MotionUnitErrorEventArgs e)
        {
            AlertMessenger.Show(e.Error == MotionUnitConvertError.CanNotChangeToHz ? AlertNo.CanNotChangeToHz : AlertNo.NotSetDistancePerRev, _ => { });
        }

        /// <summary>
        /// Asks for the time and speed points of a file, only when a file section can be added;
        /// the points come back to OnImportedPointData.
        /// </summary>
        private void RequestPointData(SectionType type)
        {
            if (!MotionPattern.SectionManager.CanAdd(type))
            {
                return;
            }
            _importSectionType = type;
            var speedUnitType = _loadMechanism.GetSpecificationUnitType(SpecificationType.SpeedCommand);
            _pointDataRequestMessenger.Request(
                new[]
                {
                    new LoadUnitType(SpecificationType.Time.GetEnumName(), SpecificationType.Time, new UnitTypeProvider(UnitUtility.UnitType.Time), false, MotionPattern.MechanismType),
                    new LoadUnitType(_loadMechanism.GetSpecificationName(SpecificationType.SpeedCommand), SpecificationType.SpeedCommand, new UnitTypeProvider(speedUnitType), false, MotionPattern.MechanismType)
                },
                type == SectionType.CsvFile
                    ? MotionPointLoaderUtility.GetCsvImportUserSettings(speedUnitType)
                    : MotionPointLoaderUtility.GetLogViewerImportUserSettings(speedUnitType));
        }

        private void OnImportedPointData(ImportedResult pointData)
        {
            MotionPattern.SectionManager.AddRight(_importSectionType, pointData);
        }

        #endregion
    }
}
