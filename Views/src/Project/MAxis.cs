/*
 * Represents one child axis in a multi-axis project tree. It wraps a SizingModel and its
 * MAxisSetting, and drives sizing calculations through a messenger that it owns. CalculationEvent
 * messages go to CalculateAxisAsync, which cancels and replaces the previous token source under
 * CancelSemaphore; CalculateAxisInnerAsync then runs one calculation at a time under
 * CalcSemaphore, builds a CalculationSource and hands it to a SizeCalculator on a worker thread.
 * CalculationStatus messages update the progress counters and push IsCalculating up to the parent
 * groups. RegisterEvent must run before any messages are handled, and change tracking compares
 * against the binary snapshots taken by AcceptChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using SyneRia.Core;
using SyneRia.Extensions;
using BrareTra.Extensions;
using BrareTra.Localization;
using BrareTra.UIKit;
using ModelService.Component;
using ModelService.Component.Project;
using ModelService.Calculation;
using ModelService.Component.Mechanism;
using ModelService.Component.Result;
using ModelService.Component.SecretFunction;
using ModelService.Exceptions;
using SyneRia.Extensions.Object;
using System.Windows.Threading;
using Views.Common;
using MechanismType = ModelService.Component.Mechanism.MechanismType;
using System.ComponentModel;

namespace Views.Project
{
    /// <summary>
    /// マルチDD軸機能の子軸クラスです。
    /// </summary>
    [DataContract()]
    public class MAxis : MAxisAbs
    {
        #region Fields
        private SubViewModelBase _currentSetting;
        private MAxisSetting _axisSetting;
        private SemaphoreSlim _cancelSemaphore;
        private SemaphoreSlim _calcSemaphore;
        /// <summary>
        /// Messenger created per axis and also handed to the SizingModel; calculation events,
        /// statuses and selection steps for this axis travel on it.
        /// </summary>
        private readonly IMessenger msgInstance = new Messenger();
        /// <summary>
        /// Stays null until the first CalculateAsync, which is why the status handler reaches it
        /// with null-conditional access.
        /// </summary>
        private SizeCalculator sizeCalculator = null;
        /// <summary>
        /// Holds either a status or a built calculation source; starts as Waiting and is replaced
        /// when a recalculating event rebuilds it.
        /// </summary>
        private Either<CalculationStatus, CalculationSource> _calcSource = Either.Left<CalculationStatus, CalculationSource>(CalculationStatus.Waiting);
        #endregion

        #region Constructor

        /// <summary>
        /// AxisSetting must be assigned first because the SizingModel receives it; the change
        /// snapshot is taken before CurrentSetting is assigned, and that setter writes back into
        /// AxisSetting.CurrentStep.
        /// </summary>
        public MAxis(IEnumerable<SubViewModelBase> sizingModels, MAxisSetting setting, Func<Task> multiCalc, IEnumerable<Code> temporarySecretCodes = null,
            IEnumerable<string> cancellationTarget = null)
        {
            this.AxisSetting = setting;
            this.SizingModel = new SizingModel(sizingModels, this.msgInstance, this.AxisSetting,temporarySecretCodes, cancellationTarget);
            this.AcceptChanges();
            this.CurrentSetting = this.SizingModel.GetViewModel(this.AxisSetting.CurrentStep);
            this.MultiAxisCalculator = multiCalc;
        }

        #endregion

        #region Properties

        public override string Name
        {
            get { return this.AxisSetting.AxisName; }
            // Blank or whitespace names are ignored without notification; CalculationProcessTitle
            // is also raised because the multi-axis title embeds Name.
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    this.AxisSetting.AxisName = value;
                    this.RaisePropertyChanged(nameof(this.Name));
                    this.RaisePropertyChanged(nameof(this.CalculationProcessTitle));
                }
            }
        }

        public override bool HasChildren => false;

        public override int SortOrder
        {
            get { return this.AxisSetting.SortOrder; }
            set { this.AxisSetting.SortOrder = value; }
        }

        public override bool IsComplete => this.SizingModel.ResultDetailViewModel.IsSelectionComplete;
        /// <summary>
        /// The value is dereferenced, so it must not be null; the step is copied into AxisSetting
        /// so it is serialised with the setting.
        /// </summary>
        public SubViewModelBase CurrentSetting
        {
            get { return this._currentSetting; }
            set
            {
                this.AxisSetting.CurrentStep = value.SelectionStep;
                this.Set(ref this._currentSetting, value);
                // Runs on every assignment of a MotionPattern view model, whether or not Set
                // reported a change.
                if (this._currentSetting.SelectionStep == SelectionStep.MotionPattern)
                {
                    this.SizingModel.MotionPatternViewModel.RaiseCurrentStepChanged();
                }
            }
        }

        public override MultiAxisType SystemType => this.AxisSetting.GroupCategory.Type;

        public override int GroupCount => 0;

        public override int ChildGroupCount => 0;

        public override int AxisCount => 1;

        public override IMessenger ProjectMessenger => this.AxisSetting.ProjectMessenger;

        public override bool HasCandidates => this.SizingModel.ResultListViewModel.HasCandidates;

        public override bool IsSelectedPartnerGearBox => this.SizingModel.ResultListViewModel.IsSelectedPartnerGearBox;

        [DataMember(Order = 1)]
        public MAxisSetting AxisSetting
        {
            get { return this._axisSetting; }

            private set { this._axisSetting = value; }
        }

        [DataMember(Order = 2)]
        public SizingModel SizingModel { get; private set; }

        private Func<Task> MultiAxisCalculator { get; }

        public string LoadMechanismNameForPrint
        {
            get
            {
                var l = this.SizingModel.MechanismViewModel.SelectedLoadMechanism;
                var name = l.Name;
                var winder = l as WinderLoadMechanism;
                if (winder != null)
                {
                    return "{0} - {1}`@" + name + "`@" + winder.WinderTypeName;
                }
                else
                {
                    return name;
                }
            }
        }

        public string CalculationProcessTitle
        {
            get
            {
                // The title is treated as multi-axis whenever the group type is anything other
                // than None; in that case it carries the axis Name as an extra segment, and a
                // winder adds its type name as a further segment.
                var isMulti = this.AxisSetting.GroupCategory.Type != MultiAxisType.None;
                var l = this.SizingModel.MechanismViewModel.SelectedLoadMechanism;
                var name = l.Name;
                var winder = l as WinderLoadMechanism;
                if (winder != null)
                {
                    var winderType = winder.WinderTypeName;
                    return isMulti
                        ? "{0}[{1} - {2} - {3}]`@CalculationProcessView`" + this.Name + "`@" + name + "`@" + winderType
                        : "{0}[{1} - {2}]`@CalculationProcessView`@" + name + "`@" + winderType;
                }
                else
                {
                    return isMulti
                        ? "{0}[{1} - {2}]`@CalculationProcessView`" + this.Name + "`@" + name
                        : "{0}[{1}]`@CalculationProcessView`@" + name;
                }
            }
        }

        /// <summary>
        /// When false, CalculateAxisInnerAsync neither rebuilds the calculation source nor
        /// calculates; the Report check still runs before this flag is tested.
        /// </summary>
        public bool CanCalculation { get; set; } = true;

        public bool IsResultSelectChanged => this.SizingModel.ResultListViewModel.IsSelectChanged;

        #endregion

        #region Public Methods
        /// <summary>
        /// Binary snapshots that IsModify uses as its baseline; the constructor takes the first
        /// pair.
        /// </summary>
        public override void AcceptChanges()
        {
            this.originalBinSizingModel = this.SizingModel.SerializeBinary();
            this.originalBinAxisSetting = this.AxisSetting.SerializeBinary();
        }

        /// <summary>
        /// True if either the sizing model or the axis setting differs from its snapshot; needs
        /// AcceptChanges to have run first, which the constructor ensures.
        /// </summary>
        public override bool IsModify()
        {
            var newData = this.SizingModel.Copy();
            return newData.IsModify(this.originalBinSizingModel.DeserializeBinary<SizingModel>()) ||
                   this.AxisSetting.Copy().IsModify(this.originalBinAxisSetting.DeserializeBinary<MAxisSetting>());
        }

        public override void RegisterEvent()
        {
            this.SizingModel.RegisterEvent(this.OnResultUpdated);
            this.msgInstance.Register<CalculationEvent>(this, this.OnReceiveCalculationEvent);
            this.msgInstance.Register<CalculationStatus>(this, this.OnCalculationStatusChanged);
            this.msgInstance.Register<SelectionStep>(this, this.OnSelectionStepChanged);

            // The restart is posted at Input priority after the handlers above are registered, so
            // the initial calculation is handled by them; it is skipped when no WPF Application
            // exists.
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.InvokeAsync(() =>
                    this.msgInstance.Send(CalculationEvent.CalculationRestarted), DispatcherPriority.Input);
            }
            // Only the mechanism selected at registration time is watched; UnregisterEvent
            // detaches from whichever mechanism is selected at that point.
            if(this.SizingModel.MechanismViewModel.SelectedLoadMechanism is WinderLoadMechanism winder)
            {
                winder.PropertyChanged += this.WinderPropertyChanged;
            }
        }

        public override void UnregisterEvent()
        {
            if (this.SizingModel.MechanismViewModel.SelectedLoadMechanism is WinderLoadMechanism winder)
            {
                winder.PropertyChanged -= this.WinderPropertyChanged;
            }
            this.msgInstance.Unregister(this);
            this.SizingModel.UnregisterEvent();
        }

        protected override string CreateCandidateMessage()
        {
            // The count covers items that are hidden-fixed or hidden-selected, plus items whose
            // MotorizeKey matches no such item. For example, with A hidden, B sharing A's key and
            // C unrelated, A and C are counted, giving 2.
            var fixOrSelectItems = this.SizingModel.ResultListViewModel.ResultList.Items
                                       .Where(item => item.HiddenFix || item.HiddenSelect).Distinct();
            var hiddenNum = this.SizingModel.ResultListViewModel.ResultList.Items
                                .Count(item => (item.HiddenFix || item.HiddenSelect)
                                               || fixOrSelectItems.Count(i => i.MotorizeKey.EqualSerializeData(item.MotorizeKey)) == 0);
            var format = TranslateExtension.Translate.Invoke("NumberOfDisplayedResults", false);
            // Shows 0 while a calculation is being cancelled.
            return string.Format(format, this.IsCalculationDuringuCancel ? "0" : hiddenNum.ToString());
        }

        public void Send<T>(T message)
        {
            this.msgInstance.Send(message);
        }

        /// <summary>
        /// Returns this so calls can be chained; passing false leaves all settings and candidates
        /// untouched.
        /// </summary>
        public MAxis ClearFilteringCondition(bool needsSettingClear)
        {
            if (needsSettingClear)
            {
                this.SizingModel.DriveSelectionViewModel.DriveSelectionClearSetting(false);
                this.SizingModel.MotorSelectionViewModel.MotorSelectionClearSetting(false);
                this.SizingModel.ResultListViewModel.ResultList.InitializeCandidates();
            }
            return this;
        }
		#endregion

        private void WinderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a WinderType change alters the title text.
            if(e.PropertyName == nameof(WinderLoadMechanism.WinderType))
            {
                this.RaisePropertyChanged(nameof(this.CalculationProcessTitle));
            }
        }

        #region Private Methods

        /// <summary>
        /// Messenger handler; async void lets the sender continue while the calculation runs.
        /// </summary>
        private async void OnReceiveCalculationEvent(CalculationEvent calc)
        {
            await this.CalculateAxisAsync(calc);
        }

        /// <summary>
        /// Progress counters. Start resets the count and reads the series total, or 0 before any
        /// calculator exists; each series end adds one; End snaps the count to the total. For
        /// example, with 5 series the count reads 3 after three series ends and becomes 5 at End.
        /// </summary>
        private async void OnCalculationStatusChanged(CalculationStatus status)
        {
            this.CalculationStatus = status;
            switch (status)
            {
                case CalculationStatus.CalculationStart:
                    this.CalculationResultCount = 0;
                    this.CandidateSeriesCount = this.sizeCalculator?.SeriesCount ?? 0;
                    break;
                case CalculationStatus.SeriesCalculationEnd:
                    this.CalculationResultCount++;
                    break;
                case CalculationStatus.CalculationEnd:
                    this.CalculationResultCount = this.CandidateSeriesCount;
                    // Pauses before UpdateIsCalculating so the final count is in place first.
                    await Task.Delay(500);
                    break;
                case CalculationStatus.StopCalcCalcurate:
                    // Cancels the calculator that is currently running, if any.
                    this.sizeCalculator?.Cancel();
                    break;
                case CalculationStatus.CalculationError:
                    // エラー発生時はカウントのクリアを行わない
                    break;
                case CalculationStatus.Success:
                    break;
            }
            // Runs for every status, including Error and Success.
            this.UpdateIsCalculating();
        }

        private void OnSelectionStepChanged(SelectionStep step)
        {
            this.CurrentSetting = this.SizingModel.GetViewModel(step);
        }

        private async Task CalculateAxisAsync(CalculationEvent msg)
        {
            // Cancelling the old token and creating the new one happen under one lock, so two
            // events cannot interleave the swap. The calculation itself waits outside this lock,
            // which lets a newer event cancel one that is still queued.
            await this.CancelSemaphore.WaitAsync();
            try
            {
                this.PreviousTaskToken?.Cancel();
                this.PreviousTaskToken = new CancellationTokenSource();
                this.InitializeCandidates(msg);
            }
            finally
            {
                this.CancelSemaphore.Release();
            }
            await this.CalculateAxisInnerAsync(msg, this.PreviousTaskToken);
        }

        private void InitializeCandidates(CalculationEvent calculationEvent)
        {
            // UpdateCatalog in a single-axis or non-common-bus setup asks the user to reset
            // candidates, but only if candidates exist; other group types have the top parent
            // recompute for power supply voltage instead. UpdateCatalogModelOnly always uses the
            // plain prompt when candidates exist.
            if (calculationEvent == CalculationEvent.UpdateCatalog)
            {
                // モータ選定とレポート単独出力以外は軸情報が初期化されたタイミングでギヤボックスを初期化する
                if (this.AxisSetting.GroupCategory.Type == MultiAxisType.None ||
                    this.AxisSetting.GroupCategory.Type == MultiAxisType.NotCommonBus)
                {
                    if (this.HasCandidates)
                    {
                        AlertMessenger.Show(9217, s => this.SizingModel.ResultListViewModel.InitializeCandidates());
                    }
                }
                else
                {
                    // 電源が選ばれていたら再計算
                    this.TopParent.OnPowerSupplyVoltageChanged();
                }
            }
            else if (calculationEvent == CalculationEvent.UpdateCatalogModelOnly)
            {
                if (this.HasCandidates)
                {
                    AlertMessenger.Show(8961, s => this.SizingModel.ResultListViewModel.InitializeCandidates());
                }
            }
        }

        private async Task CalculateAxisInnerAsync(CalculationEvent msg, CancellationTokenSource cts)
        {
            try
            {
                // The token is checked before waiting and again after acquiring the lock, so a
                // request superseded while queued returns without calculating.
                cts.Token.ThrowIfCancellationRequested();
                await this.CalcSemaphore.WaitAsync(cts.Token);
                try
                {
                    if (cts.IsCancellationRequested) return;

                    // Report groups whose mechanism is Rotation, DryMfg or Vibration are marked
                    // NotCalculated instead of being sized.
                    if (this.AxisSetting.GroupCategory.Type == MultiAxisType.Report &&
                        (this.SizingModel.MechanismViewModel.SelectedLoadMechanism.MechType == MechanismType.Rotation
                        || this.SizingModel.MechanismViewModel.SelectedLoadMechanism.MechType == MechanismType.DryMfg
                        || this.SizingModel.MechanismViewModel.SelectedLoadMechanism.MechType == MechanismType.Vibration))
                    {
                        this.msgInstance.Send(CalculationStatus.NotCalculated);
                        return;
                    }

                    if (this.CanCalculation)
                    {
                        if (msg == CalculationEvent.CalculationRestarted || msg == CalculationEvent.SelectRegenerativeOption ||
                            msg == CalculationEvent.UpdateCatalog || msg == CalculationEvent.UpdateCatalogModelOnly ||
                            msg == CalculationEvent.FixSeries || msg == CalculationEvent.AddLoadCondition ||
                            msg == CalculationEvent.RemoveLoadCondition || msg == CalculationEvent.ResultInitailized ||
                            msg == CalculationEvent.MotorDriveChanged || msg == CalculationEvent.PowerSupplyVoltageChanged ||
                            msg == CalculationEvent.PartnerGearBoxChanged || msg == CalculationEvent.ResultSettingsChanged)
                        {
                            // カタログ取り込みは機構が無くても動作する。
                            // 計算をするときしかおかしくなることはない
                            try
                            {
                                // Distance per revolution is derived from the mechanism and
                                // transmission and set on the motion pattern before the
                                // calculation source is built. A failure here is reported and ends
                                // this run without calculating.
                                var dpr = SingleAxisCalculation.CalcDistancePerRev(this.SizingModel.MechanismViewModel.SelectedLoadMechanism,
                                                                                   this.SizingModel.TransmissionViewModel.TransmissionManager);
                                this.SizingModel.MotionPatternViewModel.SetDs(dpr);
                                this._calcSource = this.SizingModel.ToCalculationSource(this.AxisSetting.NeedsSelectRegenerativeOption);
                            }
                            catch (Exception ex)
                            {
                                await Application.Current.ThrowException(new CalculationException(ex.Message, ex));
                                return;
                            }
                        }
                        else if (msg == CalculationEvent.CancelSeries)
                        {
                            ////再計算ではないので、カタログやギヤボックスが変更されている可能性がある
                            ////そのため、取り込んでいるカタログを強制的に更新する
                            this._calcSource = this._calcSource.Select(
                                src => new CalculationSource(src, this.SizingModel.ResultListViewModel.ResultList));
                        }
                        // Events not listed above, and CancelSeries, calculate with the previously
                        // built source rather than rebuilding it from the current settings.
                        await this.CalculateAsync(this._calcSource, cts);
                    }
                }
                finally
                {
                    // Reached only after WaitAsync succeeded, so the release always matches an
                    // acquire and the next queued run can proceed.
                    this.CalcSemaphore.Release();
                }
            }
            catch (OperationCanceledException) when (cts.IsCancellationRequested)
            {
            }
        }

        /// <summary>
        /// A new calculator is created per run and stored in the field, so the Start and Stop
        /// status handlers act on the current run. Errors are reported only when the run was not
        /// cancelled.
        /// </summary>
        private async Task CalculateAsync(Either<CalculationStatus, CalculationSource> calcSource, CancellationTokenSource cts)
        {
            try
            {
                this.sizeCalculator = new SizeCalculator(cts);
                await Task.Run(async () => await this.sizeCalculator.InvokeAsync(this.msgInstance, calcSource), cts.Token);
            }
            catch (Exception ex)
            {
                if (!cts.IsCancellationRequested)
                {
                    await Application.Current.ThrowException(new CalculationException(ex.Message, ex));
                }
            }
        }

        /// <summary>
        /// IsComplete is raised first. When the selection changed inside a bus-sharing group,
        /// candidates are reset on the top parent, and also on the direct parent when its group has
        /// a parent type; the multi-axis calculation then runs in every case.
        /// </summary>
        private async void OnResultUpdated(MotorizeCommonKeyAbs selected, bool isChanged)
        {
            this.RaisePropertyChanged(nameof(this.IsComplete));
            try
            {
                // 選定条件の収集が完了しているかどうか
                if (isChanged && this.IsResultSelectChanged &&
                    this.Parent.SystemType != MultiAxisType.None && this.Parent.SystemType != MultiAxisType.NotCommonBus)
                {
                    this.TopParent.InitializeCandidates();
                    // 原反交換装置であれば、その子供も初期化する。
                    // グループ機能があるので、GroupCategoryのPropertyの方は親だけ
                    if(this.Parent.GroupSetting.GroupCategory.ParentType != ParentType.None)
                    {
                        this.Parent.InitializeCandidates();
                    }
                }
                await this.MultiAxisCalculator();
            }
            catch (Exception ex)
            {
                throw new CalculationException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Only pushes a true IsCalculating up to the parent, and also to the grandparent for a
        /// child group; nothing here sets those flags back to false, and nothing is pushed when the
        /// regenerative option is needed.
        /// </summary>
        private void UpdateIsCalculating()
        {
            // 定容量電源選定は下側の負荷をすべて接続したモータ容量にしか影響しないので、
            // 電源を再計算する必要が無い。
            if (!this.AxisSetting.NeedsSelectRegenerativeOption)
            {
                if (this.IsCalculating)
                {
                    this.Parent.GroupSizingModel.GroupResultDetailViewModel.IsCalculating = this.IsCalculating;
                    if (this.Parent.GroupSetting.GroupCategory.IsChildGroup)
                    {
                        this.Parent.Parent.GroupSizingModel.GroupResultDetailViewModel.IsCalculating = this.IsCalculating;
                    }
                }
            }
        }

        #endregion

        #region Property For Calculation

        /// <summary>
        /// 現在実行中の計算を取り消すためのトークン
        /// </summary>
        private CancellationTokenSource PreviousTaskToken { get; set; }

        /// <summary>
        /// Created lazily with one slot each, so they exist even when the object is built without
        /// running constructors or field initializers, as in DataContract deserialization.
        /// </summary>
        private SemaphoreSlim CancelSemaphore => this._cancelSemaphore ?? (this._cancelSemaphore = new SemaphoreSlim(1, 1));

        private SemaphoreSlim CalcSemaphore => this._calcSemaphore ?? (this._calcSemaphore = new SemaphoreSlim(1, 1));

        #endregion

        #region Undo Redo
        /// <summary>
        /// Null until AcceptChanges runs.
        /// </summary>
        private byte[] originalBinSizingModel = null;
        private byte[] originalBinAxisSetting = null;
        #endregion
    }
}
