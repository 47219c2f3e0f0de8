using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using BrareTra.Extensions;
using BrareTra.Localization;
using ModelService;
using ModelService.Calculation;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Exceptions;
using Views.Common;

namespace Views.Project
{
    /// <summary>
    /// マルチ軸機能のグループクラスです。
    /// A group holds axes and child groups, ordered by their SortOrder. The root of a project is a
    /// group without setting or sizing model; its children are the top-level groups.
    /// </summary>
    [DataContract()]
    public class MAxisGroup : MAxisAbs, IEnumerable<MAxisAbs>, INotifyCollectionChanged
    {
        #region Fields
        /// <summary>
        /// A data member, so a group copied to the clipboard carries its axes and child groups.
        /// </summary>
        [DataMember(Order = 3)]
        private ObservableCollection<MAxisAbs> _children = new ObservableCollection<MAxisAbs>();
        private readonly IMessenger msgInstance = new Messenger();
        private MAxisGroupSetting _groupSetting;
        private SemaphoreSlim _calcSemaphore;
        #endregion

        #region Constructor

        /// <summary>
        /// ルートグループを作成します。
        /// </summary>
        private MAxisGroup()
        {
            this.IsRoot = true;
            this._children.CollectionChanged += this.OnChildrenChanged;
        }

        /// <summary>
        /// The stored state is captured as the unmodified baseline right after the sizing model is
        /// built, as for an axis.
        /// </summary>
        public MAxisGroup(IEnumerable<SubViewModelBase> sizingModels, MAxisGroupSetting setting)
        {
            this.GroupSetting = setting;
            this.GroupSizingModel = new GroupSizingModel(sizingModels, this.msgInstance, this.GroupSetting);
            this._children.CollectionChanged += this.OnChildrenChanged;
            this.AcceptChanges();
        }

        #endregion

        #region Events

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Each read gives a new, empty root, so every project gets its own.
        /// </summary>
        public static MAxisGroup Root => new MAxisGroup();

        public bool IsRoot { get; }

        public override string Name
        {
            get { return this.IsRoot ? string.Empty : this.GroupSetting.GroupName; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.GroupSetting.GroupName = value;
                    // Child groups show the name of their parent.
                    foreach (var child in this.OfType<MAxisGroup>())
                    {
                        child.GroupSetting.UpdateParentGroupName(value);
                    }
                    this.RaisePropertyChanged(nameof(this.Name));
                    this.RaisePropertyChanged(nameof(this.CalculationProcessTitle));
                }
            }
        }

        public override bool HasChildren => this._children.Any();

        public override int SortOrder
        {
            get { return this.GroupSetting.SortOrder; }
            set { this.GroupSetting.SortOrder = value; }
        }

        /// <summary>
        /// A group with a group calculation is complete when its own result is chosen; any other
        /// group when all of its axes are.
        /// </summary>
        public override bool IsComplete => this.HasGroupCalculation
            ? this.GroupSizingModel.GroupResultDetailViewModel.IsSelectionComplete
            : this.AxisList.All(ax => ax.IsComplete);

        public override MultiAxisType SystemType => this.IsRoot ? default(MultiAxisType) : this.GroupSetting.GroupCategory.Type;

        /// <summary>
        /// The group itself and every group below it.
        /// </summary>
        public override int GroupCount => this.GroupList.Count() + (this.IsRoot ? 0 : 1);

        public override int ChildGroupCount => this._children.OfType<MAxisGroup>().Count();

        public override int AxisCount => this.AxisList.Count();

        public int ChildCount => this._children.Count;

        public override IMessenger ProjectMessenger => this.GroupSetting.ProjectMessenger;

        public override bool HasCandidates => this.GroupSizingModel.GroupResultListViewModel.HasCandidates;

        public override bool IsSelectedPartnerGearBox => this.AxisList.Any(ax => ax.IsSelectedPartnerGearBox);

