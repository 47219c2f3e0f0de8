namespace Tests.Jobs.Selection
{
    using System.Linq;

    using global::GalaSoft.MvvmLight.Messaging;
    using global::ModelService;
    using global::ModelService.Calculation;
    using global::ModelService.Component;
    using global::ModelService.Component.Project;
    using global::Views.Common;
    using global::Views.Project;
    using global::Views.Result.ViewModel;

    /// <summary>
    /// A converter group of a project (ProjectManager, DefalutProjectLoader.CreateDefaultGroup):
    /// the group node with its result list and detail on the group messenger, and its axes. The
    /// axes are SelectionAxis, as MAxis cannot be built under Mono, so Calculate takes the steps
    /// of MAxisGroup.CalculateMultiAxisAsync for a converter group.
    /// </summary>
    internal sealed class SelectionGroup
    {
        internal SelectionGroup(int axisCount)
        {
            SelectionAxis.Start();
            var project = ProjectSettingUtilty.CreteInitProjectSetting();
            this.Setting = ProjectSettingUtilty.CreateInitGroupSetting(project, new Messenger(), 1, "Group1", MultiAxisType.PowerRegenerationCommonConverter);
            this.Node = new MAxisGroup(new SubViewModelBase[] { new GroupResultListViewModel(), new GroupResultDetailViewModel() }, this.Setting);
            // Added to the root of a project, which registers its events.
            MAxisGroup.Root.Add(this.Node, false);
            this.Axes = Enumerable.Range(1, axisCount).Select(number => new SelectionAxis(project, this.Setting, number)).ToArray();
        }

        internal MAxisGroupSetting Setting { get; }

        internal MAxisGroup Node { get; }

        internal SelectionAxis[] Axes { get; }

        internal GroupResultListViewModel Results => this.Node.GroupSizingModel.GroupResultListViewModel;

        internal GroupResultDetailViewModel Detail => this.Node.GroupSizingModel.GroupResultDetailViewModel;

        /// <summary>
        /// MAxisGroup.CalculateMultiAxisAsync and the converter branch of its SearchOptimum: the
        /// axes' selected results, the converters of the group's regenerative option smallest
        /// first, and the results and statuses sent on the group messenger.
        /// </summary>
        internal void Calculate()
        {
            var messenger = this.Results.MsgInstance;
            messenger.Send(CalculationStatus.Calculating);
            var items = this.Axes.Select(axis => axis.Detail.SelectedItem).ToArray();
            var source = new MultiAxisCalculationSources(
                items.Select(item => item.MultiCalcSource), this.Results.ResultList, 40, 1000, null, null,
                this.Axes.Select(axis => axis.MotorStep.SelectionManager.ConditionList));
            var names = this.Setting.RegenerativeOptionSetting.PowerRegenerativeConverter.CandidateOptions.ToArray();
            var candidates = source.GetFixedCandidates<MotorizeKeyCommonConverter>()
                .Concat(ApplicationInfo.CommonConverterCollection
                    .Where(series => series.Volt == this.Setting.PowerSupply.VoltageValue)
                    .SelectMany(series => series)
                    .Where(info => names.Contains(info.Name))
                    .OrderBy(info => info.RatedOutput)
                    .Select(info => new MotorizeKeyCommonConverter(info)));
            foreach (var result in candidates.SearchOptimumConverter(source, items.Select(item => item.MotorizeAxisKey.DriveInfo)).ToArray())
            {
                messenger.Send(result);
            }
            messenger.Send(CalculationStatus.Finish);
            this.Detail.IsCalculating = false;
        }
    }
}
