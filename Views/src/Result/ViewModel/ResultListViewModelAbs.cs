/*
 * Generic base for result-list view models over a ResultListAbs type T. It owns the list instance
 * and builds cached column lists for the display and threshold settings from ResultListInfo. It
 * also offers commands to reset settings, toggle the inertia-ratio judgment and copy rows as TSV.
 * Any change that affects judgment sends CalculationEvent.ResultSettingsChanged so the calculation
 * runs again. Subclasses supply ResultListInfo and call Initialize to replace the list. IsModify
 * compares serialized list data with an earlier copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using BrareTraService.MMvvmLight;
using SyneRia;
using SyneRia.Localization;
using ModelService.Component;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Calculation;
using BrareTra.UIKit;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// 結果の複数表示VieモデルAbs
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class ResultListViewModelAbs<T> : Views.Common.SubViewModelBase where T : ResultListAbs, new()
    {
        /// <summary>
        /// 表示項目の情報を取得する
        /// </summary>
        protected abstract ResultListInfo ResultListInfo { get; }

        /// <summary>
        /// 表示条件設定のコンストラクタ
        /// </summary>
        protected ResultListViewModelAbs()
        {
            // The new() constraint lets the base create an empty list, so ResultList is never null
            // before Initialize.
            ResultList = new T();
        }

        /// <summary>
        /// カレントステップ
        /// </summary>
        public override SelectionStep SelectionStep
        {
            // This view always belongs to the calculation-result step.
            get { return SelectionStep.CalculationResult; }
        }

        /// <summary>
        /// 計算結果リスト
        /// </summary>
        [DataMember(Order = 0)]
        public T ResultList { get; private set; }
        /// <summary>
        /// 表示項目の設定値一覧を取得する
        /// </summary>
        public IEnumerable<ResultColumn> DisplaySettingList
        {
            get
            {
                if (_displaySettingList == null)
                {
                    // Column infos flagged for display settings are mapped to columns by name, in
                    // ResultColumnInfos order. The array is kept until Initialize or
                    // ResetDisplaySetting clears it.
                    _displaySettingList = ResultListInfo.ResultColumnInfos
                        .Where(info => info.IsDisplaySettingColumn)
                        .Select(info => ResultList.Columns[info.Name])
                        .ToArray();
                }
                return _displaySettingList;
            }
        }
        private IEnumerable<ResultColumn> _displaySettingList;

        /// <summary>
        /// [View>ResultList>ResetDisplaySetting]コマンド
        /// </summary>
        public RelayCommand ResetDisplaySettingCommand
        {
            get
            {
                // Resets only the display settings. No recalculation message is sent, unlike the
                // threshold reset.
                return _resetDisplaySettingCommand ?? (_resetDisplaySettingCommand = new RelayCommand(() =>
                {
                    ResultList.ResetDisplaySetting();
                }))
;
            }
        }
        private RelayCommand _resetDisplaySettingCommand;

        /// <summary>
        /// 閾値設定項目の設定値一覧を取得する
        /// </summary>
        public IEnumerable<DataBarColumn> ThresholdSettingList
        {
            get
            {
                if (_thresholdSettingList == null)
                {
                    // Each threshold-setting column must be a DataBarColumn, or the cast throws on
                    // first access. Like the display list, this is cached once, and Initialize
                    // clears it.
                    _thresholdSettingList = ResultListInfo.ResultColumnInfos
                        .Where(info => info.IsThresholdSettingColumn)
                        .Select(info => (DataBarColumn)ResultList.Columns[info.Name])
                        .ToArray();
                }
                return _thresholdSettingList;
            }
        }
        private IEnumerable<DataBarColumn> _thresholdSettingList;

        /// <summary>
        /// [View>ResultList>ResetThreshold]コマンド
        /// </summary>
        public RelayCommand ResetThresholdSettingCommand
        {
            get
            {
                return _resetThresholdSettingCommand ?? (_resetThresholdSettingCommand = new RelayCommand(() =>
                {
                    // Thresholds go back to their defaults before the message is sent, so the
                    // recalculation uses the reset values.
                    ResultList.ResetThresholdSetting();
                    //閾値が変わるので再計算。
                    Send(CalculationEvent.ResultSettingsChanged);
                }))
;
            }
        }
        private RelayCommand _resetThresholdSettingCommand;

        /// <summary>
        /// [View>ResultList>DisableJudgmentOfInertiaRatio]コマンド
        /// </summary>
        public RelayCommand<bool> DisableJudgmentSettingCommand
        {
            get
            {
                return _disableJudgmentSettingCommand ??(_disableJudgmentSettingCommand = new RelayCommand<bool>(
                    isChecked =>
                    {
                        // Only turning the option on shows the information alert, whose single
                        // action does nothing. Both states then request recalculation.
                        if (isChecked)
                        {
                            AlertMessenger.Show((int)AlertNumber.Information12289, new Action<string>[] {
                                _ =>
                                {
                                } });
                        }
                        //イナーシャ比の判定無効が操作されたので再計算。
                        Send(CalculationEvent.ResultSettingsChanged);
                    })
                );
            }
        }
        private RelayCommand<bool> _disableJudgmentSettingCommand;

        /// <summary>
        /// [View>Copy]コマンド
        /// </summary>
        public RelayCommand<object[]> CopyCommand
        {
            // Cached like the other commands. The parameter is the array of rows selected in the
            // grid.
            get { return _copyCommand ?? (_copyCommand = new RelayCommand<object[]>(selectedItems => Copy(selectedItems))); }
        }
        private RelayCommand<object[]> _copyCommand;

        /// <summary>
        /// エラー・ワーニングメッセージを取得、または設定する
        /// </summary>
        [IgnoreDataMember]
        public string ErrorMessage
        {
            get { return _errorMessage; }
            // Only subclasses set this. Null clears the message, and other values are strings such
            // as MSG_NoCandidate.
            protected set { Set(ref _errorMessage, value, "ErrorMessage"); }
        }
        private string _errorMessage;

        /// <summary>
        /// エラー・ワーニングメッセージのタイプをワーニングでtrue、エラーでfalseにする
        /// </summary>
        [IgnoreDataMember]
        public bool IsWarning
        {
            get { return _isWarning; }
            // True marks the message as a warning and false as an error.
            protected set { Set(ref _isWarning, value, "IsWarning"); }
        }
        private bool _isWarning;

        /// <summary>
        /// 候補があるかを取得する
        /// </summary>
        /// <returns></returns>
        public bool HasCandidates { get { return ResultList.HasCandidates; } }

        /// <summary>
        /// 選択が変更されたかを取得する
        /// </summary>
        public bool IsSelectChanged { get; protected set; }

        /// <summary>
        /// グループヘッダー列に表示する値を更新し、結果グループを作成する
        /// </summary>
        public void UpdateResultGroups()
        {
            // For each group-header column, the list refreshes its unexpanded child columns so the
            // header shows current values.
            foreach (var hd in ResultList.Columns.Values.Where(x => x.IsGroupHeader))
            {
                ResultList.UpdateUnexpandChildColumns(hd);
            }
        }

        /// <summary>
        /// 候補を初期化する。
        /// </summary>
        public void InitializeCandidates()
        {
            ResultList.InitializeCandidates();
        }

        /// <summary>
        /// 初期化する
        /// </summary>
        protected void Initialize(IEnumerable<string> cancellationTarget)
        {
            // A fresh list is filled from the current one instead of being changed in place.
            // Anything else holding the old ResultList, such as event handlers, keeps pointing at
            // the old object. The cached setting lists are cleared so they are rebuilt.
            var newData = new T();
            newData.UpdateValue(ResultList, cancellationTarget);
            ResultList = newData;
            _displaySettingList = null;
            _thresholdSettingList = null;
        }

        /// <summary>
        /// 閾値が変更された場合、判定を更新する
        /// </summary>
        protected void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the OK and NG threshold properties request recalculation. Other column property
            // changes pass through without effect here.
            if (e.PropertyName == "OkThreshold" || e.PropertyName == "NgThreshold")
            {
                Send(CalculationEvent.ResultSettingsChanged);
            }
        }

        /// <summary>
        /// 結果表示条件の設定値一覧表をリセットする
        /// </summary>
        protected void ResetDisplaySetting()
        {
            // The next read of DisplaySettingList rebuilds the array. The caller raises the
            // property change itself.
            _displaySettingList = null;
        }

        /// <summary>
        /// TSV形式で選択されたセルの内容をコピーする
        /// </summary>
        /// <param name="selectedItems">選択されていた行要素</param>
        private void Copy(object[] selectedItems)
        {
            // Replaces the clipboard text with the TSV of the selected rows.
            Clipboard.SetText(GetCopyString(selectedItems));
        }

        /// <summary>
        /// TSV形式で選択されたセルの内容を取得する
        /// </summary>
        /// <param name="selectedItems">選択されていた行要素</param>
        public string GetCopyString(object[] selectedItems)
        {

            // The header and every row use the same filter, visible columns, and the same order,
            // ColumnIndex, so cells line up under their headers. Example: visible columns with
            // indexes 2, 0 and 5 come out as 0, 2, 5 in both.
            var builder = new SyneRia.IO.TsvBuilder();
            // 表示されているもの
            builder.AppendLine(ResultList.Columns
                .Where(x => x.Value.IsVisible)
                .OrderBy(x => x.Value.ColumnIndex)
                .Select(x => Translater.Translate(x.Value.NameWithUnit)));

            // The foreach casts each selected element to ResultItemAbs and throws on any other
            // type. Cells hold the display text, not raw values.
            foreach (ResultItemAbs item in selectedItems)
                builder.AppendLine(item.ColumnValues
                    .Where(x => x.Value.Column.IsVisible)
                    .OrderBy(x => x.Value.Column.ColumnIndex)
                    .Select(x => x.Value.DisplayValue) );

            return builder.ToString();
        }

        /// <summary>
        /// 変更されているかを判定する。
        /// </summary>
        /// <param name="preValue">変更前値</param>
        /// <returns>変更されているか</returns>
        public override bool IsModify(Common.SubViewModelBase preValue)
        {
            var _preValue = preValue as ResultListViewModelAbs<T>;
            // Counts as modified only when preValue has the same generic type and its serialized
            // list data differs. A null preValue or one of another type counts as unchanged.
            return _preValue != null && !ResultList.EqualSerializeData(_preValue.ResultList);
        }
    }
}