        [DataMember(Order = 1)]
        public MAxisGroupSetting GroupSetting
        {
            get { return this._groupSetting; }

            private set { this._groupSetting = value; }
        }

        [DataMember(Order = 2)]
        public GroupSizingModel GroupSizingModel { get; private set; }

        /// <summary>
        /// Every axis below the group, child groups included, in tree order.
        /// </summary>
        public IEnumerable<MAxis> AxisList => this.GetAxisList().ToArray();

        /// <summary>
        /// Every group below the group, in tree order.
        /// </summary>
        public IEnumerable<MAxisGroup> GroupList => this.GetGroupList().ToArray();

        /// <summary>
        /// Every group and axis below the group, each group before its children.
        /// </summary>
        public IEnumerable<MAxisAbs> DescendantsList => this.GetMAxisAbsList();

        public MAxisAbs this[int index] => this._children[index];

        public string CalculationProcessTitle => "{0}[{1}]`@CalculationProcessView`" + this.Name;

        /// <summary>
        /// Child groups may be added to the group types that have a group limit.
        /// </summary>
        public bool CanAddChildGroup => !this.IsRoot && this.GetAddableGroupCount() > 0;

        #endregion

        #region Public Methods

        /// <summary>
        /// A loaded item keeps its SortOrder; any other is put last.
        /// </summary>
        public void Add(MAxisAbs item, bool isLoaded)
        {
            if (!isLoaded)
            {
                item.SortOrder = this._children.Any() ? this._children.Max(c => c.SortOrder) + 1 : 0;
            }
            item.Parent = this;
            if (item is MAxisGroup group && !this.IsRoot)
            {
                group.GroupSetting.UpdateParentGroupName(this.Name);
            }
            var index = this._children.Count(c => c.SortOrder <= item.SortOrder);
            this._children.Insert(index, item);
            item.RegisterEvent();
        }

        public void AddRange(IEnumerable<MAxisAbs> items)
        {
            foreach (var item in items)
            {
                this.Add(item, true);
            }
        }

        /// <summary>
        /// 既定の軸を作成して追加します。
        /// </summary>
        public Either<WrongCollection, MAxis> AddNewAxis(MAxisSetting axisSetting)
        {
            return DefalutProjectLoader.CreateDefaultAxis(this, axisSetting)
                .Select(axis =>
                {
                    this.Add(axis, false);
                    return axis;
                });
        }

        /// <summary>
        /// The new item takes the place and SortOrder of the old one.
        /// </summary>
        public void Overwrite(MAxisAbs newItem, MAxisAbs oldItem)
        {
            var index = this._children.IndexOf(oldItem);
            newItem.SortOrder = oldItem.SortOrder;
            newItem.Parent = this;
            UnregisterEventWithDescendants(oldItem);
            this._children[index] = newItem;
            newItem.RegisterEvent();
        }

        public void Remove(MAxisAbs item)
        {
            UnregisterEventWithDescendants(item);
            this._children.Remove(item);
        }

        /// <summary>
        /// Puts src before or after dst and numbers the children again in their new order.
        /// </summary>
        public void Move(MAxisAbs src, MAxisAbs dst, bool isAfter)
        {
            if (src == dst) return;
            var oldIndex = this._children.IndexOf(src);
            var dstIndex = this._children.IndexOf(dst);
            var newIndex = isAfter ? dstIndex + 1 : dstIndex;
            if (oldIndex < newIndex) newIndex--;
            this._children.Move(oldIndex, newIndex);
            for (var i = 0; i < this._children.Count; i++)
            {
                this._children[i].SortOrder = i;
            }
        }

        public int IndexOf(MAxisAbs item) => this._children.IndexOf(item);

        /// <summary>
        /// Every group and axis below the group in print order: each group before its children,
        /// children by SortOrder.
        /// </summary>
        public IEnumerable<MAxisAbs> GetMAxisAbsList()
        {
            var result = new List<MAxisAbs>();
            foreach (var item in this._children.OrderBy(c => c.SortOrder))
            {
                result.Add(item);
                if (item is MAxisGroup group)
                {
                    result.AddRange(group.GetMAxisAbsList());
                }
            }
            return result;
        }

