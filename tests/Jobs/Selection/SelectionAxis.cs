namespace Tests.Jobs.Selection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using global::Calculation;
    using global::Calculation.History;
    using global::Calculation.Scripting;
    using global::BrareTra.Resource;
    using global::BrareTraService.Localization;
    using global::GalaSoft.MvvmLight.Messaging;
    using global::ModelService;
    using global::ModelService.Calculation;
    using global::ModelService.Component;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.MotorDriveSelection;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.Result;
    using global::SyneRia.Core;
    using global::SyneRia.Extensions;
    using global::SyneRia.Localization;
    using global::Tests.Jobs.Project;
    using global::Views.DriveSelection.ViewModel;
    using global::Views.Mechanism.ViewModel;
    using global::Views.Motion.ViewModel;
    using global::Views.MotorSelection.ViewModel;
    using global::Views.Result.ViewModel;
    using global::Views.Transmission.ViewModel;

    /// <summary>
    /// The single axis of a new project (ProjectManager.NewProject, DefalutProjectLoader,
    /// SizingModel) with its step view models on one axis messenger, as far as Mono runs them:
    /// MotorSelectionViewModel.Initialize and DriveSelectionViewModel.Initialize cannot run (their
    /// managers filter the condition lists through CollectionViewSource, PresentationFramework),
    /// so the managers are built as CreateSelectionManager builds them, without that view filter;
    /// SizeCalculator cannot run (its Dispatcher property names System.Windows.Application), so
    /// Calculate takes its steps. The events the steps send are recorded for the test to check.
    /// </summary>
    internal sealed class SelectionAxis
    {
        internal SelectionAxis(string mechanism = "BallScrew")
            : this(null, null, 1, mechanism)
        {
        }

        /// <summary>
        /// An axis of the group (ProjectSettingUtilty.CreateInitAxisSetting); of a new single-axis
        /// project when none is given.
        /// </summary>
        internal SelectionAxis(ProjectSetting project, MAxisGroupSetting group, int number, string mechanism = "BallScrew")
        {
            Start();
            project = project ?? ProjectSettingUtilty.CreteInitProjectSetting();
            group = group ?? ProjectSettingUtilty.CreateInitGroupSetting(project, new Messenger(), 1, "Group1", MultiAxisType.None);
            this.Setting = ProjectSettingUtilty.CreateInitAxisSetting(project, group.ProjectMessenger, number, "Axis" + number, group, mechanism);
            // The drive types the user chose in the welcome wizard.
            this.Setting.TargetDriveType.EnableServo = true;

            this.Mechanism = new MechanismViewModel(mechanism);
            this.Transmission = new TransmissionViewModel(mechanism);
            this.Motion = new MotionPatternViewModel();
            this.MotorStep = new MotorSelectionViewModel(mechanism);
            this.DriveStep = new DriveSelectionViewModel(mechanism);
            this.Results = new ResultListViewModel();
            this.Detail = new ResultDetailViewModel();

            this.Mechanism.Initialize(this.Setting);
            this.Transmission.Initialize(this.Setting);
            this.Motion.Initialize(this.Setting, this.Mechanism.SelectedLoadMechanism, this.DistancePerRev());
            this.Setting.SpeedUnitGetter = () => this.Motion.MotionPattern.MotionUnitManager.SelectedSpeedUnit;
            this.MotorStep.SelectionManager = MotorManager.Create(this.Setting, this.MotorStep);
            this.DriveStep.SelectionManager = DriveManager.Create(this.Setting, this.DriveStep);
            this.Results.Initialize(this.Setting, this.Detail, null);
            this.Detail.Initialize(this.Setting, this.Mechanism.SelectedLoadMechanism);

            foreach (var step in new global::Views.Common.SubViewModelBase[] { this.Mechanism, this.Transmission, this.Motion, this.MotorStep, this.DriveStep, this.Results, this.Detail })
            {
                step.MsgInstance = this.Messenger;
            }
            this.MotorStep.SelectionManager.RegisterEvent();
            this.DriveStep.SelectionManager.RegisterEvent();
            this.Results.RegisterEvent();
            this.Detail.RegisterEvent((key, changed) => { });
            this.Messenger.Register<CalculationEvent>(this, this.Events.Add);
            this.Messenger.Register<CalculationStatus>(this, this.Statuses.Add);
        }

        private static bool languageRead;

        /// <summary>
        /// The program's start (ProgramStart), with the language table and the part of
        /// UserSettingInfo.InitTranslate that needs no WPF.
        /// </summary>
        internal static void Start()
        {
            ProgramStart.Run();
            if (!languageRead)
            {
                MultiLanguageManager.Init(System.IO.Directory.GetFiles(System.IO.Path.Combine(ProgramStart.BaseDirectory, "System", "Language"), "*.csv"), (m, e) => { });
                languageRead = true;
            }
            Translater.TranslateFunc = (key, useShortCaption) => TranslateKeyFormter.TranslateArgumentFormat(key, useShortCaption, (k, u) => MultiLanguageManager.GetString(k, u));
        }

        internal Messenger Messenger { get; } = new Messenger();

        internal MAxisSetting Setting { get; }

        internal MechanismViewModel Mechanism { get; }

        internal TransmissionViewModel Transmission { get; }

        internal MotionPatternViewModel Motion { get; }

        internal MotorSelectionViewModel MotorStep { get; }

        internal DriveSelectionViewModel DriveStep { get; }

        internal ResultListViewModel Results { get; }

        internal ResultDetailViewModel Detail { get; }

        internal List<CalculationEvent> Events { get; } = new List<CalculationEvent>();

        internal List<CalculationStatus> Statuses { get; } = new List<CalculationStatus>();

        internal IEnumerable<ResultItem> Items => this.Results.ResultList.Items.Cast<ResultItem>();

        internal ResultItem Item(string motor) => this.Items.Single(item => item.MotorizeAxisKey.MotorInfo.Name == motor);

        internal void Set(string symbol, decimal standardValue)
            => this.Mechanism.SelectedLoadMechanism.Single(e => e.Symbol.ToString() == symbol).StandardValue = new StandardValue(standardValue);

        /// <summary>
        /// The ball screw of the shipped profile with these values: lead PB 10 mm, screw JB
        /// 1e-4 kg·m², table WT 10 kg and load WL 10 kg, μ 0.1, ηL 0.9, horizontal; one trapezoid
        /// of 100 mm in 0.3 s with 0.05 s ramps and a 0.1 s dwell.
        /// </summary>
        internal SelectionAxis WithBallScrewMotion()
        {
            this.Set("PB", 0.01m);
            this.Set("JB", 0.0001m);
            this.Set("WT", 10m);
            this.Set("WL", 10m);
            this.Set("μ", 0.1m);
            this.Set("ηL", 0.9m);
            this.Set("θ", 0m);
            var sections = this.Motion.MotionPattern.SectionManager;
            sections.AddRight(SectionType.Trapezoid);
            var trapezoid = (TrapezoidSection)sections.Sections.Last();
            trapezoid.Base.Feed.StandardValue = new StandardValue(0.1m);
            trapezoid.Base.Time.StandardValue = new StandardValue(0.3m);
            trapezoid.Base.Dwell.StandardValue = new StandardValue(0.1m);
            trapezoid.AccelDecel.AccelTime.StandardValue = new StandardValue(0.05m);
            trapezoid.AccelDecel.DecelTime.StandardValue = new StandardValue(0.05m);
            return this;
        }

        private DistancePerRev DistancePerRev()
            => SingleAxisCalculation.CalcDistancePerRev(this.Mechanism.SelectedLoadMechanism, this.Transmission.TransmissionManager);

        /// <summary>SizingModel.ToCalculationSource.</summary>
        internal Either<CalculationStatus, CalculationSource> ToCalculationSource()
        {
            if (!(this.Mechanism.IsSettingComplete && this.Transmission.IsSettingComplete && this.Motion.IsSettingComplete))
            {
                return Either.Left<CalculationStatus, CalculationSource>(CalculationStatus.IncompleteSetting);
            }
            if (!this.Motion.MotionPattern.CanCalculation)
            {
                return Either.Left<CalculationStatus, CalculationSource>(CalculationStatus.TooManyMotionPattern);
            }
            return Either.Right<CalculationStatus, CalculationSource>(new CalculationSource(
                this.Mechanism.SelectedLoadMechanism, this.Transmission.TransmissionManager, this.Motion.MotionPattern,
                this.DriveStep.SelectionManager.SelectedResult, this.MotorStep.SelectionManager.SelectedResult,
                this.Results.ResultList, this.Setting.NeedsSelectRegenerativeOption));
        }

        /// <summary>
        /// What MAxis does on an event that rebuilds the source (the distance per revolution, then
        /// SizingModel.ToCalculationSource), followed by the steps of SizeCalculator.InvokeAsync,
        /// each message sent on the axis messenger.
        /// </summary>
        internal void Calculate()
        {
            this.Motion.SetDs(this.DistancePerRev());
            this.ToCalculationSource().Fold(
                status =>
                {
                    this.Messenger.Send(CalculationStatus.CalculationStart);
                    this.Messenger.Send(status);
                    return 0;
                },
                source =>
                {
                    var groups = source.GetCandidateKeysGroup().ToArray();
                    this.Messenger.Send(CalculationStatus.CalculationStart);
                    if (!groups.Any())
                    {
                        this.Messenger.Send(CalculationStatus.NoMotorDrive);
                        return 0;
                    }
                    var script = source.ScriptForMotorSizing();
                    var transmissionSide = TransmissionSideResults(source, script);
                    foreach (var series in groups.Where(series => series.Any()))
                    {
                        if (source.MotorOption.IsCapManualSetting || source.DriveOption.IsCapManualSetting)
                        {
                            foreach (var result in series.SelectMany(key => CreateResult(key, source, script, transmissionSide)))
                            {
                                this.Messenger.Send((CalculationResult)result);
                            }
                        }
                        else
                        {
                            CalculationResultHelper.FilterResults(SearchOptimumMotor(series, source, script, transmissionSide)
                                .Where(r => !r.IsTooBig || source.RequiredCandidates.Any(key => key.EqualSerializeData(r.MotorizeKey))))
                                .ForEach(result => this.Messenger.Send(result));
                        }
                        this.Messenger.Send(CalculationStatus.SeriesCalculationEnd);
                    }
                    this.Messenger.Send(CalculationStatus.CalculationEnd);
                    return 0;
                });
        }

        // The calculation's internal members, as SizeCalculator calls them.
        private static readonly Type TransmissionSideType = typeof(SizeCalculator).Assembly
            .GetType("ModelService.Calculation.Results.TransmissionSideResults`6")
            .MakeGenericType(typeof(decimal), typeof(DecimalAdapter), typeof(DecimalArray), typeof(DecimalArrayAdapter), typeof(DecimalMatrix), typeof(DecimalMatrixAdapter));

        private static readonly Type TransmissionSideOption = typeof(Option<>).MakeGenericType(TransmissionSideType);

        private static object TransmissionSideResults(CalculationSource source, ScriptResult<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> script)
        {
            if (source.IsLinear || source.TransmissionCalcData.Count == 0)
            {
                return Activator.CreateInstance(TransmissionSideOption);
            }
            var results = Activator.CreateInstance(TransmissionSideType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { source.TransmissionCalcData, script, Option<CalcHistory>.None }, null);
            return Activator.CreateInstance(TransmissionSideOption, results);
        }

        private static IEnumerable<CalculationResult> SearchOptimumMotor(IEnumerable<MotorizeAxisKeyAbs> series, CalculationSource source, object script, object transmissionSide)
            => (IEnumerable<CalculationResult>)typeof(SingleAxisCalculation).GetMethod("SearchOptimumMotor", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new[] { series, source, script, transmissionSide, Option<CalcHistory>.None });

        private static IEnumerable<ICalculationResult> CreateResult(MotorizeAxisKeyAbs key, CalculationSource source, object script, object transmissionSide)
            => (IEnumerable<ICalculationResult>)typeof(SingleAxisCalculation).GetMethod("CreateResult", BindingFlags.Static | BindingFlags.NonPublic)
                .MakeGenericMethod(typeof(decimal), typeof(DecimalAdapter), typeof(DecimalArray), typeof(DecimalArrayAdapter), typeof(DecimalMatrix), typeof(DecimalMatrixAdapter))
                .Invoke(null, new[] { key, source, script, transmissionSide, Option<CalcHistory>.None });

        /// <summary>The step view model's own StartCalculation, which the manager calls back.</summary>
        private static Action<string> StartCalculation(object step)
            => (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), step, "StartCalculation");

        /// <summary>
        /// MotorSelectionManager as CreateSelectionManager makes it, without the view filter of
        /// the condition lists.
        /// </summary>
        private sealed class MotorManager : MotorSelectionManager
        {
            private MotorManager(MAxisSetting axis, IEnumerable<MotorSelector> servo, Action<string> start, MotorSelectionManager previous)
                : base(axis, servo, Enumerable.Empty<MotorSelector>(), Enumerable.Empty<MotorSelector>(), start, previous)
            {
            }

            internal static MotorSelectionManager Create(MAxisSetting axis, MotorSelectionViewModel step)
            {
                var conditions = ApplicationInfo.GetInitialMotorConditionGroupList(axis.SelectedMechanismName);
                conditions.UpdateValue(step.SelectionManager.ConditionList);
                var servo = ApplicationInfo.GetServoMotorCollection(axis.SelectedMechanismName, axis.GroupCategory, Enumerable.Empty<string>())
                    .Select(product => new MotorSelector(product)).ToArray();
                var manager = new MotorManager(axis, servo, StartCalculation(step), step.SelectionManager);
                manager.Initialize(conditions);
                return manager;
            }

            protected override void FilteringConditions()
            {
            }
        }

        /// <summary>DriveSelectionManager as CreateSelectionManager makes it, likewise.</summary>
        private sealed class DriveManager : DriveSelectionManager
        {
            private DriveManager(MAxisSetting axis, IEnumerable<DriveSelector> servo, Action<string> start, DriveSelectionManager previous)
                : base(axis, servo, Enumerable.Empty<DriveSelector>(), Enumerable.Empty<DriveSelector>(), start, previous)
            {
            }

            internal static DriveSelectionManager Create(MAxisSetting axis, DriveSelectionViewModel step)
            {
                var conditions = ApplicationInfo.GetInitialDriveConditionGroupList(axis.SelectedMechanismName);
                conditions.UpdateValue(step.SelectionManager.ConditionList);
                var servo = ApplicationInfo.GetServoDriveCollection(axis.SelectedMechanismName, axis.GroupCategory, Enumerable.Empty<string>())
                    .Select(product => new DriveSelector(product)).ToArray();
                var manager = new DriveManager(axis, servo, StartCalculation(step), step.SelectionManager);
                manager.Initialize(conditions);
                return manager;
            }

            protected override void FilteringConditions()
            {
            }
        }
    }
}
