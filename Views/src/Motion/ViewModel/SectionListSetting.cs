/*
 * Builds the view-model for a data grid that lists motion sections, with one row per section and
 * one column per MotionItemType other than None. SectionListSetting takes the sections from a
 * SectionManager and turns each one into a SectionListRowSetting through SectionListHelper. That
 * helper walks the section's properties by reflection and wraps each marked value in a cell
 * setting chosen by the value's runtime type. Column headers carry a caption, a width kept in the
 * static SectionListUtility.SectionListColumnSettings, a unit-type cell, and visibility and print
 * flags. After construction the list follows section additions, removals and resets, selection
 * changes and display-setting changes through events, which UnregisterEvent detaches again. Column
 * indices map to item types by enumeration order, and both header building and ColToMotionItemType
 * rely on that order.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ModelService.Component;
using ModelService.Component.Motion;
using ModelService.Component.Unit;
using SyneRia.Core;
using SyneRia.Extensions;
using BrareTra.Localization;
using BrareTraService;
using BrareTraService.Localization;
using BrareTraService.MMvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using ModelService.Component.Mechanism;

namespace Views.Motion.ViewModel
{
    /// <summary>
    /// Holds the grid's rows and column headers and keeps them in step with the section manager and
    /// the display settings, with each row at the same position as its section.
    /// </summary>
    public class SectionListSetting : ObservableObject
    {
        #region フィールド
        /// <summary>
        /// Caption value meaning there is no paste error; HasPasteError compares the current
        /// caption against it, and clearing the error restores it.
        /// </summary>
        readonly static string NoneError = string.Empty;

        SectionListDisplaySettings _displaySettings;
        SectionManager _sectionManager;
        Func<SpecificationType, String> _specificationNameGetter;

        /// <summary>
        /// One header per MotionItemType except None, keyed by type; it is built once in the
        /// constructor and never rebuilt, so the columns stay fixed while rows come and go.
        /// </summary>
        IDictionary<MotionItemType, SectionListColHeaderCellSetting> _colHeader;
        /// <summary>
        /// Rows in section order; this is the instance handed out by Rows, and after construction
        /// it is edited in place.
        /// </summary>
        ObservableCollection<SectionListRowSetting> _rows = new ObservableCollection<SectionListRowSetting>();
        HeaderDefinitions _coller;

        RelayCommand _copyCommand;
        RelayCommand _pasteCommand;
        String _pasteErrorCaption = NoneError;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The steps run in a set order: headers first, then rows, because the update methods read
        /// both; units, visibility and print flags are then computed from the initial rows, and
        /// events are attached last, once the state their handlers update exists.
        /// </summary>
        public SectionListSetting(SectionListDisplaySettings displaySettings, SectionManager sectionManager, Func<SpecificationType, string> specificationNameGetter)
        {
            _displaySettings = displaySettings;
            _sectionManager = sectionManager;
            _specificationNameGetter = specificationNameGetter;

            CopyPasteController = new ListCopyPasteController(this);

            this.BuildColHeader();
            this.BuildRows();

            this.UpdateHeaderUnit();
            this.UpdateColVisible();
            this.UpdatePrintTarget();
            this.RegisterEvent();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// Passes straight through to the section manager, so the selected row index and the
        /// selected section index are the same number; changes made on the manager reach the view
        /// through OnSectionManagerPropertyChanged.
        /// </summary>
        public int SelectedIndex
        {
            get { return _sectionManager.SelectedSectionIndex; }
            set { _sectionManager.SelectedSectionIndex = value; }
        }

        /// <summary>
        /// The row source is passed as a lambda that reads the field, so the header definitions see
        /// whatever collection _rows holds at the time they query it.
        /// </summary>
        public HeaderDefinitions Coller => _coller ?? (_coller = new HeaderDefinitions(_colHeader.Values, () => _rows));

        /// <summary>
        /// True when either the header at position 14 or the header at position 15 of Coller is
        /// marked for printing.
        /// </summary>
        public Boolean HasLoadSetting => Coller[14].IsPrintTarget || Coller[15].IsPrintTarget;

        public IEnumerable<SectionListRowSetting> Rows => _rows;
        #endregion

        #region メソッド
        /// <summary>
        /// Each subscription here has a matching removal in UnregisterEvent.
        /// </summary>
        private void RegisterEvent()
        {
            _sectionManager.SectionCollectionChanged += this.OnSectionCollectionChanged;
            _sectionManager.PropertyChanged += this.OnSectionManagerPropertyChanged;
            _displaySettings.SettingChanged += this.OnChangedDisplaySettings;
        }

        /// <summary>
        /// Rows and their cells are detached first, then the list's own handlers on the display
        /// settings and the section manager.
        /// </summary>
        public void UnregisterEvent()
        {
            foreach (var row in this.Rows)
            {
                foreach (var cell in row.Cells)
                {
                    cell.Value.UnregisterEvent();
                }

                row.UnregisterEvent();
            }

            _displaySettings.SettingChanged -= this.OnChangedDisplaySettings;
            _sectionManager.PropertyChanged -= this.OnSectionManagerPropertyChanged;
            _sectionManager.SectionCollectionChanged -= this.OnSectionCollectionChanged;
        }

        /// <summary>
        /// Header order follows MotionItemHelper.GetValues with None removed, which is the same
        /// order ColToMotionItemType uses to turn a column index into a type.
        /// </summary>
        private void BuildColHeader()
        {
            // Each header reuses a stored column setting when one exists, so column widths carry
            // over when a new list is created.
            _colHeader = MotionItemHelper.GetValues<MotionItemType>(type => type != MotionItemType.None)
                .ToDictionary(t => t, t => new SectionListColHeaderCellSetting(t, _specificationNameGetter, GetSectionListColumn(t)));

            // Replaces the shared column settings with the ones now in use; this must run after
            // the headers are built, because GetSectionListColumn reads the previous shared
            // settings.
            SectionListUtility.SectionListColumnSettings = new SectionListColumnSettings(_colHeader.Select(c => c.Value.SectionListColumnSetting));
        }

        private void BuildRows()
        {
            // 行を作成
            // 選択状態とバインディングされているため、新しいインスタンスを作らないこと（IsSelect属性が使えない(SelectedItemを使うと、作り直したときに選択解除されてしまう)）
            _rows = new ObservableCollection<SectionListRowSetting>(this._sectionManager.Sections.Select(s => SectionListHelper.CreateRow(s, _sectionManager.GetStatus(s), this.OnRowVisibleChanged)).ToList());
        }

        /// <summary>
        /// Looks up the stored setting by the type's enum name and falls back to a fresh default
        /// for that type when none is stored.
        /// </summary>
        private static SectionListColumnSetting GetSectionListColumn(MotionItemType type)
        {
            var columnSettings = SectionListUtility.SectionListColumnSettings;
            var name = type.GetEnumName();
            return columnSettings.ContainsKey(name) ? columnSettings[name] : new SectionListColumnSetting(type);
        }

        /// <summary>
        /// Only Add, Remove and Reset change the rows; any other action falls through to the
        /// refresh below.
        /// </summary>
        private void OnSectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    this.OnSectionCollectionAdded(sender, e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    this.OnSectionCollectionRemoved(sender, e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    this.OnSectionCollectionReseted(sender, e);
                    break;
            }

            // Row contents decide which unit providers and which inputtable columns exist, so both
            // are recomputed after every change.
            this.UpdateHeaderUnit();
            this.UpdateColVisible();
        }

        /// <summary>
        /// Each new row is created with the manager's status for its section and the list's
        /// visibility callback, the same way BuildRows creates them.
        /// </summary>
        private void OnSectionCollectionAdded(object sender, NotifyCollectionChangedEventArgs e)
        {
            var index = e.NewStartingIndex;
            foreach (var item in e.NewItems)
            {
                var section = item as SectionAbs;
                // Insertion uses the event's starting index so the row takes the position of its
                // section.
                this._rows.Insert(index, SectionListHelper.CreateRow(section, _sectionManager.GetStatus(section), this.OnRowVisibleChanged));
            }

            RaisePropertyChanged("Rows");
        }

        /// <summary>
        /// Removes the rows at the same positions as the removed sections.
        /// </summary>
        private void OnSectionCollectionRemoved(object sender, NotifyCollectionChangedEventArgs e)
        {
            var count = e.OldItems.Count;
            var startIndex = e.OldStartingIndex;
            // Indices run from last to first so that removing one row does not shift the rows
            // still to be removed; with a start of 2 and a count of 3 the order is 4, 3, 2.
            var items = Enumerable.Range(startIndex, count).Reverse();
            foreach (var i in items)
            {
                this._rows.RemoveAt(i);
            }

            RaisePropertyChanged("Rows");
        }

        /// <summary>
        /// A reset empties the rows, and no rows are rebuilt here.
        /// </summary>
        private void OnSectionCollectionReseted(object sender, NotifyCollectionChangedEventArgs e)
        {
            this._rows.Clear();

            RaisePropertyChanged("Rows");
        }

        private void OnSectionManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The manager's SelectedSectionIndex change is re-raised under this class's
            // SelectedIndex name so that bindings on SelectedIndex refresh.
            if (e.PropertyName == "SelectedSectionIndex")
                RaisePropertyChanged("SelectedIndex");
        }

        /// <summary>
        /// Visibility is recomputed on every setting change; column widths are reset only when the
        /// event asks for it.
        /// </summary>
        private void OnChangedDisplaySettings(object sender, SettingChangedEventArgs e)
        {
            this.UpdateColVisible();

            // ResetがTrueの場合アイテム表示の列幅をリセットする
            if (e.IsReset)
            {
                this.ResetColWidth();
            }
        }

        /// <summary>
        /// Given to every row; a row invokes it when one of its cells reports a change of
        /// IsInputtableCell.
        /// </summary>
        private void OnRowVisibleChanged()
        {
            this.UpdateColVisible();
        }

        /// <summary>
        /// Each header restores its stored setting and then writes the resulting width onto its
        /// grid column.
        /// </summary>
        private void ResetColWidth()
        {
            this._colHeader.ForEach(col => col.Value.Reset());
        }

        /// <summary>
        /// There are two modes: with DisplayOnlyInputtableItems set, visibility follows the row
        /// contents; otherwise it follows the per-category display settings.
        /// </summary>
        private void UpdateColVisible()
        {
            if (this._displaySettings.DisplayOnlyInputtableItems)
                this.DisplayOnlyActiveItems();
            else
                this.DisplayAccordingToSetting();
        }

        /// <summary>
        /// A column is shown only if at least one row has an inputtable cell of that type and the
        /// display settings also allow that type; with no rows, every column is hidden.
        /// </summary>
        private void DisplayOnlyActiveItems()
        {
            var visibleColType = new HashSet<MotionItemType>();
            this.Rows.ForEachCell((type, cell) =>
            {
                if (cell.IsInputtableCell && this._displaySettings.GetVisiblity(type))
                {
                    visibleColType.Add(type);
                }
            });

            // Every header is assigned here, so columns missing from the set are hidden rather
            // than left as they were.
            foreach (var col in this._colHeader)
            {
                var type = col.Key;
                col.Value.IsVisible = visibleColType.Contains(type);
            }
        }

        /// <summary>
        /// Each category's IsVisible is copied to every item in that category; a column whose item
        /// belongs to no listed category keeps its previous visibility.
        /// </summary>
        private void DisplayAccordingToSetting()
        {
            foreach (var display in _displaySettings.DisplaySettings)
            {
                var items = MotionItemHelper.GetBelongingItems(display.CategoryType);
                foreach (var item in items)
                {
                    this._colHeader[item].IsVisible = display.IsVisible;
                }
            }
        }

        /// <summary>
        /// Only AddMass and AddThrust are decided from the data; every other column is always a
        /// print target.
        /// </summary>
        public void UpdatePrintTarget()
        {
            // 負荷情報のみ、印刷設定を自動判定する機能がある
            foreach (var col in _colHeader)
            {
                // Only the first row is checked, so at least one row must exist. When that section
                // has no such cell, the row yields the shared hyphen label, and the column is then
                // not printed.
                if (col.Key == MotionItemType.AddMass)
                    col.Value.IsPrintTarget = (this.Rows.First().AddMass is SectionListElementCellSetting);
                else if (col.Key == MotionItemType.AddThrust)
                    col.Value.IsPrintTarget = (this.Rows.First().AddThrust is SectionListElementCellSetting);
                else
                    col.Value.IsPrintTarget = true;
            }
        }

        /// <summary>
        /// Collects one unit provider per item type from element cells, then hands each header
        /// either its provider or an empty option.
        /// </summary>
        private void UpdateHeaderUnit()
        {
            var unitTypeProviders = new Dictionary<MotionItemType, UnitTypeProvider>();
            this.Rows.ForEachCell((type, cell) =>
            {
                // The first row in order that has an element cell for a type supplies that type's
                // provider; later rows are ignored for that type.
                if (!unitTypeProviders.ContainsKey(type) && cell is SectionListElementCellSetting)
                {
                    UnitTypeProvider unitProvider = ((SectionListElementCellSetting)cell).Element.UnitTypeProvider;

                    unitTypeProviders.Add(type, unitProvider);
                }
            });
            foreach (var col in _colHeader)
            {
                var itemType = col.Key;
                var unitTypeCell = col.Value.UnitTypeProviderCell;
                // The lookup lambda is paired with the ContainsKey test, so it is only reached for
                // types where a provider was found; columns without any element cell get the
                // option built from false.
                unitTypeCell.ResetUnitTypeProvider(Option.AsOption(unitTypeProviders.ContainsKey(itemType), () => unitTypeProviders[itemType]));
            }
        }
        #endregion

        #region コマンド
        /// <summary>
        /// Created in the constructor with this list as its owner.
        /// </summary>
        public ListCopyPasteController CopyPasteController { get; }

        public Action CopyAction { get; set; }

        /// <summary>
        /// Created on first access and then reused; it runs whatever CopyAction holds at execution
        /// time and does nothing while CopyAction is null.
        /// </summary>
        public RelayCommand CopyCommand => this._copyCommand ?? (this._copyCommand = new RelayCommand(() => this.CopyAction?.Invoke()));

        public Action PasteAction { get; set; }

        /// <summary>
        /// Uses the same lazy pattern as CopyCommand, calling PasteAction when it is set.
        /// </summary>
        public RelayCommand PasteCommand => this._pasteCommand ?? (this._pasteCommand = new RelayCommand(() => this.PasteAction?.Invoke()));

        /// <summary>
        /// True when the clipboard holds non-empty text; because it is static, it does not depend
        /// on any list instance.
        /// </summary>
        public static bool CanPaste => !string.IsNullOrEmpty(Clipboard.GetText());

        /// <summary>
        /// An error exists whenever the caption differs from NoneError.
        /// </summary>
        public bool HasPasteError
        {
            get { return this._pasteErrorCaption != SectionListSetting.NoneError; }
            // Only false has an effect: it restores NoneError directly, without the change
            // notifications that PasteErrorCaption's setter raises; assigning true does nothing.
            set
            {
                if (!value)
                    this._pasteErrorCaption = SectionListSetting.NoneError;
            }
        }

        /// <summary>
        /// Setting a different caption raises notifications for both this property and
        /// HasPasteError, since HasPasteError is derived from the caption.
        /// </summary>
        public String PasteErrorCaption
        {
            get { return this._pasteErrorCaption; }
            set
            {
                if (this._pasteErrorCaption != value)
                {
                    this._pasteErrorCaption = value;
                    this.RaisePropertyChanged("HasPasteError");
                    this.RaisePropertyChanged("PasteErrorCaption");
                }
            }
        }
        #endregion
    }

    // 列ヘッダのキャプション
    public class ColHeaderCaption
    {
        /// <summary>
        /// Key passed to the name getter to obtain the base caption.
        /// </summary>
        SpecificationType _specificationType;
        /// <summary>
        /// Stays empty unless the two-argument constructor supplies a value; empty means no prefix
        /// is applied.
        /// </summary>
        String _prefix = string.Empty;


        public ColHeaderCaption(SpecificationType type)
        {
            this._specificationType = type;
        }
        public ColHeaderCaption(SpecificationType type, String prefix)
        {
            this._specificationType = type;
            this._prefix = prefix;
        }

        /// <summary>
        /// Without a prefix, the result is just the name from the getter. With a prefix, both the
        /// prefix and the name are wrapped as translation options and joined by the "{0}{1}"
        /// format, so for AddMass the prefix "Add" is placed before the name of MassOfLoad.
        /// </summary>
        public String ToCaption(Func<SpecificationType, string> _specificationNameGetter)
        {
            String caption = _specificationNameGetter(_specificationType);
            if (!string.IsNullOrEmpty(this._prefix))
            {
                return TranslateKeyFormter.ConvertArgumentFormat("{0}{1}", new string[] { TranslateKeyFormter.ToTransOption(this._prefix), TranslateKeyFormter.ToTransOption(caption) });
            }
            else
                return caption;
        }

        /// <summary>
        /// Ignores the prefix even when one is set.
        /// </summary>
        public String ToCaptionWithoutPrefix(Func<SpecificationType, string> _specificationNameGetter)
        {
            return _specificationNameGetter(_specificationType);
        }
    }

    /// <summary>
    /// データグリッドの列ヘッダのセル。
    /// </summary>
    public class SectionListColHeaderCellSetting : CustomColHeaderAbs
    {
        /// <summary>
        /// Passed to ColHeaderCaption each time a caption is built, so captions are recomputed on
        /// every read.
        /// </summary>
        Func<SpecificationType, String> _specificationNameGetter;
        /// <summary>
        /// Created once per header and returned by GetRowObject for every header row index.
        /// </summary>
        UnitTypeCellSetting _unitTypeProviderCell;
        /// <summary>
        /// Only AddMass and AddThrust get a caption built from a specification name with the "Add"
        /// prefix; all other types use their enum name.
        /// </summary>
        Dictionary<MotionItemType, ColHeaderCaption> _colNameConvertTable = new Dictionary<MotionItemType, ColHeaderCaption>()
        {
            { MotionItemType.AddMass, new ColHeaderCaption(SpecificationType.MassOfLoad, "Add") },
            { MotionItemType.AddThrust, new ColHeaderCaption(SpecificationType.Thrustload, "Add") }
        };

        /// <summary>
        /// Every header starts out visible; its visibility is later set by SectionListSetting.
        /// </summary>
        public SectionListColHeaderCellSetting(MotionItemType type, Func<SpecificationType, String> specificationNameGetter, SectionListColumnSetting sectionListColumnSetting)
        {
            this.ItemType = type;
            this.IsVisible = true;
            this._unitTypeProviderCell = new UnitTypeCellSetting();
            this._specificationNameGetter = specificationNameGetter;
            this.SectionListColumnSetting = sectionListColumnSetting;
        }

        public SectionListColumnSetting SectionListColumnSetting { get; }

        public MotionItemType ItemType { get; }

        public override String Name
        {
            get
            {
                if (this._colNameConvertTable.ContainsKey(ItemType))
                    return this._colNameConvertTable[ItemType].ToCaption(_specificationNameGetter);
                else
                    return ItemType.GetEnumName();
            }
        }
        
        /// <summary>
        /// 単位CSVからのアイテム名称をセルから引っ張るために使用。
        /// </summary>
        public String ItemName
        {
            // For the two prefixed types this returns the specification name alone, so it differs
            // from Name only for AddMass and AddThrust.
            get
            {
                // 「Add」プレフィックスが付いたままだと、ItemTypeとのパースが面倒なので
                if (this._colNameConvertTable.ContainsKey(ItemType))
                    return this._colNameConvertTable[ItemType].ToCaptionWithoutPrefix(_specificationNameGetter);
                else
                    return ItemType.GetEnumName();
            }
        }

        /// <summary>
        /// The column's ID comes from its stored column setting, not directly from the item type.
        /// </summary>
        public override String ID => SectionListColumnSetting.ID;

        /// <summary>
        /// Reads and writes go straight to the stored column setting, which is shared through
        /// SectionListUtility, so a width changed here is the one later lists pick up.
        /// </summary>
        public override Double Width
        {
            get
            {
                return this.SectionListColumnSetting.ColumnWidth;
            }
            set
            {
                this.SectionListColumnSetting.ColumnWidth = value;
            }
        }

        /// <summary>
        /// 単位系設定用のセル。
        /// </summary>
        public UnitTypeCellSetting UnitTypeProviderCell
        {
            get { return _unitTypeProviderCell; }
        }

        /// <summary>
        /// 列ヘッダの行数。
        /// 1はキャプション、2は2番目の行に単位系設定を行うセルを表示する。
        /// </summary>
        public override Int32 RowCount => 2;

        /// <summary>
        /// 行番号に対応するオブジェクトを返す。
        /// </summary>
        public override Object GetRowObject(Int32 row)
        {
            // The row argument is not used; every header row index gets the unit-type cell.
            return UnitTypeProviderCell;
        }

        /// <summary>
        /// The stored setting is reset first, and its width is then written to Column so the grid
        /// column matches the stored value.
        /// </summary>
        public void Reset()
        {
            this.SectionListColumnSetting.Reset();
            this.Column.Width = new GridLength(this.SectionListColumnSetting.ColumnWidth);
        }
    }
    #region Row

    #region SectionListRowSetting

    /// <summary>
    /// データグリッドの行を格納するクラス。
    /// </summary>
    public class SectionListRowSetting : CustomRowHeader
    {
        #region フィールド
        /// <summary>
        /// Status obtained from the section manager; HasError reads IsError from it, and its change
        /// events are forwarded.
        /// </summary>
        SectionStatus _status;
        /// <summary>
        /// The owning list's callback, run when a cell's IsInputtableCell changes.
        /// </summary>
        Action _cellVisibleChangedAction;

        /// <summary>
        /// Cells keyed by item type; types the section does not have are absent rather than null.
        /// </summary>
        IDictionary<MotionItemType, ISectionListCellSetting> _cells;
        #endregion

        #region プロパティ
        public Boolean HasError => _status.IsError;

        public static String ImagePath => "pack://siteoforigin:,,,/System/Motion/Images/Warning.png";
        #endregion

        #region コンストラクタ、メソッド
        /// <summary>
        /// 既定のコンストラクタ
        /// </summary>
        public SectionListRowSetting(IDictionary<MotionItemType, ISectionListCellSetting> cells, SectionStatus status, Action cellVisibleChangedAction)
        {
            // Events are attached in the constructor, and UnregisterEvent removes them again.
            this._cells = cells;
            this._status = status;
            this._cellVisibleChangedAction = cellVisibleChangedAction;
            this.RegisterEvent();
        }

        /// <summary>
        /// セル一覧。
        /// </summary>
        public IDictionary<MotionItemType, ISectionListCellSetting> Cells => _cells;

        /// <summary>
        /// 各行で工程付加追加がサポートされているかどうか。
        /// サポートされている場合はtrue、そうでない場合はfalseを返す。
        /// </summary>
        /// <remarks>
        /// WPF自動生成部のバインディング用プロパティ。
        /// </remarks>
        public Boolean IsEnabledAddMass => AddMass is SectionListElementCellSetting;

        /// <summary>
        /// 各行で荷重付加追加がサポートされているかどうか。
        /// サポートされている場合はtrue、そうでない場合はfalseを返す。
        /// </summary>
        /// <remarks>
        /// WPF自動生成部のバインディング用プロパティ。
        /// </remarks>
        public Boolean IsEnabledAddThrust => AddThrust is SectionListElementCellSetting;

        /// <summary>
        /// Parses the name case-insensitively into a MotionItemType and returns the shared hyphen
        /// label when this row has no cell of that type; a name that is not a member makes
        /// Enum.Parse throw.
        /// </summary>
        private Object Getter(String type)
        {
            var motionType = (MotionItemType)Enum.Parse(typeof(MotionItemType), type, true);

            if (!_cells.ContainsKey(motionType))
                return SectionListLabelCellSetting.Hyphen;
            else
                return _cells[motionType];
        }

        /// <summary>
        /// Returns an empty option both for out-of-range columns, which map to None, and for types
        /// this row has no cell for.
        /// </summary>
        public Option<ISectionListCellSetting> GetCellSetting(Int32 col)
        {
            var type = ColToMotionItemType(col);

            if (_cells.ContainsKey(type))
                return new Option<ISectionListCellSetting>(_cells[type]);
            else
                return Option<ISectionListCellSetting>.None;
        }

        /// <summary>
        /// Column n is the n-th MotionItemType once None is removed, which matches the header order
        /// built in SectionListSetting.
        /// </summary>
        public static MotionItemType ColToMotionItemType(Int32 col)
        {
            MotionItemType type;
            try
            {
                // ElementAt throws ArgumentOutOfRangeException, a kind of ArgumentException, for a
                // negative or too-large index, so column -1, for example, maps to None.
                type = MotionItemHelper.GetValues<MotionItemType>(motionType => process(motionType)).ElementAt(col);
            }
            catch (ArgumentNullException) { type = MotionItemType.None; }
            catch (ArgumentException) { type = MotionItemType.None; }

            return type;

            bool process(MotionItemType motionType)
            {
                return motionType != MotionItemType.None;
            }
        }

        /// <summary>
        /// ProcessingChanged gives 1, Type and InputType give 2, and every other column, including
        /// out-of-range ones that map to None, gives 3.
        /// </summary>
        public static Int32 GetPastePriority(Int32 col)
        {
            var type = ColToMotionItemType(col);

            switch (type)
            {
                case MotionItemType.ProcessingChanged:
                    return 1;

                case MotionItemType.Type:
                case MotionItemType.InputType:
                    return 2;
            }

            return 3;
        }

        /// <summary>
        /// Only cells and statuses that implement INotifyPropertyChanged are observed; the others
        /// are skipped.
        /// </summary>
        private void RegisterEvent()
        {
            foreach (var cellAbs in this._cells.Values)
            {
                if (cellAbs is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)cellAbs).PropertyChanged += this.OnCellPropertyChanged;
                }
            }

            if (this._status is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)this._status).PropertyChanged += this.OnStatusPropertyChanged;
            }
        }

        /// <summary>
        /// Mirrors RegisterEvent and also lets each cell release its own handlers.
        /// </summary>
        public void UnregisterEvent()
        {
            if (this._status is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)this._status).PropertyChanged -= this.OnStatusPropertyChanged;
            }

            foreach (var cellAbs in this._cells.Values)
            {
                if (cellAbs is INotifyPropertyChanged)
                {
                    ((INotifyPropertyChanged)cellAbs).PropertyChanged -= this.OnCellPropertyChanged;
                }

                cellAbs.UnregisterEvent();
            }
        }

        /// <summary>
        /// Only IsInputtableCell is forwarded, because it decides which columns
        /// DisplayOnlyActiveItems shows.
        /// </summary>
        private void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsInputtableCell")
            {
                this._cellVisibleChangedAction.Invoke();
            }
        }

        /// <summary>
        /// Re-raises the status's IsError change as HasError for bindings on this row.
        /// </summary>
        private void OnStatusPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsError")
            {
                RaisePropertyChanged("HasError");
            }
        }
        #endregion

        #region WPF自動生成部バインディング用プロパティ
        /// <summary>
        /// Each property passes its own name, which must match a MotionItemType member, to Getter;
        /// the result is either the cell or the hyphen label.
        /// </summary>
        public Object Type => Getter("Type");

        public Object InputType => Getter("InputType");

        public Object Feed => Getter("Feed");

        public Object Speed => Getter("Speed");

        public Object FinalVelocity => Getter("FinalVelocity");

        public Object Acceleration => Getter("Acceleration");

        public Object Time => Getter("Time");

        public Object Dwell => Getter("Dwell");

        public Object AccDecInputType => Getter("AccDecInputType");

        public Object Accel => Getter("Accel");

        public Object Decel => Getter("Decel");

        public Object AccelTime => Getter("AccelTime");

        public Object DecelTime => Getter("DecelTime");

        public Object ProcessingChanged => Getter("ProcessingChanged");

        /// <summary>
        /// IsEnabledAddMass and UpdatePrintTarget test this value's type, so the hyphen placeholder
        /// counts as not supported.
        /// </summary>
        public Object AddMass => Getter("AddMass");

        public Object AddThrust => Getter("AddThrust");
        #endregion
    }
    #endregion
    #region SectionListHelper

    public static class SectionListHelper
    {
        /// <summary>
        /// Visits cells row by row in row order and, within a row, in the order of that row's
        /// dictionary.
        /// </summary>
        public static void ForEachCell(this IEnumerable<SectionListRowSetting> rows, Action<MotionItemType, ISectionListCellSetting> action)
        {
            foreach (var row in rows)
            {
                foreach (var colData in row.Cells)
                {
                    var type = colData.Key;
                    var cell = colData.Value;

                    action(type, cell);
                }
            }
        }

        /// <summary>
        /// 行要素を生成する関数。
        /// </summary>
        public static SectionListRowSetting CreateRow(this SectionAbs section, SectionStatus status, Action cellVisibleChangedAction)
        {
            // Cells are built from the section before the row is created, so the row's event
            // registration sees the full set.
            return new SectionListRowSetting(CreateCells(section), status, cellVisibleChangedAction);
        }

        private static IDictionary<MotionItemType, ISectionListCellSetting> CreateCells(this SectionAbs section)
        {
            var subTypes = new HashSet<MotionItemSubType>();
            return CreateCellsLoop(section, subTypes);
        }

        /// <summary>
        /// Walks the properties of self: marked item properties become cells, and properties marked
        /// as collection targets are walked recursively with the subtype set extended; a null
        /// object yields an empty dictionary.
        /// </summary>
        private static IDictionary<MotionItemType, ISectionListCellSetting> CreateCellsLoop(Object self, HashSet<MotionItemSubType> subTypes)
        {
            var cells = new Dictionary<MotionItemType, ISectionListCellSetting>();

            if (self == null)
                return cells;

            // Both public and non-public instance properties are read, so marked properties need
            // not be public.
            var infoAry = self.GetType().GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
            foreach (var info in infoAry)
            {
                var attr = info.GetCustomAttribute(typeof(MotionItemPropertyAttribute)) as MotionItemPropertyAttribute;
                if (attr != null)
                {
                    // The same attribute can resolve to different item types depending on the
                    // subtypes collected on the way down; None means no cell is made.
                    var type = attr.GetMotionItemType(subTypes);
                    if (type != MotionItemType.None)
                    {
                        // Dictionary.Add throws on a duplicate key, so each item type may be
                        // produced only once per section, nested objects included.
                        cells.Add(type, CreateCell(self, info, type));
                    }
                }

                // A property can be both an item property and a collection target; it then yields
                // a cell and is also walked.
                if (info.GetCustomAttribute(typeof(SyneRia.CustomAttribute.CollectionTargetPropertyAttribute)) != null)
                {
                    // MotionItemPropertyを取得しておく
                    var child = info.GetValue(self);

                    // SubTypeに子プロパティのSubTypeを加える
                    var childSubType = attr != null ? attr.SubType : default(MotionItemSubType);
                    // A new set is made for each child so that subtypes added for one branch do
                    // not leak into sibling branches; a child that is not an item property adds
                    // the default subtype.
                    var childSubTypes = new HashSet<MotionItemSubType>(subTypes)
                    { childSubType };
                    var childCells = CreateCellsLoop(child, childSubTypes);
                    cells.AddChildCell(childCells);
                }
            }

            return cells;
        }


        /// <summary>
        /// Copies every entry into self and throws if a key already exists there.
        /// </summary>
        private static void AddChildCell(this IDictionary<MotionItemType, ISectionListCellSetting> self, IDictionary<MotionItemType, ISectionListCellSetting> childCells)
        {
            foreach (var preceding in childCells)
            {
                self.Add(preceding.Key, preceding.Value);
            }
        }

        /// <summary>
        /// セルを生成する関数。
        /// </summary>
        private static ISectionListCellSetting CreateCell(this Object self, PropertyInfo info, MotionItemType type)
        {
            // The kind of cell follows the runtime type of the property value, tested in the order
            // below.
            var value = info.GetValue(self);

            if (value is Element)
                return new SectionListElementCellSetting((Element)value);

            // A SectionType becomes a label holding its enum name.
            if (value is SectionType)
            {
                // 種類は変更不能
                var st = (SectionType)value;
                var name = st.GetEnumName();
                return new SectionListLabelCellSetting(name);
            }

            if (value is ISectionInputType)
                return new SectionListEnumCellSetting((ISectionInputType)value);

            // Any value not matched above is cast to SectionBoolean.
            return new SectionListBoolCellSetting((SectionBoolean)value);
        }

    }
    #endregion

    #endregion

    /// <summary>
    /// データグリッドの単位情報以外のセルを格納するクラス。
    /// </summary>
    public class SectionListLabelCellSetting : ISectionListCellSetting
    {
        static String blankText = String.Empty;
        /// <summary>
        /// Text of the Hyphen placeholder, which rows also return for item types they lack.
        /// </summary>
        static String hyphenText = "-";

        static SectionListLabelCellSetting _blank;
        static SectionListLabelCellSetting _hyphen;

        public SectionListLabelCellSetting(String text)
        {
            Text = text;
        }

        public String Text { get; }

        /// <summary>
        /// The blank and hyphen texts are never inputtable; any other text is, including the
        /// section type labels built by CreateCell.
        /// </summary>
        public Boolean IsInputtableCell
        {
            get { return this.Text != hyphenText && this.Text != blankText; }
        }

        /// <summary>
        /// Created on first access and then shared by every caller, as Hyphen is.
        /// </summary>
        public static SectionListLabelCellSetting Blank => _blank ?? (_blank = new SectionListLabelCellSetting(blankText));

        public static SectionListLabelCellSetting Hyphen => _hyphen ?? (_hyphen = new SectionListLabelCellSetting(hyphenText));

        /// <summary>
        /// Returns the translated text; the stored Text itself is not changed.
        /// </summary>
        public override String ToString()
        {
            return TranslateExtension.Translate(this.Text, false);
        }

        /// <summary>
        /// A label takes no pasted value.
        /// </summary>
        public void OnPaste(String value)
        {
        }

        /// <summary>
        /// Any text is accepted, since OnPaste ignores it anyway.
        /// </summary>
        public Boolean IsValid(String value)
        {
            return true;
        }

        /// <summary>
        /// A label subscribes to nothing, so there is nothing to release.
        /// </summary>
        public void UnregisterEvent()
        {
        }
    }
}