        public bool CanAddGroup(MAxisGroup group) => this.CanAddGroup(group.GroupSetting.GroupCategory);

        /// <summary>
        /// A group that may hold child groups takes every category that is not itself a parent
        /// group.
        /// </summary>
        public bool CanAddGroup(GroupCategory category) => this.CanAddChildGroup && !category.IsParentGroup;

        /// <summary>
        /// 選択候補と固定候補を初期化します。
        /// </summary>
        public void InitializeCandidates()
        {
            this.GroupSizingModel.GroupResultListViewModel.InitializeCandidates();
        }

        /// <summary>
        /// The axes of the group share its power supply, so the candidates of the group and of
        /// its child groups no longer apply.
        /// </summary>
        public void OnPowerSupplyVoltageChanged()
        {
            this.InitializeCandidates();
            foreach (var group in this.GroupList)
            {
                group.InitializeCandidates();
            }
        }

        /// <summary>
        /// 軸をコピーして新しい軸を作成します。
        /// The view models are copies of the source axis's; the setting is made for this group.
        /// </summary>
        public MAxis RenewalAxis(MAxis axis, ProjectSetting prjSetting, IMessenger prjMsg, Func<int> getAxisNumber, string newName, bool isCopy)
        {
            var setting = MAxisSetting.CreateSetting(axis.AxisSetting, this.GroupSetting, prjSetting, prjMsg, getAxisNumber(), newName, isCopy);
            return new MAxis(axis.SizingModel.Copy().ViewModelList.ToArray(), setting, this.CalculateMultiAxisAsync);
        }

        /// <summary>
        /// グループをコピーして新しいグループを作成します。
        /// The new group and everything below it get numbers that none of the given ids use.
        /// </summary>
        public static MAxisGroup RenewalGroup(MAxisGroup group, MAxisGroupSetting groupSetting, IMessenger prjMsg, IEnumerable<int> groupIds, IEnumerable<int> axisIds, string newName, ProjectSetting prjSetting)
        {
            var usedGroupIds = groupIds.ToList();
            var usedAxisIds = axisIds.ToList();
            var groupId = TakeFreeNumber(usedGroupIds);
            var setting = MAxisGroupSetting.CreateSetting(groupSetting, prjSetting, prjMsg, groupId, newName);
            return RenewalGroupInner(group, setting, prjMsg, usedGroupIds, usedAxisIds, prjSetting);
        }

        public override void AcceptChanges()
        {
            if (!this.IsRoot)
            {
                this.originalBinGroupSizingModel = this.GroupSizingModel.SerializeBinary();
                this.originalBinGroupSetting = this.GroupSetting.SerializeBinary();
            }
            foreach (var item in this._children)
            {
                item.AcceptChanges();
            }
        }

        public override bool IsModify()
        {
            if (!this.IsRoot)
            {
                var newData = this.GroupSizingModel.Copy();
                if (newData.IsModify(this.originalBinGroupSizingModel.DeserializeBinary<GroupSizingModel>()) ||
                    this.GroupSetting.Copy().IsModify(this.originalBinGroupSetting.DeserializeBinary<MAxisGroupSetting>()))
                {
                    return true;
                }
            }
            return this._children.Any(item => item.IsModify());
        }

        /// <summary>
        /// Only the group's own sizing model; its axes and child groups register when they are
        /// added.
        /// </summary>
        public override void RegisterEvent()
        {
            if (this.IsRoot) return;
            this.GroupSizingModel.RegisterEvent(this.OnResultUpdated);
            this.msgInstance.Register<CalculationEvent>(this, e => { var calculation = this.CalculateMultiAxisAsync(); });
        }

