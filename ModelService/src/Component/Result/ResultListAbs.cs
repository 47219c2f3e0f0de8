/*
 * Keeps a result table's columns, the rows produced by a calculation, and the selected and fixed
 * candidates that are pinned to the top of the table. The constructor creates a column object for
 * each column definition whose type it recognizes. InitializeColumns later fills those columns
 * from PrjResultList and subscribes to their change events. A calculation runs as
 * CalculationStart, then Add for each row, then CalculationEnd, which recomputes which columns
 * have data, the hidden ordering and the count of pinned rows. SelectChanged and FixChanged keep
 * the candidate properties and hidden sort flags in step, and group header columns expand or
 * collapse the columns of their group through the property-change handler.
 */
using ModelService.Component.Unit;
using SyneRia;
using SyneRia.Extensions;
using SyneRia.CustomAttribute;
using SyneRia.Collections;
using BrareTra.UIKit;
using BrareTraService.MMvvmLight;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
    /// <summary>
    /// The two KnownType entries let the data contract serializer accept either derived list
    /// wherever this abstract type is declared.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(ResultList))]
    [KnownType(typeof(GroupResultList))]
    public abstract class ResultListAbs : SerializableObservableObject, ISerializeDataEquatable
    {
        /// <summary>
        /// Supplies the column definitions and the default frozen column count; the constructor,
        /// InitializeColumns, UpdateIsExist and ResetDisplaySetting all walk or read it.
        /// </summary>
        protected abstract ResultListInfo ResultListInfo { get; }

        /// <summary>
        /// 選択候補の状態を更新する。
        /// </summary>
        protected abstract void UpdateSelect(ResultItemAbs item);

        /// <summary>
        /// 固定候補の状態を更新する。
        /// </summary>
        protected abstract void UpdateFix(ResultItemAbs item);

        /// <summary>
        /// 非表示列のソート順を更新する。
        /// </summary>
        protected abstract void UpdateHiddenOrder(bool orderByCapacity);

        /// <summary>
        /// 画面から列インデックスを更新できるか
        /// </summary>
        public bool CanUpdateIndexFromView { get; set; } = false;
        
        /// <summary>
        /// Reads ResultListInfo while the base constructor is still running, so a derived class
        /// must be able to return it before its own constructor body has run.
        /// </summary>
        protected ResultListAbs()
        {
            // Keys are the column definition names, and the rest of the class looks columns up by
            // those names.
            Columns = new Dictionary<string, ResultColumn>();

            // Only creates the column objects here; captions, indexes and units are filled in
            // later by InitializeColumns, which expects these same keys to exist.
            foreach (var info in ResultListInfo.ResultColumnInfos)
            {
                switch (info.ColumnType)
                {
                    case ColumnType.Select:
                    case ColumnType.Fix:
                    case ColumnType.Result:
                    case ColumnType.MotorKind:
                    case ColumnType.Motor:
                    case ColumnType.Text:
                        // A definition whose type matches none of these cases gets no entry, so
                        // any later lookup by its name would not find a column.
                        Columns.Add(info.Name, new ResultColumn());
                        break;
                    case ColumnType.Numeric:
                        Columns.Add(info.Name, new NumericColumn());
                        break;
                    case ColumnType.DataBar:
                        // Data bar columns get their OK and NG thresholds at construction, and
                        // InitializeColumns passes them again together with the limits.
                        Columns.Add(info.Name, new DataBarColumn(info.ThresholdSettingInfo.OkThreshold, info.ThresholdSettingInfo.NgThreshold));
                        break;
                    case ColumnType.DisplayOnNgDataBar:
                        Columns.Add(info.Name, new DisplayOnNgColumn(info.ThresholdSettingInfo.OkThreshold, info.ThresholdSettingInfo.NgThreshold));
                        break;
                }
            }

            #region 初期値設定

            // Starts with no filters and with the three default sort states, which pin selected
            // and fixed rows above the rest.
            FilterStates = InitFilterStates;
            SortStates = InitSortStates;
            SelectedCandidate = null;
            // An empty array rather than null, so Candidates and the FixedCandidates.Any calls can
            // enumerate it before any calculation.
            FixedCandidates = new MotorizeCommonKeyAbs[0];

            #endregion
        }

        /// <summary>
        /// 列の表示/非表示と、幅と表示順を管理する対象
        /// </summary>
        protected ProjectSettingResultList PrjResultList { get; set; }

        /// <summary>
        /// 計算結果に表示する列のリスト
        /// </summary>   
        [DataMember(Order = 0)]
        public IDictionary<string, ResultColumn> Columns { get; protected set; }

        /// <summary>
        /// Static and shared by every instance; both the constructor and ResetDisplaySetting assign
        /// this same empty array.
        /// </summary>
        private static readonly IEnumerable<FilterState> InitFilterStates = new FilterState[0];
        /// <summary>
        /// Sorting descending on HiddenSelect and then HiddenFix puts the selected row first and
        /// the fixed rows next. HiddenOrder then keeps all remaining rows in their computed order.
        /// </summary>
        private static readonly IEnumerable<SortState> InitSortStates = new[]
        {
            // 選択列・固定列を最上部に固定する
            new SortState("HiddenSelect", "Descending"),
            new SortState("HiddenFix", "Descending"),
            // 既存のソート順
            new SortState("HiddenOrder", "Ascending"),
        };

        /// <summary>
        /// 有効なデータのフィルタ状態
        /// </summary>
        public IEnumerable<FilterState> FilterStates
        {
            get { return _filterStates; }
            set { Set(ref _filterStates, value); }
        }
        /// <summary>
        /// The DataMember sits on the backing field but is named after the property, so the
        /// serialized element carries the property name.
        /// </summary>
        [DataMember(Order = 1, Name = nameof(FilterStates))]
        private IEnumerable<FilterState> _filterStates;

        /// <summary>
        /// 有効なデータのソート状態
        /// </summary>
        public IEnumerable<SortState> SortStates
        {
            get { return _sortStates; }
            set { Set(ref _sortStates, value); }
        }
        [DataMember(Order = 2, Name = nameof(SortStates))]
        private IEnumerable<SortState> _sortStates;

        /// <summary>
        /// 選択候補
        /// </summary>
        [DataMember(Order = 3)]
        [NullableMember("選択候補がない状態を許可しているため")]
        public MotorizeCommonKeyAbs SelectedCandidate { get; set; }

        /// <summary>
        /// 固定候補
        /// </summary>
        [DataMember(Order = 4)]
        [NullableMember("固定候補がない状態を許可しているため")]
        public IEnumerable<MotorizeCommonKeyAbs> FixedCandidates { get; protected set; }

        /// <summary>
        /// 候補
        /// </summary>
        public IEnumerable<MotorizeCommonKeyAbs> Candidates
        {
            // Deferred iterator: the selected candidate comes first, then the fixed candidates in
            // order, and each enumeration reads the current property values.
            get
            {
                if (SelectedCandidate != null)
                {
                    yield return SelectedCandidate;
                }

                if (FixedCandidates.Any())
                {
                    foreach (var fixedCandidate in FixedCandidates)
                    {
                        yield return fixedCandidate;
                    }
                }
            }
        }

        /// <summary>
        /// 候補があるか
        /// </summary>
        public bool HasCandidates => Candidates.Any();

        /// <summary>
        /// 固定する列数
        /// </summary>
        public int FrozenColumnCount
        {
            // The value lives in PrjResultList, so PrjResultList must be set before this is read
            // or written.
            get { return PrjResultList.FrozenColumnCount; }
            set
            {
                // Returns early when the value is unchanged, so no change notification is raised
                // for a no-op.
                if (PrjResultList.FrozenColumnCount == value) return;

                // Clamps to the column count. For example, with 5 columns a request for 7 stores
                // 5.
                if (Columns.Count <= value)
                {
                    PrjResultList.FrozenColumnCount = Columns.Count;
                }
                else
                {
                    // Single expects exactly one column with this ColumnIndex, so column indexes
                    // must be unique and must cover the requested value.
                    var targetColumn = Columns.Values.Single(c => c.ColumnIndex == value);
                    // Moves a freeze boundary that falls on a hidden column forward. For example,
                    // with 5 columns where index 2 is hidden and index 3 is visible, a request for
                    // 2 stores 3.
                    if (!targetColumn.IsVisible)
                    {
                        // 非表示の場合
                        // 表示されている次の列に値を設定する
                        PrjResultList.FrozenColumnCount = NextVisibleIndex(value);
                    }
                    else
                    {
                        PrjResultList.FrozenColumnCount = value;
                    }
                }

                RaisePropertyChanged(nameof(FrozenColumnCount));
            }
        }

        /// <summary>
        /// 次に表示されている列を、インデックスで返します。
        /// </summary>
        /// <param name="index">インデックス</param>
        private int NextVisibleIndex(int index)
        {
            // Past the last column the search turns around. For example, with 5 columns where
            // indexes 3 and 4 are hidden, NextVisibleIndex(3) reaches 5 and then walks back from 4
            // to the nearest visible column.
            if (Columns.Count <= index)
            {
                return PrevVisibleIndex(index - 1);
            }

            var column = Columns.Values.Single(c => c.ColumnIndex == index);

            if (column.IsVisible)
            {
                return column.ColumnIndex;
            }
            else
            {
                // Recurses one column to the right until it finds a visible one or runs past the
                // end.
                return NextVisibleIndex(index + 1);
            }
        }

        /// <summary>
        /// 前の表示されてい列を、インデックスで返します。
        /// </summary>
        /// <param name="index">インデックス</param>
        private int PrevVisibleIndex(int index)
        {
            // Walks left one column at a time. It relies on a visible column existing at or below
            // the starting index.
            var column = Columns.Values.Single(c => c.ColumnIndex == index);

            if (column.IsVisible)
            {
                return column.ColumnIndex;
            }
            else
            {
                return PrevVisibleIndex(index - 1);
            }
        }

        /// <summary>
        /// 行見出し列を固定する行数
        /// </summary>
        public int FrozenTopRowsCount
        {
            // The setter is private, so only UpdateFrozenTopRowsCount changes this value.
            get { return _frozenTopRowsCount; }
            private set { Set(ref _frozenTopRowsCount, value); }
        }
        private int _frozenTopRowsCount;

        /// <summary>
        /// 有効なデータ
        /// </summary>
        public SyncObservableCollection<ResultItemAbs> Items => _items ?? (_items = new SyncObservableCollection<ResultItemAbs>());
        /// <summary>
        /// Created lazily on first access, so Items is never null to callers.
        /// </summary>
        private SyncObservableCollection<ResultItemAbs> _items;
        
        /// <summary>
        /// 列を初期化する
        /// </summary>
        protected void InitializeColumns(bool isLinearServo, IEnumerable<UnitTypeAbs> unitList)
        {
            // Display indexes are handed out in definition order, and only to definitions whose
            // type matches a case below.
            var index = 0;

            foreach (var info in ResultListInfo.ResultColumnInfos)
            {
                switch (info.ColumnType)
                {
                    case ColumnType.Select:
                    case ColumnType.Fix:
                    case ColumnType.Result:
                    case ColumnType.MotorKind:
                    case ColumnType.Motor:
                    case ColumnType.Text:
                        // Each column gets its saved project setting under the same name, and
                        // PrjResultList.Columns must therefore contain every definition name. The
                        // linear servo flag switches both the caption and the unit that is used.
                        Columns[info.Name].Initialize(info, PrjResultList.Columns[info.Name],
                            isLinearServo ? info.LinearServoCaption : info.Caption, -1, index++,
                            info.DisplaySettingInfo != null && info.DisplaySettingInfo.IsDisplay);
                        break;
                    case ColumnType.Numeric:
                        ((NumericColumn)Columns[info.Name]).Initialize(info, PrjResultList.Columns[info.Name],
                            isLinearServo ? info.LinearServoCaption : info.Caption, -1, index++,
                            info.DisplaySettingInfo != null && info.DisplaySettingInfo.IsDisplay,
                            null,
                            isLinearServo ? ResultListHelper.GetSelectedUnit(unitList, info.LinearServoUnit) : ResultListHelper.GetSelectedUnit(unitList, info.Unit), info.Format);
                        break;
                    case ColumnType.DataBar:
                    case ColumnType.DisplayOnNgDataBar:
                        ((DataBarColumn)Columns[info.Name]).Initialize(info, PrjResultList.Columns[info.Name],
                            isLinearServo ? info.LinearServoCaption : info.Caption, -1, index++,
                            info.DisplaySettingInfo != null && info.DisplaySettingInfo.IsDisplay, null,
                            isLinearServo ? ResultListHelper.GetSelectedUnit(unitList, info.LinearServoUnit) : ResultListHelper.GetSelectedUnit(unitList, info.Unit), info.Format,
                            info.ThresholdSettingInfo.OkThreshold, info.ThresholdSettingInfo.NgThreshold, info.ThresholdSettingInfo.OkLimit, info.ThresholdSettingInfo.NgLimit);
                        break;
                }
            }

            // Runs after every column is initialized, because the group handling compares columns
            // against one another.
            Columns.ForEach(x =>
            {
                // UnregisterEvent removes this handler again, so the two calls have to stay
                // paired.
                x.Value.PropertyChanged += OnPropertyChanged;
                // Applies the stored expanded or collapsed state of each group header to its child
                // columns straight away.
                UpdateChildColumnsDisplayState(x.Value);
                ChangeGroupValid();
                x.Value.ToolTip = "Tooltip_ResultFolding";
            });
        }

        /// <summary>
        /// 計算開始処理
        /// </summary>
        public void CalculationStart()
        {
            // Clears the previous rows so that Add builds the table from nothing for the new
            // calculation.
            Items.Clear();

            // 計算済み列についてはフラグを全てリセットして無効とする
            Columns.Values.OfType<DisplayOnNgColumn>().ForEach(column => column.IsExist = false);
        }

        /// <summary>
        /// 項目を追加する。
        /// </summary>
        /// <param name="item">対象項目</param>
        public void Add(ResultItemAbs item)
        {
            // The derived class sets the row's select and fix state from the current candidates
            // before the row becomes visible in Items.
            UpdateSelect(item);
            UpdateFix(item);

            Items.Add(item);
        }

        /// <summary>
        /// 計算を終了する。
        /// </summary>
        public void CalculationEnd(bool orderByCapacity = false)
        {
            // This order matters: column existence is computed first, then the hidden order, and
            // finally the pinned-row count, which depends on the hidden flags of every added row.
            UpdateIsExist();
            UpdateHiddenOrder(orderByCapacity);
            UpdateFrozenTopRowsCount();

            // Checks that the rows agree with the candidates. A selected candidate needs exactly
            // one selected row, and there must be one fixed row per fixed candidate; for example,
            // 3 fixed candidates but only 2 fixed rows shows the alert.
            if ((SelectedCandidate != null && Items.Count(item => item.Select.Value) != 1)
                || (FixedCandidates != null && Items.Count(item => item.Fix.Value) != FixedCandidates.Count()))
            {
                // The callback does nothing, so the calculation result is kept whatever the user
                // answers.
                AlertMessenger.Show(4368, (s) => { });
            }

            // Group列に対する処理
            ChangeGroupValid();
        }

        #region 候補

        /// <summary>
        /// 選択候補と固定候補の状態を初期化する。
        /// </summary>
        public void InitializeCandidates()
        {
            // Uses an empty sequence rather than null, so Candidates and HasCandidates still work
            // afterward.
            SelectedCandidate = null;
            FixedCandidates = Enumerable.Empty<MotorizeCommonKeyAbs>();
        }

        /// <summary>
        /// 選択候補と固定候補を更新する。
        /// </summary>
        public void UpdateCandidates()
        {
            // Rebuilds both candidate properties from the current Select and Fix values of the
            // rows.
            UpdateSelectedCandidate();
            UpdateFixedCandidates();
        }

        /// <summary>
        /// 選択が変更された時に呼び出される。
        /// </summary>
        /// <param name="item">変更された項目</param>
        public void SelectChanged(ResultItemAbs item)
        {
            // Other rows are cleared first so that UpdateSelectedCandidate finds the only row
            // still selected and not an older one.
            UncheckOther(item);
            UpdateSelectedCandidate();

            // Only the changed row's hidden flag is updated here. Rows unchecked by UncheckOther
            // keep their HiddenSelect value until their own change is handled.
            UpdateHiddenSelect(item);
            UpdateFrozenTopRowsCount();
        }

        /// <summary>
        /// 固定が変更された時に呼び出される
        /// </summary>
        /// <param name="item">変更された項目</param>
        public void FixChanged(ResultItemAbs item)
        {
            // Rebuilds the whole fixed list from every row, so the order of FixedCandidates
            // follows the order of Items.
            UpdateFixedCandidates();
            UpdateHiddenFix(item);
            UpdateFrozenTopRowsCount();
        }

        /// <summary>
        /// 表示設定を初期状態に戻す
        /// </summary>
        public void ResetDisplaySetting()
        {
            // Stays true after the reset; this method never sets it back to false.
            CanUpdateIndexFromView = true;

            foreach (var column in Columns.Values.OfType<ResultColumn>())
            {
                column.ResetDisplaySetting();
            }

            FilterStates = InitFilterStates;
            SortStates = InitSortStates;
            // Goes through the FrozenColumnCount setter, so the default value is clamped and moved
            // off hidden columns like any other value.
            FrozenColumnCount = ResultListInfo.FrozenColumnCount;

            // Group headers are made valid again and collapsed, which matches a column order that
            // is back at its initial state.
            foreach (var groupColumn in Columns.Values.OfType<ResultColumn>().Where(x => x.IsGroupHeader))
            {
                groupColumn.IsValid = true;
                groupColumn.IsExpanded = false;
            }
        }

        /// <summary>
        /// 閾値設定を初期状態に戻す
        /// </summary>
        public void ResetThresholdSetting()
        {
            // Only data bar columns carry thresholds, so the other column types are left as they
            // are.
            foreach (var column in Columns.Values.OfType<DataBarColumn>())
            {
                column.ResetThresholdSetting();
            }
        }

        /// <summary>
        /// 非表示列の選択情報を更新する
        /// </summary>
        protected static void UpdateHiddenSelect(ResultItemAbs item)
        {
            // Copies the visible checkbox state into the flag that the default sort states order
            // by.
            item.HiddenSelect = item.Select.Value;
        }

        /// <summary>
        /// 非表示列の固定情報を更新する
        /// </summary>
        protected static void UpdateHiddenFix(ResultItemAbs item)
        {
            // Same as UpdateHiddenSelect, but for the flag behind the second sort key.
            item.HiddenFix = item.Fix.Value;
        }

        /// <summary>
        /// 選択列固定数を更新する。
        /// </summary>
        private void UpdateFrozenTopRowsCount()
        {
            // Counts the rows that the sort pins to the top. For example, 10 rows with 1 selected
            // and 2 fixed give 3.
            var frozenTopRowsCount = Items.Count(item => item.HiddenSelect || item.HiddenFix);
            // When every row is pinned, including the case of no rows, nothing is frozen. For
            // example, 4 of 4 rows pinned gives 0.
            FrozenTopRowsCount = frozenTopRowsCount == Items.Count ? 0 : frozenTopRowsCount;
        }

        /// <summary>
        /// 列の有効/無効を更新する。
        /// </summary>
        private void UpdateIsExist()
        {
            foreach (var info in ResultListInfo.ResultColumnInfos)
            {
                // A column counts as existing when at least one row has a value for it. With no
                // rows, every column becomes non-existent.
                Columns[info.Name].IsExist = Items.Any(item => item.ColumnValues[info.Name].HasValue);
            }
        }

        /// <summary>
        /// 選択候補を更新する。
        /// </summary>
        private void UpdateSelectedCandidate()
        {
            // Takes the first selected row, or null when no row is selected.
            SelectedCandidate = Items.FirstOrDefault(item => item.Select.Value)
                ?.MotorizeKey;
        }

        /// <summary>
        /// 固定候補を更新する。
        /// </summary>
        private void UpdateFixedCandidates()
        {
            // ToArray takes a snapshot, so later changes to rows do not change FixedCandidates
            // until this runs again.
            FixedCandidates = Items.Where(item => item.Fix.Value)
                .Select(item => item.MotorizeKey)
                .ToArray();
        }

        /// <summary>
        /// 指定された項目以外の選択を全て解除する。
        /// </summary>
        /// <param name="item">選択された項目</param>
        private void UncheckOther(ResultItemAbs item)
        {
            // Only a row that has just been checked forces the others off. Unchecking a row leaves
            // the other rows alone.
            if (!item.Select.Value) return;

            foreach (var resultItem in Items)
            {
                // Rows are matched by the identity of their Select object, not by equal values.
                if (ReferenceEquals(resultItem.Select, item.Select)) continue;

                if (resultItem.Select.Value)
                {
                    resultItem.Select.Value = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// 値を更新する
        /// </summary>
        /// <param name="other">更新元</param>
        /// <param name="cancellationTarget">キャンセルされるアイテムのキー</param>
        /// <remarks>
        /// 列の表示/非表示と、幅と表示順以外の値を更新する。
        /// </remarks>
        public void UpdateValue(ResultListAbs other, IEnumerable<string> cancellationTarget)
        {
            // Columns are copied by key, and keys found only in the other list are ignored.
            foreach (var column in Columns)
            {
                // A key missing from the other list leaves this column's values unchanged.
                var targetColumn = other.Columns.ContainsKey(column.Key) ? other.Columns[column.Key] : null;

                if (targetColumn != null)
                {
                    column.Value.UpdateValue(targetColumn);
                }
            }

            // These assignments take the other list's sequence objects themselves, so both lists
            // refer to the same filter, sort and candidate objects.
            FilterStates = other.FilterStates;
            SortStates = other.SortStates;
            SelectedCandidate = other.SelectedCandidate;
            FixedCandidates = other.FixedCandidates;
            // Candidates are pruned only after they are copied, because the other list may still
            // contain unknown models or cancelled items.
            DeleteUnknownCandidate();
            // Runs after unknown models are removed, so a candidate is dropped if it fails either
            // check.
            CancelCandidate(cancellationTarget);
        }

        /// <summary>
        /// イベントの登録を解除する。
        /// </summary>
        public void UnregisterEvent()
        {
            // Rows are detached first, then each column is detached and this list's handler is
            // removed, which undoes the subscription made in InitializeColumns.
            foreach (var item in Items)
            {
                item.UnregisterEvent();
            }

            foreach (var column in Columns)
            {
                column.Value.UnregisterEvent();
                column.Value.PropertyChanged -= OnPropertyChanged;
            }
        }

        public bool EqualSerializeData(object value)
        {
            // Returns false for null or for any object that is not a result list.
            var other = value as ResultListAbs;
            if (other == null)
            {
                return false;
            }

            // Compares each column with the column of the same name in the other list, then the
            // selected candidate and the fixed candidates in sequence. Filter and sort states do
            // not take part in this comparison.
            return Columns.All(x => x.Value.EqualSerializeData(other.Columns[x.Key]))
                   && SerializeDataEquatableHelper.EqualSerializeData(this.SelectedCandidate, other.SelectedCandidate, true)
                   && this.FixedCandidates.SequenceEqualSerializeData(other.FixedCandidates);
        }

        #region Function

        /// <summary>
        /// 候補リストの中に未知の機種がある場合に削除する
        /// </summary>
        private void DeleteUnknownCandidate()
        {
            // Both checks below run only when at least one candidate is affected.
            if (Candidates.Any(c => c.HasUnknownModel))
            {
                // 選択候補が不明機種を含んでいたら削除
                if (SelectedCandidate != null && SelectedCandidate.HasUnknownModel)
                {
                    SelectedCandidate = null;
                }

                // 固定候補に不明機種が含まれていたらその機種を削除
                if (FixedCandidates.Any(fix => fix.HasUnknownModel))
                {
                    // Where is deferred, so the filtered sequence is evaluated again every time
                    // FixedCandidates is enumerated.
                    FixedCandidates = FixedCandidates.Where(fix => !fix.HasUnknownModel);
                }
            }
        }

        /// <summary>
        /// キャンセルされた機種を候補リストから削除する
        /// </summary>
        /// <param name="cancellationTarget"></param>
        private void CancelCandidate(IEnumerable<string> cancellationTarget)
        {
            // A null or empty target list leaves both candidate properties unchanged.
            if (cancellationTarget != null && cancellationTarget.Any())
            {
                // 選択候補がキャンセルされた項目を含んでいたら削除
                if (SelectedCandidate != null && SelectedCandidate.IsCancellationTarget(cancellationTarget))
                {
                    SelectedCandidate = null;
                }

                // 固定候補にキャンセルされた項目が含まれていたらその項目を削除
                if (FixedCandidates.Any())
                {
                    // Filters out every fixed candidate that matches a cancelled item. Like the
                    // unknown-model filter, the result is deferred.
                    FixedCandidates = FixedCandidates.Where(fix => !fix.IsCancellationTarget(cancellationTarget));
                }
            }
        }
        #endregion

        #region ハンドラ(プロパティ変更)
        /// <summary>
        /// プロパティの変更ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">変更結果</param>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other property names are ignored. Expansion, column order and display
            // each trigger their own follow-up.
            switch (e.PropertyName)
            {
                case nameof(ResultColumn.IsExpanded):
                    UpdateChildColumnsDisplayState(sender as ResultColumn);
                    break;
                case nameof(ResultColumn.ColumnIndex):
                    ChangeGroupValid();
                    break;
                case nameof(ResultColumn.IsDisplay):
                    ChangeColumnDisplay(sender as ResultColumn);
                    break;
            }
        }

        /// <summary>
        /// グループ見出しの展開状態に合わせて、配下の列の表示状態を制御する
        /// </summary>
        /// <param name="parentColumn">変更されたグループ見出し列</param>
        private void UpdateChildColumnsDisplayState(ResultColumn parentColumn)
        {
            // Only a group header controls other columns, so changes on ordinary columns stop
            // here.
            if (!parentColumn.IsGroupHeader)
            {
                return;
            }

            // The children are the ordinary columns whose group name matches this header's group
            // name.
            var column = Columns.Values.Where(x => !x.IsGroupHeader && x.GroupInfo?.GroupName == parentColumn.GroupInfo.GroupName);
            foreach (var child in column)
            {
                // When expanding, IsExpanded is set before the width is read, so
                // GetDisplayColumnWidth returns the saved inner width instead of the collapsed
                // width.
                if (parentColumn.IsExpanded)
                {
                    child.IsExpanded = true;
                    child.ColumnWidth = GetDisplayColumnWidth(child);
                    child.IsDisplayAtDeploying = true;
                }
                else
                {
                    // Collapsing only clears the flag here; widths and display flags are set by
                    // UpdateUnexpandChildColumns just below.
                    child.IsExpanded = false;
                }
            }

            // Returns at once when the header is expanded, so it only does work after a collapse.
            UpdateUnexpandChildColumns(parentColumn);
        }

        /// <summary>
        /// 出力ファイルの列順とリストの列順が一致していない場合に、
        /// グループ見出し列の設定で停止・復帰判定を行うように変更する
        /// </summary>
        private void ChangeGroupValid()
        {
            // 出力ファイルの列順
            var fileOrder = Columns.Where(x => x.Value.IsExist)
                .OrderBy(x => x.Value.ColumnIndex)
                .Select(x => x.Key);

            // リストの列順
            var revisedOrder = Columns.Where(x => x.Value.IsExist)
                .OrderBy(x => x.Value.InitColumnIndex)
                .Select(x => x.Key);

            // Compares the current order with the initial order. For example, if existing columns
            // A, B, C start in that order and C is moved before B, the orders are A, C, B against
            // A, B, C, and every group header becomes invalid.
            var isValid = fileOrder.SequenceEqual(revisedOrder);

            // The same result goes to every group header, because a single moved column changes
            // the comparison for the whole list.
            var groupHeaders = Columns.Values.Where(x => x.IsGroupHeader);
            foreach (var groupColumn in groupHeaders)
            {
                groupColumn.IsValid = isValid;
            }
        }

        /// <summary>
        /// 表示変更された列がグループ見出し列の場合、
        /// 配下の列の表示状態を変更する
        /// </summary>
        /// <param name="column">表示変更された列</param>
        private void ChangeColumnDisplay(ResultColumn column)
        {
            // A column without group info is treated as having no group function.
            if (column.GroupInfo?.HasGroupFunction ?? false)
            {
                UpdateUnexpandChildColumns(column);
            }
        }

        /// <summary>
        /// 表示対象列の列幅を取得する
        /// </summary>
        /// <param name="column">対象列</param>
        /// <returns></returns>
        private static double GetDisplayColumnWidth(ResultColumn column)
        {
            // A width of exactly 5 is taken as the collapsed width. Any other width is saved as
            // the inner width before it is replaced.
            if (column.ColumnWidth != 5d)
            {
                column.InnerColumnWidth = column.ColumnWidth;
            }

            // For example, an expanded column 80 wide saves and returns 80, and the same column
            // collapsed returns 5 while keeping 80 as its inner width.
            return column.IsExpanded ? column.InnerColumnWidth : 5d;
        }

        /// <summary>
        /// 展開されていないグループ配下にある列の表示フラグを、
        /// グループ見出し列の表示フラグ状態にする
        /// </summary>
        /// <param name="column"></param>
        public void UpdateUnexpandChildColumns(ResultColumn column)
        {
            // Expanded groups show their children as they are, so there is nothing to adjust.
            if (column.IsExpanded)
            {
                return;
            }

            // The group name is matched without filtering out headers, so this set contains the
            // group's header as well as its children.
            var childColumns = Columns.Values.Where(x => x.GroupInfo?.GroupName == column.GroupInfo.GroupName);
            // First expects the group to contain a header column with the same group name.
            var parentColumn = childColumns.First(x => x.IsGroupHeader);
            var children = childColumns.Where(x => !x.IsGroupHeader);

            var existAlready = false;
            foreach (var child in children)
            {
                child.ColumnWidth = GetDisplayColumnWidth(child);

                // Only the first child that is both displayed and existing stands in for the
                // collapsed group. For example, with children X hidden, Y shown and Z shown, only
                // Y follows the header while X and Z get false.
                if (child.IsDisplay && child.IsExist & !existAlready)
                {
                    child.IsDisplayAtDeploying = parentColumn.IsDisplay;
                    existAlready = true;
                }
                else
                {
                    child.IsDisplayAtDeploying = false;
                }
            }
        }
        #endregion
    }
}
