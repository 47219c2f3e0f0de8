namespace Tests.Jobs.Selection
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;

    using global::GalaSoft.MvvmLight.Messaging;
    using global::ModelService.Calculation;
    using global::ModelService.Component;
    using global::ModelService.Component.Project;
    using global::SyneRia.Core;
    using global::Views.Common;
    using global::Views.Project;
    using global::Views.Result.ViewModel;

    /// <summary>
    /// A converter group of a project (ProjectManager, DefalutProjectLoader.CreateDefaultGroup):
    /// the group node with its result list and detail on the group messenger, and its axes
    /// (SelectionAxis), held as MAxisGroup.Add holds them but for the axis's RegisterEvent
    /// (Application.Current). Calculate takes the steps of MAxisGroup.CalculateMultiAxisAsync,
    /// which raises its errors through Application.Current, with the group's own SearchOptimum.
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
            var children = (ObservableCollection<MAxisAbs>)typeof(MAxisGroup).GetField("_children", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this.Node);
            foreach (var axis in this.Axes)
            {
                axis.Axis.SortOrder = children.Count;
                axis.Axis.Parent = this.Node;
                children.Add(axis.Axis);
            }
        }

        internal MAxisGroupSetting Setting { get; }

        internal MAxisGroup Node { get; }

        internal SelectionAxis[] Axes { get; }

        internal GroupResultListViewModel Results => this.Node.GroupSizingModel.GroupResultListViewModel;

        internal GroupResultDetailViewModel Detail => this.Node.GroupSizingModel.GroupResultDetailViewModel;

        /// <summary>
        /// MAxisGroup.CalculateMultiAxisAsync: the group's SearchOptimum on the axes' selected
        /// results, and its results and status sent on the group messenger.
        /// </summary>
        internal void Calculate()
        {
            var messenger = this.Results.MsgInstance;
            messenger.Send(CalculationStatus.Calculating);
            var results = (Either<CalculationStatus, IEnumerable<GroupCalculationResult>>)typeof(MAxisGroup)
                .GetMethod("SearchOptimum", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this.Node, null);
            var status = results.Fold(
                l => l,
                r =>
                {
                    foreach (var result in r)
                    {
                        messenger.Send(result);
                    }
                    return CalculationStatus.Finish;
                });
            messenger.Send(status);
            this.Detail.IsCalculating = false;
        }
    }
}