        /// <summary>
        /// The group's own sizing model and its axes; child groups are unregistered on their own.
        /// </summary>
        public override void UnregisterEvent()
        {
            foreach (var axis in this._children.OfType<MAxis>())
            {
                axis.UnregisterEvent();
            }
            if (this.IsRoot) return;
            this.msgInstance.Unregister(this);
            this.GroupSizingModel.UnregisterEvent();
        }

        /// <summary>
        /// マルチ軸計算を行います。
        /// The group calculation runs for converter, simple converter, multifunction converter and
        /// multi-axis drive groups once every axis and child group of the group has its selection;
        /// other groups have nothing to calculate. A newer call cancels the one still running.
        /// </summary>
        public async Task CalculateMultiAxisAsync()
        {
            if (this.IsRoot) return;
            // Called whenever an axis of the group has a new result, which may complete a group
            // without a group calculation.
            this.RaisePropertyChanged(nameof(this.IsComplete));
            if (!this.HasGroupCalculation) return;

            this.PreviousTaskToken?.Cancel();
            var cts = new CancellationTokenSource();
            this.PreviousTaskToken = cts;
            try
            {
                await this.CalcSemaphore.WaitAsync(cts.Token);
                try
                {
                    this.CalculationStatus = CalculationStatus.Calculating;
                    this.msgInstance.Send(CalculationStatus.Calculating);

                    var results = await Task.Run(() => this.SearchOptimum(), cts.Token);
                    cts.Token.ThrowIfCancellationRequested();

                    // The results go to the group result list before the status that ends the run.
                    var status = results.Fold(
                        l => l,
                        r =>
                        {
                            foreach (var result in r)
                            {
                                this.msgInstance.Send(result);
                            }
                            return CalculationStatus.Finish;
                        });
                    this.msgInstance.Send(status);
                    this.CalculationStatus = status;
                    this.GroupSizingModel.GroupResultDetailViewModel.IsCalculating = false;
                }
                finally
                {
                    this.CalcSemaphore.Release();
                }
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
            }
            catch (Exception ex)
            {
                // As for an axis, a failure is raised to the application.
                await Application.Current.ThrowException(new CalculationException(ex.Message, ex));
            }
        }

        #endregion

        #region Interface

        public IEnumerator<MAxisAbs> GetEnumerator() => this._children.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this._children.GetEnumerator();

        #endregion

        protected override string CreateCandidateMessage()
        {
            var resultList = this.GroupSizingModel.GroupResultListViewModel.ResultList;
            var fixOrSelectItems = resultList.Items.Where(item => item.HiddenFix || item.HiddenSelect).Distinct();
            var hiddenNum = resultList.Items
                                .Count(item => (item.HiddenFix || item.HiddenSelect)
                                               || fixOrSelectItems.Count(i => i.MotorizeKey.EqualSerializeData(item.MotorizeKey)) == 0);
            var format = TranslateExtension.Translate.Invoke("NumberOfDisplayedResults", false);
            return string.Format(format, this.IsCalculationDuringuCancel ? "0" : hiddenNum.ToString());
        }

