/*
 * Result list for one axis setting, filled from calculation messages. Call Initialize first: it
 * rebuilds ResultList from the current one and stores the axis setting and the detail view model.
 * Then call RegisterEvent, and later UnregisterEvent to undo it. Status messages set the error
 * text, the warning flag and the detail selection. Each incoming result becomes a ResultItem whose
 * select and fix changes are routed back here. Threshold changes on data-bar columns request
 * recalculation, and the inertia-ratio judgment option drives a status-bar hint.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using BrareTraService.MMvvmLight;
using SyneRia;
using SyneRia.IO;
using SyneRia.Localization;
using BrareTra;
using ModelService;
using ModelService.Exceptions;
using ModelService.Component.Result;
using ModelService.Calculation;
using ModelService.Component.SecretFunction;
using BrareTra.UIKit;
using ModelService.Component;
using ModelService.Component.Project;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// 結果の複数表示VieモデルAbs
    /// </summary>
    [DataContract(Namespace = "")]
    public class ResultListViewModel : ResultListViewModelAbs<ResultList>
    {
        #region プロパティ

        /// <summary>
        /// 表示項目の情報を取得する
        /// </summary>
        protected override ResultListInfo ResultListInfo
        {
            // Column definitions come from application-wide info, so every instance of this view
            // model shares them.
            get { return ApplicationInfo.ResultListInfo; }
        }

        /// <summary>
        /// 3.00A以下以外の互換を取得する。
        /// </summary>
        public AppVersion CompatibleVersion
        {
            get
            {
                // Both parts start at AppVersion.First, and the property returns the later of the
                // two.
                var hasDisableJudgmentAppVersion = AppVersion.First;
                if (ResultList.HasDisableJudgmentCheckedOfInertiaRatio)
                {
                    // A checked judgment-disable option raises this part to 1.050C.
                    hasDisableJudgmentAppVersion = new AppVersion("1.050C");
                }

                var candidateAppVersion = AppVersion.First;
                if (ResultList.Candidates.Any())
                {
                    // Takes the highest compatible version among the candidates. The Any guard
                    // keeps Max away from an empty sequence, which would throw.
                    candidateAppVersion = ResultList.Candidates
                        .Select(c => c.CompatibleVersion)
                        .Max();
                }

                // Example: judgment disabled and every candidate at First gives 1.050C. Judgment
                // off and one candidate above 1.050C gives that candidate's version.
                return new AppVersion[] { hasDisableJudgmentAppVersion, candidateAppVersion }.Max();
            }
        }

        /// <summary>
        /// Reads the flag only when the selected candidate is a MotorizeKeyServo. No selection, or
        /// a candidate of another type, gives false.
        /// </summary>
        public bool IsSelectedPartnerGearBox
        {
            get
            {
                if (ResultList.SelectedCandidate != null
                    && ResultList.SelectedCandidate is MotorizeKeyServo)
                {
                    return ((MotorizeKeyServo)ResultList.SelectedCandidate).IsSelectedPartnerGearBox;
                }
                return false;
            }
        }

        /// <summary>
        /// 設定値に予定している軸設定
        /// </summary>
        private MAxisSetting AxisSetting { get; set; }

        /// <summary>
        /// 結果詳細表示ビュー
        /// </summary>
        private ResultDetailViewModel ResultDetail { get; set; }

        /// <summary>
        /// ステータスバーの表示内容。
        /// </summary>
        public StatusBarContent StatusBarContent
        {
            get { return _statusBarContent; }
            // Set raises the change notification only when the new value differs from the stored
            // one.
            private set { Set(ref _statusBarContent, value, "StatusBarContent"); }
        }
        private StatusBarContent _statusBarContent;

        #endregion //プロパティ

        #region 外部に公開するメソッド

        /// <summary>
        /// 初期化
        /// 軸設定、結果詳細表示ビューは結果計算に必要なため依存性を注入する。
        /// </summary>
        public void Initialize(MAxisSetting axisSetting, ResultDetailViewModel resultDetail, IEnumerable<string> cancellationTarget)
        {
            // The base Initialize swaps in a new ResultList built from the old one. It must run
            // first so that ResultList.Initialize below acts on the new object.
            Initialize(cancellationTarget);
            AxisSetting = axisSetting;
            ResultDetail = resultDetail;
            // A freshly rebuilt list counts as having no user selection change yet.
            IsSelectChanged = false;
            ResultList.Initialize(axisSetting);
        }

        /// <summary>
        /// イベント登録
        /// </summary>
        public void RegisterEvent()
        {
            // Status changes and single results are separate message types, each with its own
            // handler.
            this.Register<CalculationStatus>(this, OnCalculationStatusChanged);
            this.Register<CalculationResult>(this, OnReciveCalculationResult);

            //閾値が変更されたら再計算させる処理を登録する。
            foreach (DataBarColumn col in ResultList.Columns.Values.OfType<DataBarColumn>())
            {
                // Threshold edits on each data-bar column go to the base OnPropertyChanged, which
                // asks for recalculation.
                col.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnPropertyChanged);
                if (col.HasDisableJudgment)
                {
                    col.PropertyChanged += this.OnDisableJudgmentCheckChanged;
                    // Raising the property right after subscribing runs
                    // OnDisableJudgmentCheckChanged once. The status bar then matches the state
                    // already loaded in the column.
                    col.RaisePropertyChanged("IsDisableJudgmentChecked");
                }
            }

            // Secret-function toggles arrive on the default messenger as a code paired with a
            // flag.
            Messenger.Default.Register<Tuple<Code, bool>>(this, OnSecretFunctionChanged);
        }
        /// <summary>
        /// イベント登録解除
        /// </summary>
        public void UnregisterEvent()
        {
            // Removes every registration this object holds on the default messenger, including the
            // secret-function one.
            Messenger.Default.Unregister(this);
            // The loop walks the current ResultList's columns, so this must run before Initialize
            // replaces the list. Removing a new delegate works because delegates compare equal by
            // target and method.
            foreach (DataBarColumn col in ResultList.Columns.Values.OfType<DataBarColumn>())
            {
                col.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnPropertyChanged);
                if (col.HasDisableJudgment)
                {
                    col.PropertyChanged -= this.OnDisableJudgmentCheckChanged;
                }
            }
            MsgInstance.Unregister(this);

            ResultList.UnregisterEvent();
        }

        #endregion //外部に公開するメソッド

        #region privateメソッド

        /// <summary>
        /// イナーシャ比判定無効の変更通知を受け取ったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDisableJudgmentCheckChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDisableJudgmentChecked")
            {
                // The hint shows while the option is checked and clears when it is unchecked. If
                // several columns have the option, the latest change decides.
                if (((DataBarColumn)sender).IsDisableJudgmentChecked)
                {
                    this.StatusBarContent = ResultListViewModel.ContentForDisableJudgmentOfInertiaRatio;
                }
                else
                {
                    this.StatusBarContent = StatusBarContent.Empty;
                }
            }
        }

        /// <summary>
        /// A single shared instance of the inertia-ratio status-bar content, reused on every check.
        /// </summary>
        private static readonly StatusBarContent ContentForDisableJudgmentOfInertiaRatio = new StatusBarContent("MSG_DisableJudgmentMessageInStatusBar", "DisableJudgmentOfInertiaRatio", "HINT_DisableJudgmentOfInertiaRatio");

        /// <summary>
        /// 計算状態変更メッセージを受信した場合
        /// </summary>
        /// <param name="status"></param>
        private void OnCalculationStatusChanged(CalculationStatus status)
        {
            switch (status)
            {
                // A new run clears the previous error and tells the list that collection is
                // starting.
                case CalculationStatus.CalculationStart:
                    ErrorMessage = null;
                    IsWarning = true;
                    ResultList.CalculationStart();
                    break;
                case CalculationStatus.CalculationEnd:
                    IsWarning = true;
                    // The flag passed is true when either the motor capacity or the drive capacity
                    // is specified in the axis setting.
                    ResultList.CalculationEnd(AxisSetting.IsSpecifiedMotorCapacity || AxisSetting.IsSpecifiedDriveCapacity);

                    // Zero items after the run means no candidate, so the detail pane is cleared.
                    if (!ResultList.Items.Any())
                    {
                        ErrorMessage = "MSG_NoCandidate";
                        ResultDetail.SelectedItem = null;
                    }
                    else
                    {
                        // The detail pane shows the first item whose Select is true. With none
                        // selected, FirstOrDefault returns null and the pane is cleared.
                        ResultDetail.SelectedItem = (ResultItem)ResultList.Items.FirstOrDefault(item => item.Select.Value);
                        this.UpdateResultGroups();
                    }
                    break;
                case CalculationStatus.NoMotorDrive:
                    // The text depends on which conditions left no candidate.
                    ErrorMessage = ResultListViewModel.CreateNoMotorDriveErrorMessage(AxisSetting);
                    ResultDetail.SelectedItem = null;
                    IsWarning = true;
                    break;
                case CalculationStatus.IncompleteSetting:
                    ErrorMessage = "MSG_IncompleteSetting";
                    ResultDetail.SelectedItem = null;
                    IsWarning = true;
                    break;
                case CalculationStatus.TooManyMotionPattern:
                    ErrorMessage = "MSG_TooManyMotionPattern";
                    ResultDetail.SelectedItem = null;
                    IsWarning = true;
                    break;
                case CalculationStatus.EmptyResult:
                    ErrorMessage = "MSG_NoCandidate";
                    ResultDetail.SelectedItem = null;
                    IsWarning = true;
                    break;
                // Before the first run the text is a prompt rather than a warning, so IsWarning is
                // false.
                case CalculationStatus.BeforeStart:
                    ErrorMessage = "MSG_CalcStartButton";
                    IsWarning = false;
                    ResultDetail.SelectedItem = null;
                    break;
                case CalculationStatus.CantUseServoByDriveType:
                    ErrorMessage = "MSG_MultifuncitionConverterCantUseServo";
                    IsWarning = true;
                    ResultDetail.SelectedItem = null;
                    break;
                // Other statuses change no message or selection, but the servo flag below is still
                // recomputed.
                default: break;
            }
            // Recomputed after every status. It is true if the selected candidate or any fixed
            // candidate is a MotorizeKeyServo.
            AxisSetting.HasServoResultItems =
                ResultList.SelectedCandidate is MotorizeKeyServo
                || ResultList.FixedCandidates.Any(item => item is MotorizeKeyServo);
        }

        /// <summary>
        /// 数値入力がおかしいため計算できなかった場合、エラーメッセージを作て返す
        /// </summary>
        /// <returns></returns>
        private static string CreateNoMotorDriveErrorMessage(MAxisSetting axisSetting)
        {
            bool hasCandidateByTargetDriveType = axisSetting.HasCandidateByTargetDriveType();
            bool hasCandidateByPowerSupplyVoltage = axisSetting.HasCandidateByPowerSupplyVoltage();

            // Picks the text by which checks failed. Both failing names the drive display and the
            // power supply voltage, and one failing names only that one. If both have candidates,
            // the generic message is used. Example: only the voltage check failing returns the
            // string ending in @PowerSupplyVoltage.
            if (!hasCandidateByTargetDriveType && !hasCandidateByPowerSupplyVoltage)
                return "@MSG_NoMotorDriveAPartOfConditions`\\@DriveSelectionSetting@Colon@DisplayOfDrive, @PowerSupplyVoltage";
            else if (!hasCandidateByTargetDriveType)
                return "@MSG_NoMotorDriveAPartOfConditions`\\@DriveSelectionSetting@Colon@DisplayOfDrive";
            else if (!hasCandidateByPowerSupplyVoltage)
                return "@MSG_NoMotorDriveAPartOfConditions`\\@DriveSelectionSetting@Colon@PowerSupplyVoltage";

            return "MSG_NoMotorDrive";
        }

        /// <summary>
        /// 計算結果受信メッセージを受信した場合
        /// </summary>
        /// <param name="result">計算結果</param>
        private void OnReciveCalculationResult(CalculationResult result)
        {
            // Each result becomes an item bound to the current columns, is added to the list, and
            // then gets its select and fix callbacks. Each closure captures its own item.
            var item = new ResultItem(ResultList.Columns, result);
            ResultList.Add(item);
            item.RegisterEvent(() => OnSelectChanged(item), () => OnFixChanged(item));
        }

        /// <summary>
        /// 選択状態が変更された場合
        /// </summary>
        /// <param name="item">結果データ</param>
        private void OnSelectChanged(ResultItemAbs item)
        {
            // The list updates its selection state first. The detail pane then shows the item if
            // it is now selected, or clears if it was deselected.
            ResultList.SelectChanged(item);
            ResultDetail.SelectedItem = item.Select.Value ? (ResultItem)item : null;
            // Records that the user changed the selection since the last Initialize.
            IsSelectChanged = true;
        }

        /// <summary>
        /// 固定状態が変更された場合
        /// </summary>
        /// <param name="item">結果データ</param>
        private void OnFixChanged(ResultItemAbs item)
        {
            ResultList.FixChanged(item);
        }

        /// <summary>
        /// 秘密機能の通知を受け付けた場合
        /// </summary>
        /// <param name="code">秘密機能</param>
        private void OnSecretFunctionChanged(Tuple<Code, bool> code)
        {
            // Only the CurrentEffectiveLoadRate code acts here, and the flag in Item2 is not read.
            // Clearing the cache and raising DisplaySettingList makes bindings fetch a rebuilt
            // list.
            if (code.Item1 == Code.CurrentEffectiveLoadRate)
            {
                ResetDisplaySetting();       // 表示条件設定の値をリセット
                RaisePropertyChanged("DisplaySettingList");
            }
        }

        #endregion //privateメソッド

        #region 3.00A以下との互換処理

        /// <summary>
        /// プロジェクトの書出し前処理
        /// </summary>
        public void EnsureForwardCompatibilityOfSaveProject()
        {
            // Runs before the project is written. The list adjusts its own data for that.
            ResultList.EnsureForwardCompatibility();
        }

        #endregion //3.00A以下との互換処理
    }
}
