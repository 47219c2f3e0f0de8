/*
 * Builds one sizing axis of a new project for tests, with its seven step view models on one axis
 * messenger, and runs its calculation through the program's own members, reached by reflection
 * where the usual path goes through WPF. The constructor first runs Start, then creates the axis
 * setting, assembles SizingModel and MAxis as uninitialized objects and initializes each step in a
 * fixed order. MotorManager and DriveManager replace the selection managers so that no view filter
 * is applied. Set and Trapezoid edit the mechanism and motion before Calculate, which rebuilds the
 * calculation source and sends every result and status on the axis messenger, where the
 * constructor's handlers record them.
 */
namespace Tests.Jobs.Selection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;

    using global::Calculation;
    using global::Calculation.History;
    using global::Calculation.Scripting;
    using global::BrareTra.Resource;
    using global::BrareTraService.Localization;
    using global::GalaSoft.MvvmLight.Messaging;
    using global::ModelService;
    using global::ModelService.Calculation;
    using global::ModelService.Component;
    using global::ModelService.Component.MModel;
    using global::ModelService.Component.Motion;
    using global::ModelService.Component.MotorDriveSelection;
    using global::ModelService.Component.Project;
    using global::ModelService.Component.Result;
    using global::ModelService.Component.SecretFunction;
    using global::SyneRia.Core;
    using global::SyneRia.Extensions;
    using global::SyneRia.Localization;
    using global::Tests.Jobs.Project;
    using global::Views.Common;
    using global::Views.DriveSelection.ViewModel;
    using global::Views.Mechanism.ViewModel;
    using global::Views.Motion.ViewModel;
    using global::Views.MotorSelection.ViewModel;
    using global::Views.Project;
    using global::Views.Result.ViewModel;
    using global::Views.Transmission.ViewModel;

    /// <summary>
    /// The single axis of a new project (ProjectManager.NewProject,
    /// DefalutProjectLoader.CreateDefaultAxis) with its step view models on one axis messenger, as
    /// far as Mono runs them. Where a method needs WPF, the axis takes its steps, each through the
    /// program's own methods. MAxis and SizingModel are made without their constructors, as the
    /// data contract reader makes them, and take the constructors' steps: these run
    /// Motor/DriveSelectionViewModel.Initialize, whose CreateSelectionManager filters the condition
    /// lists through CollectionViewSource (PresentationFramework), so the managers are the
    /// program's classes but for that view filter (FilteringConditions). Calculate takes the steps
    /// of SizeCalculator.InvokeAsync, which sends each message through the WPF Dispatcher.
    /// MAxis.RegisterEvent (Application.Current) is left out: the sizing model's events are
    /// registered, and the events and statuses sent on the axis messenger are recorded for the
    /// test to check.
    /// </summary>
    internal sealed class SelectionAxis
    {
        /// <summary>
        /// With no project or group given, the other constructor creates both, and the axis is
        /// number 1, named "Axis1".
        /// </summary>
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
            // Start comes first because the project, group and axis settings below read the user
            // settings and catalogues it loads.
            Start();
            project = project ?? ProjectSettingUtilty.CreteInitProjectSetting();
            // A group made here carries its own messenger, and the axis setting takes that group's
            // ProjectMessenger, not this axis's Messenger.
            group = group ?? ProjectSettingUtilty.CreateInitGroupSetting(project, new Messenger(), 1, "Group1", MultiAxisType.None);
            // The number gives both the id and the name: number 2 makes "Axis2".
            this.Setting = ProjectSettingUtilty.CreateInitAxisSetting(project, group.ProjectMessenger, number, "Axis" + number, group, mechanism);
            // The drive types the user chose in the welcome wizard.
            this.Setting.TargetDriveType.EnableServo = true;

            // NewSizingModel assigns each view model to the SizingModel property named after its
            // type, so the array's order does not matter, but each type needs a property of that
            // exact name.
            this.Model = NewSizingModel(new SubViewModelBase[]
            {
                new MechanismViewModel(mechanism), new TransmissionViewModel(mechanism), new MotionPatternViewModel(),
                new MotorSelectionViewModel(mechanism), new DriveSelectionViewModel(mechanism), new ResultListViewModel(), new ResultDetailViewModel(),
            }, this.Messenger, this.Setting);
            // GetUninitializedObject runs no constructor and no field initializer, so only the two
            // properties set next hold values on this MAxis.
            this.Axis = (MAxis)FormatterServices.GetUninitializedObject(typeof(MAxis));
            SetProperty(this.Axis, nameof(MAxis.AxisSetting), this.Setting);
            SetProperty(this.Axis, nameof(MAxis.SizingModel), this.Model);

            // The callback ignores every change it is given; the tests call Calculate themselves.
            this.Model.RegisterEvent((key, changed) => { });
            // Messages are appended in the order sent, so a test can check a whole run, for
            // example CalculationStart, then results, SeriesCalculationEnd per series and
            // CalculationEnd.
            this.Messenger.Register<CalculationEvent>(this, this.Events.Add);
            this.Messenger.Register<CalculationStatus>(this, this.Statuses.Add);
        }

        /// <summary>
        /// Static, so the language files are read once per test process, whichever test creates the
        /// first axis.
        /// </summary>
        private static bool languageRead;

        /// <summary>
        /// The program's start (ProgramStart), with the language table and the part of
        /// UserSettingInfo.InitTranslate that needs no WPF.
        /// </summary>
        internal static void Start()
        {
            // Run returns at once after its first call, so Start is cheap to repeat.
            ProgramStart.Run();
            if (!languageRead)
            {
                // Every .csv under BaseDirectory/System/Language is loaded; the callback passed
                // with the files does nothing.
                MultiLanguageManager.Init(System.IO.Directory.GetFiles(System.IO.Path.Combine(ProgramStart.BaseDirectory, "System", "Language"), "*.csv"), (m, e) => { });
                languageRead = true;
            }
            // Unlike the table, the translate function is set again on every Start, pointing it at
            // the loaded table through TranslateArgumentFormat.
            Translater.TranslateFunc = (key, useShortCaption) => TranslateKeyFormter.TranslateArgumentFormat(key, useShortCaption, (k, u) => MultiLanguageManager.GetString(k, u));
        }

        /// <summary>
        /// The axis messenger, handed to the step view models at the end of NewSizingModel; the
        /// recorded lists listen on it.
        /// </summary>
        internal Messenger Messenger { get; } = new Messenger();

        internal MAxisSetting Setting { get; }

        /// <summary>The axis as its group holds it.</summary>
        internal MAxis Axis { get; }

        internal SizingModel Model { get; }

        internal MechanismViewModel Mechanism => this.Model.MechanismViewModel;

        internal TransmissionViewModel Transmission => this.Model.TransmissionViewModel;

        internal MotionPatternViewModel Motion => this.Model.MotionPatternViewModel;

        internal MotorSelectionViewModel MotorStep => this.Model.MotorSelectionViewModel;

        internal DriveSelectionViewModel DriveStep => this.Model.DriveSelectionViewModel;

        internal ResultListViewModel Results => this.Model.ResultListViewModel;

        internal ResultDetailViewModel Detail => this.Model.ResultDetailViewModel;

        /// <summary>
        /// Filled only by the CalculationEvent handler registered in the constructor.
        /// </summary>
        internal List<CalculationEvent> Events { get; } = new List<CalculationEvent>();

        /// <summary>
        /// Filled by the CalculationStatus handler, including the statuses Calculate sends.
        /// </summary>
        internal List<CalculationStatus> Statuses { get; } = new List<CalculationStatus>();

        internal IEnumerable<ResultItem> Items => this.Results.ResultList.Items.Cast<ResultItem>();

        /// <summary>
        /// Single throws when no result row, or more than one, has this motor name.
        /// </summary>
        internal ResultItem Item(string motor) => this.Items.Single(item => item.MotorizeAxisKey.MotorInfo.Name == motor);

        /// <summary>
        /// Values are standard units: a 10 mm lead is 0.01. An unknown symbol, or one shared by two
        /// elements, makes Single throw.
        /// </summary>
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
            // With symmetric 0.05 s ramps the top speed is 0.1 / (0.3 − 0.05) = 0.4 m/s, which on
            // a 0.01 m lead is 0.4 · 2π / 0.01 = 251.3 rad/s.
            this.Trapezoid(0.1m, 0.3m, 0.05m, 0.1m);
            return this;
        }

        /// <summary>A trapezoid added after the last section, with its feed, time, ramps and dwell.</summary>
        internal void Trapezoid(decimal feed, decimal time, decimal ramp, decimal dwell)
        {
            var sections = this.Motion.MotionPattern.SectionManager;
            // Selecting the last section makes the add command put the new one after it, so
            // Sections.Last() below is the new trapezoid.
            sections.SelectedSectionIndex = sections.Sections.Count() - 1;
            this.Motion.AddSectionCommand.Execute(SectionType.Trapezoid);
            var trapezoid = (TrapezoidSection)sections.Sections.Last();
            // Feed and time are written before the ramps; time excludes the dwell, which follows
            // the trapezoid.
            trapezoid.Base.Feed.StandardValue = new StandardValue(feed);
            trapezoid.Base.Time.StandardValue = new StandardValue(time);
            trapezoid.Base.Dwell.StandardValue = new StandardValue(dwell);
            // The one ramp value goes to both acceleration and deceleration, so every trapezoid
            // built here is symmetric.
            trapezoid.AccelDecel.AccelTime.StandardValue = new StandardValue(ramp);
            trapezoid.AccelDecel.DecelTime.StandardValue = new StandardValue(ramp);
        }

        /// <summary>
        /// The steps of the SizingModel constructor: the seven step view models set, each one
        /// initialised on the axis setting in its order, and the messenger handed to them.
        /// </summary>
        private static SizingModel NewSizingModel(SubViewModelBase[] steps, IMessenger messenger, MAxisSetting setting)
        {
            // As with MAxis, no constructor runs; every value the model needs is set below.
            var model = (SizingModel)FormatterServices.GetUninitializedObject(typeof(SizingModel));
            // AxisSetting is written through its backing field rather than through the property.
            typeof(SizingModel).GetField("<AxisSetting>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(model, setting);
            foreach (var step in steps)
            {
                // A step type with no property of its name on SizingModel makes GetProperty return
                // null and this call throw.
                SetProperty(model, step.GetType().Name, step);
            }
            // The valid function codes of the user settings, given to both selection managers.
            var codes = UserSettingInfo.ValidFuncList.ValidFuncName.Select(vf => vf.SecretFunctionCode).ToArray();
            // Mechanism and transmission come first because the motion step's Initialize takes the
            // load mechanism and the distance per revolution computed from both.
            model.MechanismViewModel.Initialize(setting);
            model.TransmissionViewModel.Initialize(setting);
            model.MotionPatternViewModel.Initialize(setting, model.MechanismViewModel.SelectedLoadMechanism, DistancePerRev(model));
            // The getter reads the motion's selected speed unit on each call, so a unit changed
            // later is seen.
            setting.SpeedUnitGetter = () => model.MotionPatternViewModel.MotionPattern.MotionUnitManager.SelectedSpeedUnit;
            MotorManager.Initialize(model.MotorSelectionViewModel, setting, codes);
            DriveManager.Initialize(model.DriveSelectionViewModel, setting, codes);
            // The result list is tied to the detail view model; its third argument is passed as
            // null.
            model.ResultListViewModel.Initialize(setting, model.ResultDetailViewModel, null);
            model.ResultDetailViewModel.Initialize(setting, model.MechanismViewModel.SelectedLoadMechanism);
            // The messenger goes to the steps last, once every step is initialised.
            typeof(SizingModelAbs).GetMethod("SetMessengerInstance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(model, new object[] { messenger });
            return model;
        }

        /// <summary>
        /// Public instance properties only; a missing name throws at SetValue.
        /// </summary>
        private static void SetProperty(object target, string name, object value)
            => target.GetType().GetProperty(name).SetValue(target, value);

        /// <summary>
        /// Reads the current mechanism and transmission, so a value set after construction changes
        /// the result.
        /// </summary>
        private static DistancePerRev DistancePerRev(SizingModel model)
            => SingleAxisCalculation.CalcDistancePerRev(model.MechanismViewModel.SelectedLoadMechanism, model.TransmissionViewModel.TransmissionManager);

        /// <summary>SizingModel.ToCalculationSource, as MAxis calls it.</summary>
        internal Either<CalculationStatus, CalculationSource> ToCalculationSource()
            => this.Model.ToCalculationSource(this.Setting.NeedsSelectRegenerativeOption);

        /// <summary>
        /// What MAxis does on an event that rebuilds the source (the distance per revolution, then
        /// SizingModel.ToCalculationSource), followed by the steps of SizeCalculator.InvokeAsync,
        /// each message sent on the axis messenger where the calculator sends it through the WPF
        /// Dispatcher.
        /// </summary>
        internal void Calculate()
        {
            // The distance per revolution is refreshed before the source is built, so elements
            // changed by Set are used.
            this.Motion.SetDs(DistancePerRev(this.Model));
            // Both branches return 0 only because Fold needs a value; the work is in the messages
            // sent.
            this.ToCalculationSource().Fold(
                status =>
                {
                    // A source that cannot be built still sends CalculationStart before its
                    // status, and no CalculationEnd follows.
                    this.Messenger.Send(CalculationStatus.CalculationStart);
                    this.Messenger.Send(status);
                    return 0;
                },
                source =>
                {
                    // One key group per candidate series; the array is read twice, for Any and for
                    // the loop.
                    var groups = source.GetCandidateKeysGroup().ToArray();
                    this.Messenger.Send(CalculationStatus.CalculationStart);
                    if (!groups.Any())
                    {
                        // With no candidates the run ends here, without CalculationEnd.
                        this.Messenger.Send(CalculationStatus.NoMotorDrive);
                        return 0;
                    }
                    // The motor sizing script and the transmission-side results are built once and
                    // shared by every series.
                    var script = source.ScriptForMotorSizing();
                    var transmissionSide = TransmissionSideResults(source, script);
                    // Empty series are skipped and send no SeriesCalculationEnd.
                    foreach (var series in groups.Where(series => series.Any()))
                    {
                        // When motor or drive capacity is set by hand, the results of each key are
                        // sent as they are, with no search or filter.
                        if (source.MotorOption.IsCapManualSetting || source.DriveOption.IsCapManualSetting)
                        {
                            foreach (var result in series.SelectMany(key => CreateResult(key, source, script, transmissionSide)))
                            {
                                this.Messenger.Send((CalculationResult)result);
                            }
                        }
                        else
                        {
                            // Otherwise the optimum search runs, results marked too big are
                            // dropped unless their key is one of the required candidates, and the
                            // rest pass FilterResults.
                            CalculationResultHelper.FilterResults(SearchOptimumMotor(series, source, script, transmissionSide)
                                .Where(r => !r.IsTooBig || source.RequiredCandidates.Any(key => key.EqualSerializeData(r.MotorizeKey))))
                                .ForEach(result => this.Messenger.Send(result));
                        }
                        // Sent once per series with keys, after its results.
                        this.Messenger.Send(CalculationStatus.SeriesCalculationEnd);
                    }
                    // Reached only when at least one group existed.
                    this.Messenger.Send(CalculationStatus.CalculationEnd);
                    return 0;
                });
        }

        // The calculation's internal members, as SizeCalculator calls them.
        private static readonly Type TransmissionSideType = typeof(SizeCalculator).Assembly
            .GetType("ModelService.Calculation.Results.TransmissionSideResults`6")
            .MakeGenericType(typeof(decimal), typeof(DecimalAdapter), typeof(DecimalArray), typeof(DecimalArrayAdapter), typeof(DecimalMatrix), typeof(DecimalMatrixAdapter));

        /// <summary>
        /// The Option type that SearchOptimumMotor and CreateResult take for the transmission-side
        /// results.
        /// </summary>
        private static readonly Type TransmissionSideOption = typeof(Option<>).MakeGenericType(TransmissionSideType);

        private static object TransmissionSideResults(CalculationSource source, ScriptResult<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> script)
        {
            // A linear axis, or one with no transmission data, gets the Option created with no
            // value.
            if (source.IsLinear || source.TransmissionCalcData.Count == 0)
            {
                return Activator.CreateInstance(TransmissionSideOption);
            }
            // The constructor may be non-public, so the binding flags include NonPublic; no
            // calculation history is kept.
            var results = Activator.CreateInstance(TransmissionSideType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { source.TransmissionCalcData, script, Option<CalcHistory>.None }, null);
            return Activator.CreateInstance(TransmissionSideOption, results);
        }

        /// <summary>
        /// Private static, called with no history, as SizeCalculator calls it.
        /// </summary>
        private static IEnumerable<CalculationResult> SearchOptimumMotor(IEnumerable<MotorizeAxisKeyAbs> series, CalculationSource source, object script, object transmissionSide)
            => (IEnumerable<CalculationResult>)typeof(SingleAxisCalculation).GetMethod("SearchOptimumMotor", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new[] { series, source, script, transmissionSide, Option<CalcHistory>.None });

        /// <summary>
        /// CreateResult is generic, so it is closed on the same six decimal types as the
        /// transmission-side type before the call.
        /// </summary>
        private static IEnumerable<ICalculationResult> CreateResult(MotorizeAxisKeyAbs key, CalculationSource source, object script, object transmissionSide)
            => (IEnumerable<ICalculationResult>)typeof(SingleAxisCalculation).GetMethod("CreateResult", BindingFlags.Static | BindingFlags.NonPublic)
                .MakeGenericMethod(typeof(decimal), typeof(DecimalAdapter), typeof(DecimalArray), typeof(DecimalArrayAdapter), typeof(DecimalMatrix), typeof(DecimalMatrixAdapter))
                .Invoke(null, new[] { key, source, script, transmissionSide, Option<CalcHistory>.None });

        /// <summary>The step view model's own StartCalculation, which the manager calls back.</summary>
        private static Action<string> StartCalculation(object step)
            => (Action<string>)Delegate.CreateDelegate(typeof(Action<string>), step, "StartCalculation");

        /// <summary>A private static method of the program's type, with these arguments.</summary>
        private static T Call<T>(Type type, string name, params object[] arguments)
            => (T)type.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, arguments);

        /// <summary>The rest of a step view model's Initialize: its selector caches and valid codes.</summary>
        private static void SetCaches(object step, object servo, object inverter, object sensorless, object validCodes)
        {
            // Each named private field of the step view model is set; a field name the step type
            // lacks makes GetField return null and the call throw.
            foreach (var field in new[] { Tuple.Create("servoCache", servo), Tuple.Create("invCache", inverter), Tuple.Create("ssvCache", sensorless), Tuple.Create("validSecretKeys", validCodes) })
            {
                step.GetType().GetField(field.Item1, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(step, field.Item2);
            }
        }

        /// <summary>
        /// MotorSelectionManager but for FilteringConditions, the view filter of the condition
        /// lists (CollectionViewSource); Initialize takes the steps of
        /// MotorSelectionViewModel.Initialize and MotorSelectionManager.CreateSelectionManager.
        /// </summary>
        private sealed class MotorManager : MotorSelectionManager
        {
            /// <summary>
            /// Private: instances come only from Initialize, which replaces the manager the step
            /// view model already holds.
            /// </summary>
            private MotorManager(MAxisSetting axis, IEnumerable<MotorSelector> servo, IEnumerable<MotorSelector> inverter, IEnumerable<MotorSelector> sensorless, Action<string> start, MotorSelectionManager previous)
                : base(axis, servo, inverter, sensorless, start, previous)
            {
            }

            /// <summary>
            /// The manager already on the step serves as the previous one: its condition values and
            /// selectors carry over into the new manager.
            /// </summary>
            internal static void Initialize(MotorSelectionViewModel step, MAxisSetting axis, Code[] codes)
            {
                var previous = step.SelectionManager;
                // Model names unlocked by the valid codes, passed to each product catalogue query.
                var secrets = GetSecretModelNames(codes);
                var conditions = ApplicationInfo.GetInitialMotorConditionGroupList(axis.SelectedMechanismName);
                // The fresh condition groups take the values the previous manager holds.
                conditions.UpdateValue(previous.ConditionList);
                IEnumerable<MotorSelector> Selectors(bool enabled, Func<IEnumerable<IMotorProductInfo>> products, Func<IEnumerable<MotorSelector>> selectors)
                    => Call<IEnumerable<MotorSelector>>(typeof(MotorSelectionManager), "CreateMotorSelector", enabled, products, selectors);
                // Each drive type gets selectors only through CreateMotorSelector, which takes
                // whether that type is enabled; the constructor turns on servo only.
                var manager = new MotorManager(axis,
                    Selectors(axis.TargetDriveType.EnableServo, () => ApplicationInfo.GetServoMotorCollection(axis.SelectedMechanismName, axis.GroupCategory, secrets), () => previous.ServoMotorSelectors),
                    Selectors(axis.TargetDriveType.EnableInverter, () => ApplicationInfo.GetInverterMotorCollection(axis.SelectedMechanismName, axis.GroupCategory, secrets), () => previous.InverterMotorSelectors),
                    Selectors(axis.TargetDriveType.EnableSensorless, () => ApplicationInfo.GetSensorlessServoMotorCollection(axis.SelectedMechanismName, axis.GroupCategory, secrets), () => previous.SensorlessServoMotorSelectors),
                    StartCalculation(step), previous);
                // The manager is initialised with the conditions before the step holds it.
                manager.Initialize(conditions);
                step.SelectionManager = manager;
                // Only codes that pass ExistsCode are stored as the step's valid keys.
                SetCaches(step, manager.ServoMotorSelectors, manager.InverterMotorSelectors, manager.SensorlessServoMotorSelectors, codes.Where(ExistsCode).ToList());
            }

            /// <summary>
            /// Left empty, so no view filter is applied to the condition lists.
            /// </summary>
            protected override void FilteringConditions()
            {
            }
        }

        /// <summary>DriveSelectionManager likewise, with DriveSelectionViewModel.Initialize.</summary>
        private sealed class DriveManager : DriveSelectionManager
        {
            private DriveManager(MAxisSetting axis, IEnumerable<DriveSelector> servo, IEnumerable<DriveSelector> inverter, IEnumerable<DriveSelector> sensorless, Action<string> start, DriveSelectionManager previous)
                : base(axis, servo, inverter, sensorless, start, previous)
            {
            }

            internal static void Initialize(DriveSelectionViewModel step, MAxisSetting axis, Code[] codes)
            {
                var previous = step.SelectionManager;
                var secrets = GetSecretModelNames(codes);
                var conditions = ApplicationInfo.GetInitialDriveConditionGroupList(axis.SelectedMechanismName);
                conditions.UpdateValue(previous.ConditionList);
                IEnumerable<DriveSelector> Selectors(bool enabled, Func<IEnumerable<IDriveProductInfo>> products, Func<IEnumerable<DriveSelector>> selectors)
                    => Call<IEnumerable<DriveSelector>>(typeof(DriveSelectionManager), "CreateDriveSelector", enabled, products, selectors);
                var servo = Selectors(axis.TargetDriveType.EnableServo, () => ApplicationInfo.GetServoDriveCollection(axis.SelectedMechanismName, axis.GroupCategory, secrets), () => previous.ServoDriveSelectors);
                var inverter = Selectors(axis.TargetDriveType.EnableInverter, () => ApplicationInfo.GetInverterDriveCollection(axis.SelectedMechanismName, axis.GroupCategory, secrets), () => previous.InverterDriveSelectors);
                var sensorless = Selectors(axis.TargetDriveType.EnableSensorless, () => ApplicationInfo.GetSensorlessServoDriveCollection(axis.SelectedMechanismName, axis.GroupCategory, secrets), () => previous.SensorlessServoDriveSelectors);
                // For a linear servo whose conditions hold no capacity group in kW or A, manual
                // capacity is switched off on the previous manager before the new one is built
                // from it.
                if (axis.IsLinearServo
                    && !previous.ConditionList.Any(cg => cg.Category.Contains(ConditionGroup.CapacitykW) || cg.Category.Contains(ConditionGroup.CapacityA)))
                {
                    previous.IsCapManualSetting = false;
                }
                var manager = new DriveManager(axis, servo, inverter, sensorless, StartCalculation(step), previous);
                // As for the motor, the manager is initialised before the step takes it, then the
                // caches are set from its selectors.
                manager.Initialize(conditions);
                step.SelectionManager = manager;
                SetCaches(step, manager.ServoDriveSelectors, manager.InverterDriveSelectors, manager.SensorlessServoDriveSelectors, codes.Where(ExistsCode).ToList());
            }

            /// <summary>
            /// Empty as in MotorManager: the condition lists stay unfiltered.
            /// </summary>
            protected override void FilteringConditions()
            {
            }
        }
    }
}