        #region Private Methods

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.CollectionChanged?.Invoke(this, e);
            this.RaisePropertyChanged(nameof(this.HasChildren));
            this.RaisePropertyChanged(nameof(this.AxisList));
        }

        /// <summary>
        /// A new group result selection makes the group complete or not, and a child group's
        /// selection is part of its parent's calculation.
        /// </summary>
        private async void OnResultUpdated(MotorizeCommonKeyAbs selected, bool isChanged)
        {
            this.RaisePropertyChanged(nameof(this.IsComplete));
            if (!this.Parent.IsRoot)
            {
                await this.Parent.CalculateMultiAxisAsync();
            }
        }

        private static void UnregisterEventWithDescendants(MAxisAbs item)
        {
            item.UnregisterEvent();
            if (item is MAxisGroup group)
            {
                foreach (var child in group.GroupList)
                {
                    child.UnregisterEvent();
                }
            }
        }

        private static int TakeFreeNumber(IList<int> usedNumbers)
        {
            var number = usedNumbers.FindFreeNumber();
            usedNumbers.Add(number);
            return number;
        }

        private static MAxisGroup RenewalGroupInner(MAxisGroup group, MAxisGroupSetting setting, IMessenger prjMsg, IList<int> usedGroupIds, IList<int> usedAxisIds, ProjectSetting prjSetting)
        {
            var newGroup = new MAxisGroup(group.GroupSizingModel.Copy().ViewModelList.ToArray(), setting);
            foreach (var item in group.OrderBy(c => c.SortOrder))
            {
                if (item is MAxis axis)
                {
                    newGroup.Add(newGroup.RenewalAxis(axis, prjSetting, prjMsg, () => TakeFreeNumber(usedAxisIds), axis.Name, true), false);
                }
                else
                {
                    var child = (MAxisGroup)item;
                    var childSetting = MAxisGroupSetting.CreateSetting(child.GroupSetting, prjSetting, prjMsg, TakeFreeNumber(usedGroupIds), child.Name);
                    childSetting = MAxisGroupSetting.CreateSetting(childSetting, setting, prjSetting, prjMsg);
                    newGroup.Add(RenewalGroupInner(child, childSetting, prjMsg, usedGroupIds, usedAxisIds, prjSetting), false);
                }
            }
            return newGroup;
        }

        #endregion

        #region Property For Calculation

        private CancellationTokenSource PreviousTaskToken { get; set; }

        /// <summary>
        /// Created lazily, so instances restored by DataContract deserialization still get it.
        /// </summary>
        private SemaphoreSlim CalcSemaphore => this._calcSemaphore ?? (this._calcSemaphore = new SemaphoreSlim(1, 1));

        private GroupCategory Category => this.GroupSetting.GroupCategory;

        private bool HasGroupCalculation =>
            this.Category.IsPowerRegenerationConverter || this.Category.IsSimpleConverter ||
            this.Category.IsMultiAxisDrive || this.Category.Type == MultiAxisType.MultifunctionConverter;

        /// <summary>
        /// 軸とグループの選定結果からグループの候補を探します。
        /// Runs on a worker thread; the results are sent by the caller.
        /// </summary>
        private Either<CalculationStatus, IEnumerable<GroupCalculationResult>> SearchOptimum()
        {
            var axes = this._children.OfType<MAxis>().ToArray();
            var groups = this._children.OfType<MAxisGroup>().ToArray();
            if (!axes.Any() || axes.Any(ax => !ax.IsComplete) || groups.Any(g => !g.IsComplete))
            {
                return Either.Left<CalculationStatus, IEnumerable<GroupCalculationResult>>(CalculationStatus.IncompleteAxis);
            }

            var axisItems = axes.Select(ax => ax.SizingModel.ResultDetailViewModel.SelectedItem).ToArray();
            var groupItems = groups.Select(g => g.GroupSizingModel.GroupResultDetailViewModel.SelectedItem).ToArray();
            var keys = axisItems.Select(item => item.MotorizeAxisKey).ToArray();

            var regenerativeOption = this.GroupSetting.RegenerativeOptionSetting;
            var voltageRange = this.Category.Type == MultiAxisType.MultifunctionConverter ? regenerativeOption.MultifunctionConverter.VoltageRageTextBox : null;
            var calSrc = new MultiAxisCalculationSources(
                axisItems.Select(item => item.MultiCalcSource).Concat(groupItems.Select(item => item.CalculationSource)),
                this.GroupSizingModel.GroupResultListViewModel.ResultList,
                ToInt(this.GroupSetting.DriveTemperature),
                ToInt(this.GroupSetting.DriveAltitude),
                voltageRange?.LowerVoltage,
                voltageRange?.UpperVoltage,
                axes.Select(ax => ax.SizingModel.MotorSelectionViewModel.SelectionManager.ConditionList));
            if (calSrc.IsTooManyMotionPattern)
            {
                return Either.Left<CalculationStatus, IEnumerable<GroupCalculationResult>>(CalculationStatus.TooManyMotionPattern);
            }

            IEnumerable<GroupCalculationResult> results;
            if (this.Category.IsMultiAxisDrive)
            {
                var candidate = new MotorizeKeyMultiAxisAmp(keys.OfType<MotorizeKeyServo>());
                results = new[] { candidate.SearchOptimumMultiAxisAmp(calSrc, this.GroupSetting.IsParent) };
            }
            else if (this.Category.IsPowerRegenerationConverter)
            {
                var names = regenerativeOption.PowerRegenerativeConverter.CandidateOptions.ToArray();
                var candidates = calSrc.GetFixedCandidates<MotorizeKeyCommonConverter>()
                    .Concat(ApplicationInfo.CommonConverterCollection
                        .Where(series => series.Volt == this.GroupSetting.PowerSupply.VoltageValue)
                        .SelectMany(series => series)
                        .Where(info => names.Contains(info.Name))
                        .OrderBy(info => info.RatedOutput)
                        .Select(info => new MotorizeKeyCommonConverter(info)));
                var drives = keys.Select(key => key.DriveInfo)
                    .Concat(groupItems.SelectMany(item => ((MotorizeKeyMultiAxisAmp)item.MotorizeKey).MotorizeKeys.Select(key => key.DriveInfo)));
                results = candidates.SearchOptimumConverter(calSrc, drives).ToArray();
            }
            else if (this.Category.IsSimpleConverter)
            {
                var names = regenerativeOption.SimpleConverter.CandidateOptions.ToArray();
                var candidates = calSrc.GetFixedCandidates<MotorizeKeySimpleConverter>()
                    .Concat(ApplicationInfo.SimpleConverterCollection
                        .Where(series => series.IsBoostTypeSimpleConverter == this.Category.IsBoostTypeSimpleConverter)
                        .SelectMany(series => series)
                        .Where(info => names.Contains(info.Name))
                        .OrderBy(info => info.PermissibleDriveCapacity)
                        .Select(info => new MotorizeKeySimpleConverter(info)));
                var components = axes.Zip(keys, (ax, key) => MultiAxisCalculationHelper.CreateSimpleConvereterComponentWithoutOption(ax.Name, (AmpInfo)key.DriveInfo, false))
                    .Concat(groups.Zip(groupItems, (g, item) => MultiAxisCalculationHelper.CreateSimpleConvereterComponentWithoutOption(g.Name, (AmpInfo)((MotorizeKeyMultiAxisAmp)item.MotorizeKey).TargetAmpKey.DriveInfo, false)));
                results = candidates.SearchOptimumSimpleConverter(calSrc, components.ToArray()).ToArray();
            }
            else
            {
                var candidates = calSrc.GetFixedCandidates<MotorizeKeyMultifunctionConverter>()
                    .Concat(ApplicationInfo.MultifunctionConverterCollection
                        .SelectMany(series => regenerativeOption.MultifunctionConverter.FilteringMultifunctionConverter(series))
                        .Select(info => new MotorizeKeyMultifunctionConverter(info, info.Name)));
                results = candidates.SearchOptimumMultifunctionConverter(calSrc, keys.OfType<MotorizeKeyInverter>().ToArray()).ToArray();
            }
            return Either.Right<CalculationStatus, IEnumerable<GroupCalculationResult>>(results);
        }

        /// <summary>
        /// The selected value of a temperature or altitude condition as a number.
        /// </summary>
        private static int? ToInt(SingleSelectionComboBoxGroup condition)
        {
            int value;
            return int.TryParse(condition.SingleSelectionOptions.SelectedValue, out value) ? value : (int?)null;
        }

        #endregion

        #region Undo Redo
        private byte[] originalBinGroupSizingModel = null;
        private byte[] originalBinGroupSetting = null;
        #endregion
    }
}
