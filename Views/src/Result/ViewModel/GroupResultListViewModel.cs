/*
 * Runs the result table for one axis group and keeps a detail view model pointed at the chosen
 * row. Initialize stores the group setting and the detail view model. It also picks the link
 * message key and prepares ResultList. RegisterEvent then subscribes to calculation status and
 * group result messages. Each GroupCalculationResult becomes a row, and each status change sets
 * ErrorMessage, updates the candidates and sets or clears ResultDetail.SelectedItem. Every handler
 * reads ResultDetail and ResultList, so Initialize must run before any message arrives, and
 * UnregisterEvent undoes what RegisterEvent attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.Command;
using ModelService;
using ModelService.Calculation;
using ModelService.Component.Result;
using ModelService.Component.Project;
using SyneRia;
using BrareTraService.MMvvmLight;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// 群サーボの結果テーブルの ViewModel
    /// </summary>
    [DataContract(Namespace = "")]
    public class GroupResultListViewModel : ResultListViewModelAbs<GroupResultList>
    {
        /// <summary>
        /// このグループの情報
        /// </summary>
        private MAxisGroupSetting GroupSetting { get; set; }

        /// <summary>
        /// GroupResultDetailViewModel
        /// </summary>
        private GroupResultDetailViewModel ResultDetail { get; set; }

        /// <summary>
        /// ドライブ手配タブに移動します。
        /// </summary>
        private RelayCommand _toDriveSelectionCommand;

        /// <summary>
        /// ドライブ手配タブに移動します。
        /// </summary>
        /// <returns></returns>
        public RelayCommand ToDriveSelectionCommand
        {
            get
            {
                // The command is created on first access and then reused. The lambda reads
                // GroupSetting when the command runs, not when it is created, so it sends through
                // the messenger of the group set by the latest Initialize.
                if (_toDriveSelectionCommand == null) _toDriveSelectionCommand = new RelayCommand(() => GroupSetting.ProjectMessenger.Send(SelectionStep.DriveSelection));
                return _toDriveSelectionCommand;
            }
        }

        /// <summary>
        /// Column layout for group results comes from ApplicationInfo.GroupResultListInfo, not from
        /// the single-axis list info.
        /// </summary>
        protected override ResultListInfo ResultListInfo => ApplicationInfo.GroupResultListInfo;

        /// <summary>
        /// リンクメッセージ
        /// </summary>
        private string _linkMessage;

        /// <summary>
        /// リンクメッセージを取得または設定します。
        /// </summary>
        public string LinkMessage
        {
            get { return _linkMessage;}
            private set
            {
                // Set stores the key and raises LinkMessage. LinkMessage1 and LinkMessage2 are
                // computed from it and have no setters of their own, so they are notified here by
                // name.
                Set(ref _linkMessage, value);
                // For example, with "ConverterLink" the view reads "ConverterLink1" and
                // "ConverterLink2". When LinkMessage is null, C# concatenation treats null as
                // empty, so the derived values become just "1" and "2".
                RaisePropertyChanged("LinkMessage1");
                RaisePropertyChanged("LinkMessage2");
            }
        }

        /// <summary>
        /// Controlを挟んで二つのリンクメッセージを表示します。
        /// </summary>
        public string LinkMessage1 { get { return LinkMessage + "1"; }}

        /// <summary>
        /// Controlを挟んで二つのリンクメッセージを表示します。
        /// </summary>
        public string LinkMessage2 { get { return LinkMessage + "2"; } }

        /// <summary>
        /// <see cref="GroupResultListViewModel" />クラスの新しいインスタンスを設定します。処理を初期化する。
        /// </summary>
        /// <param name="groupSetting">このグループの情報</param>
        /// <param name="resultDetail">GroupResultDetailViewModel</param>
        /// <param name="cancellationTarget">CancellationTarget</param>
        public void Initialize(MAxisGroupSetting groupSetting, GroupResultDetailViewModel resultDetail, IEnumerable<string> cancellationTarget)
        {
            // The base initialization runs first. The error message then starts as the
            // incomplete-axis key, so the table shows that message until the first status message
            // replaces it.
            Initialize(cancellationTarget);
            ErrorMessage = "MSG_IncompleteAxis";
            // GroupSetting must be assigned before the link message check and
            // ResultList.Initialize below, because both read it.
            GroupSetting = groupSetting;
            ResultDetail = resultDetail;
            // This resets the flag that OnSelectChanged sets when the user picks a row.
            IsSelectChanged = false;

            // リンクメッセージの設定
            if (GroupSetting.GroupCategory.IsPowerRegenerationConverter || GroupSetting.GroupCategory.IsSimpleConverter || GroupSetting.GroupCategory.Type == MultiAxisType.ConverterMultiAxisDrive)
            {
                // Any converter-type group (power regeneration, simple converter or converter
                // multi-axis drive) is checked first. So a group that is both a converter and a
                // multi-axis drive gets the converter key.
                LinkMessage = "ConverterLink";
            }
            else if (GroupSetting.GroupCategory.IsMultiAxisDrive)
            {
                LinkMessage = "AmplifierLink";
            }
            else
            {
                // All other groups show no link text.
                LinkMessage = null;
            }

            ResultList.Initialize(GroupSetting);
        }

        /// <summary>
        /// イベントの登録
        /// </summary>
        public void RegisterEvent()
        {
            //イベント通知先の登録
            this.Register<CalculationStatus>(this, OnCalculationStatusChanged);
            this.Register<GroupCalculationResult>(this, OnReceiveGroupCalculationResult);
            // Each DataBarColumn is subscribed once per call. Calling RegisterEvent twice without
            // UnregisterEvent attaches the handler twice, and the handler then runs twice per
            // change.
            foreach (var item in ResultList.Columns.Values.OfType<DataBarColumn>())
            {
                item.PropertyChanged += OnPropertyChanged;
            }
        }

        /// <summary>
        /// イベントの登録解除
        /// </summary>
        public void UnregisterEvent()
        {
            // This walks the same DataBarColumn set as RegisterEvent so each handler added there
            // is removed.
            foreach (var item in ResultList.Columns.Values.OfType<DataBarColumn>())
            {
                item.PropertyChanged -= OnPropertyChanged;
            }
            MsgInstance.Unregister(this);
            ResultList.UnregisterEvent();
        }

        /// <summary>
        /// CalculationStatus を受信したときに実行されるイベントハンドラ
        /// </summary>
        /// <param name="status">状態番号</param>
        private void OnCalculationStatusChanged(CalculationStatus status)
        {
            // Statuses not listed below fall through with no change.
            switch (status)
            {
                // 計算中なら
                case CalculationStatus.Calculating:
                    // The previous error is cleared so that the Finish case can tell whether a new
                    // error was set during this run.
                    ErrorMessage = null;
                    ResultList.CalculationStart();
                    break;

                // 計算が終わったら
                case CalculationStatus.Finish:
                    ResultList.CalculationEnd(false);
                    // Say the run finished with no rows and no error: the result is "no
                    // candidate". If there are no rows but an error message is already set, the
                    // else branch runs instead. FirstOrDefault then yields null and the cast
                    // leaves the detail unselected.
                    if (ResultList.Items.Any() == false && string.IsNullOrEmpty(ErrorMessage))
                    {
                        ErrorMessage = "MSG_NoCandidate";
                        ResultDetail.SelectedItem = null;
                    }
                    else
                    {
                        // After the candidates are refreshed, the detail view shows the first row
                        // whose Select flag is true, or nothing if no row is selected.
                        ResultList.UpdateCandidates();
                        ResultDetail.SelectedItem = (GroupResultItem)ResultList.Items.FirstOrDefault(item => item.Select.Value);
                        UpdateResultGroups();
                    }
                    break;

                // 軸が不完全なら
                case CalculationStatus.IncompleteAxis:
                    ErrorMessage = "MSG_IncompleteAxis";
                    ResultDetail.SelectedItem = null;
                    break;

                // 同じ種類のモータが３軸を超えていたら
                case CalculationStatus.TooManyMotionPattern:
                    ErrorMessage = "MSG_TooManyMotionPattern";
                    ResultDetail.SelectedItem = null;
                    break;

                // アンプがないなら
                case CalculationStatus.NoAmplifier:
                    ErrorMessage = "MSG_NoAmplifier";
                    ResultDetail.SelectedItem = null;
                    break;

                // 回生組み合わせ不正なら
                case CalculationStatus.RegenerativeCombinationError:
                    ErrorMessage = "MSG_RegenerativeCombinationError";
                    ResultDetail.SelectedItem = null;
                    break;

                // オーバーカウントなら
                case CalculationStatus.OverCount:
                    ErrorMessage = "MSG_OverCountError";
                    // Only the over-count case also resets the candidates before the selection is
                    // cleared.
                    ResultList.InitializeCandidates();
                    ResultDetail.SelectedItem = null;
                    break;

                // シリーズまたは形名記号が異なるなら
                case CalculationStatus.DifferentSeriesOrModelSymbol:
                    ErrorMessage = "MSG_DifferentSeriesOrModelSymbol";
                    ResultDetail.SelectedItem = null;
                    break;


                //合成コンバータがなかったら
                case CalculationStatus.NoConverter:
                    ErrorMessage = "MSG_NoConverter";
                    ResultDetail.SelectedItem = null;
                    break;

                //回生による省エネグループがなかったら
                case CalculationStatus.NoEnergySavingGroup:
                    ErrorMessage = "MSG_NoEnergySavingGroup";
                    ResultDetail.SelectedItem = null;
                    break;

                //軸構成が組めなかった時
                case CalculationStatus.No_Candidate:
                    ErrorMessage = "MSG_NoCandidate";
                    ResultDetail.SelectedItem = null;
                    break;
            }
        }

        /// <summary>
        /// GroupCalculationResult を受信したときに実行されるイベントハンドラ
        /// </summary>
        /// <param name="result"></param>
        private void OnReceiveGroupCalculationResult(GroupCalculationResult result)
        {
            // Each row is built against the table's shared Columns, so its values line up with the
            // column set the table already uses.
            var item = new GroupResultItem(ResultList.Columns, result);
            ResultList.Add(item);
            // The callbacks capture this row, so select and fix changes are reported with the
            // exact row that raised them.
            item.RegisterEvent(() => OnSelectChanged(item), () => OnFixChanged(item));
        }

        /// <summary>
        /// 選択状態が変わったら
        /// </summary>
        private void OnSelectChanged(ResultItemAbs item)
        {
            // The table is told about the change first. The detail then shows the row only if it
            // became selected and is cleared if it was deselected.
            ResultList.SelectChanged(item);
            ResultDetail.SelectedItem = item.Select.Value ? (GroupResultItem)item : null;
            // This marks that the user changed the selection since the last Initialize.
            IsSelectChanged = true;
        }

        /// <summary>
        /// 固定状態が変わったら
        /// </summary>
        private void OnFixChanged(ResultItemAbs item)
        {
            // Fix changes are passed to the table only. The detail selection is left as it is.
            ResultList.FixChanged(item);
        }
    }
}
