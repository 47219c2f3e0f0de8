/*
 * Holds the user's choices for turning a CSV file into a time graph: the first data row, whether
 * time comes from a column or from a fixed interval, the time and item columns, and their units.
 * The constructor fills everything from a saved IImportUserSetting through LoadUserSetting. Saved
 * values that no longer fit the current file are pulled back to defaults. Listeners go on each
 * unit and value provider, so any later edit raises ImportSettingChanged through the base class.
 * CsvImportUserSetting.Save reads these properties back for the next import.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using SyneRia.Extensions.Object;

namespace ModelService.Component.Motion.Import
{
    public class CsvImportSetting : ImportSettingAbs
    {
        /// <summary>
        /// <see cref="SelectedTimeType"/>プロパティのバックフィールド
        /// </summary>
        private TimeType _selectedTimeType;

        /// <summary>
        /// <see cref="SelectedTimeColumnNo"/>プロパティのバックフィールド
        /// </summary>
        private int _selectedTimeColumnNo;

        /// <summary>
        /// <see cref="SelectedItemColumnNo"/>プロパティのバックフィールド
        /// </summary>
        private int _selectedItemColumnNo;

        /// <summary>
        /// <see cref="SelectedItemUnitType"/>プロパティのバックフィールド
        /// </summary>
        private LoadUnitType _selectedItemUnitType;

        /// <summary>
        /// <see cref="CsvImportSetting"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="userSetting">CSV取込み画面でのユーザー設定情報</param>
        /// <param name="columnHeaders">取込み対象csvファイルの項目名</param>
        /// <param name="rowCount">取込み対象csvファイルの行数</param>
        /// <param name="itemSelectorVisible">取込み対象項目のセレクターを表示するかどうか。
        /// trueの場合は項目の切り替えが可能で、falseの場合は1項目のみの取込みです。</param>
        /// <param name="timeUnitType">尺の単位。itemSelectorVisibleがtrueの場合は単位が固定される。</param>
        /// <param name="itemUnitTypes">取込み対象項目の単位リスト。</param>
        /// <param name="settingChangedAction">設定パラメーターが変更されたタイミングで実行される処理</param>
        /// <param name="mechanismType">Motionの機構種</param>
        public CsvImportSetting(IImportUserSetting userSetting,
            IEnumerable<string> columnHeaders, int rowCount,
            bool itemSelectorVisible,
            LoadUnitType timeUnitType, IEnumerable<LoadUnitType> itemUnitTypes,
            Action<ImportSettingChangeEventArgs> settingChangedAction,
            MechanismType mechanismType
        ) : base(columnHeaders, settingChangedAction)
        {
            // These assignments must come before LoadUserSetting, which reads TimeUnitType and
            // ItemUnitTypes and may replace the item unit list.
            ItemSelectorVisible = itemSelectorVisible;
            TimeUnitType = timeUnitType;
            ItemUnitTypes = itemUnitTypes;
            // The first unit is the default selection, and First throws when itemUnitTypes is
            // empty; LoadUserSetting may later swap in the saved selection.
            _selectedItemUnitType = itemUnitTypes.First();

            // UserSettingからの設定読み込み
            LoadUserSetting(rowCount, userSetting, mechanismType);
        }

        /// <summary>
        /// 計算開始行を取得(読み込まれているデータ数だけ進める)
        /// </summary>
        public ImportSettingElement StartingRow { get; private set; }

        /// <summary>
        /// 時刻軸の選択が可能かどうかを取得
        /// </summary>
        public bool CanSelectTimeType { get; private set; }

        /// <summary>
        /// グラフ作成に使用する時刻を取得, 設定
        /// </summary>
        public TimeType SelectedTimeType
        {
            get => _selectedTimeType;
            set
            {
                _selectedTimeType = value;

                // The import change is raised first, then PropertyChanged for this property and
                // for HasError, because HasError reads the time type: switching to
                // ConstantInterval makes TimeInterval's errors count.
                OnImportSettingChanged();
                OnPropertyChanged(nameof(SelectedTimeType));
                OnPropertyChanged(nameof(HasError));
            }
        }

        /// <summary>
        /// グラフ作成に使用する時刻の項目名（番号）を取得, 設定
        /// </summary>
        public int SelectedTimeColumnNo
        {
            get => _selectedTimeColumnNo;
            set
            {
                _selectedTimeColumnNo = value;
                // Unlike SelectedTimeType, only ImportSettingChanged is raised here, with no
                // PropertyChanged.
                OnImportSettingChanged();
            }
        }

        /// <summary>
        /// 尺の単位を取得, 設定
        /// </summary>
        public LoadUnitType TimeUnitType { get; private set; }

        /// <summary>
        /// 時刻作成に使用する開始時刻, インターバルを取得
        /// </summary>
        public ImportSettingElement TimeInterval { get; private set; }

        /// <summary>
        /// 取込み対象項目のセレクターを表示するかどうかを取得
        /// </summary>
        public bool ItemSelectorVisible { get; }

        /// <summary>
        /// グラフ作成に使用する対象項目の項目名（番号）を取得, 設定
        /// </summary>
        public int SelectedItemColumnNo
        {
            get => _selectedItemColumnNo;
            set
            {
                _selectedItemColumnNo = value;
                OnImportSettingChanged();
            }
        }

        /// <summary>
        /// グラフ作成に使用する対象項目の単位リストを取得, 設定
        /// </summary>
        public IEnumerable<LoadUnitType> ItemUnitTypes { get; private set; }

        /// <summary>
        /// グラフ作成に使用する対象項目の単位を取得, 設定
        /// </summary>
        public LoadUnitType SelectedItemUnitType
        {
            get => _selectedItemUnitType;
            set
            {
                // A null value is ignored: the current unit stays and no event is raised.
                if (value == null)
                    return;

                _selectedItemUnitType = value;

                OnImportSettingChanged();
                OnPropertyChanged(nameof(SelectedItemUnitType));
            }
        }

        /// <summary>
        /// エラーがあるかどうか
        /// </summary>
        public override bool HasError =>
            StartingRow.HasError |
            (_selectedTimeType == TimeType.ConstantInterval ? TimeInterval.HasError : false);

        /// <summary>
        /// ユーザー設定情報を読み込む
        /// </summary>
        /// <param name="rowCount">データの行数</param>
        /// <param name="userSetting">ユーザー保存情報</param>
        /// <param name="mechanismType">機構種</param>
        private void LoadUserSetting(int rowCount, IImportUserSetting userSetting, MechanismType mechanismType)
        {
            // 計算開始行
            if (ObjectExtensions.GetPropertyValue(userSetting, nameof(CsvImportUserSetting.StartingRow)) is
                ImportSettingElement st)
            {
                StartingRow = st.Copy();

                // 保存されている情報からデフォルトの値をはみ出した場合は、デフォルトの値に戻す。
                if (StartingRow.GetDecimalScaleValue() >= rowCount)
                {
                    // This reset matches the validation range set below: with rowCount 100 the
                    // allowed start is 1 to 99, so a saved value of 100 or more returns to
                    // DefaultValue.
                    StartingRow.ValueProvider.DisplayValue = DefaultValue;
                }
            }
            else
            {
                // With nothing saved, a unitless row number is built with an empty caption,
                // starting at DefaultValue and shown with no decimals.
                StartingRow = new(UnitUtility.UnitType.None)
                {
                    Caption = string.Empty
                };
                StartingRow.ValueProvider.DisplayValue = DefaultValue;
                StartingRow.ValueProvider.DisplayDecimalScale = 0;
            }

            // This applies to both branches: valid rows are 1 through rowCount - 1. The value
            // listener is attached only after the value is final, so setup itself raises no
            // change.
            StartingRow.SetValidationInfoAndValidate(1m, rowCount - 1m);
            StartingRow.ValueProvider.PropertyChanged += ElementValueChanged;

            // 時刻インターバル
            if (ObjectExtensions.GetPropertyValue(userSetting, "TimeInterval") is ImportSettingElement timeInterval)
            {
                TimeInterval = timeInterval.Copy();
                // After copying, the copy takes its selected unit explicitly from the saved
                // element.
                TimeInterval.UnitTypeProvider.SelectedUnit = timeInterval.UnitTypeProvider.SelectedUnit;
            }
            else
            {
                // By default the interval uses the time unit's type, is captioned Interval, starts
                // at DefaultValue and is limited to 0.001 through 999.999.
                TimeInterval = new(TimeUnitType.Provider.UnitType)
                {
                    Caption = "Interval"
                };
                TimeInterval.ValueProvider.DisplayValue = DefaultValue;
                TimeInterval.SetValidationInfoAndValidate(0.001m, 999.999m);
            }

            // Both listeners are attached whichever branch ran, so a unit change or a valid value
            // change of the interval raises ImportSettingChanged.
            TimeInterval.UnitTypeProvider.PropertyChanged += ElementUnitChanged;
            TimeInterval.ValueProvider.PropertyChanged += ElementValueChanged;

            // ColumnsNo runs from 1 to n, so ElementAt(0) is column 1 and ElementAt(1) is column
            // 2. With no headers at all, ElementAt(0) throws.
            if (ColumnsNo.Count() < 2)
            {
                // 項目が一つしかない場合。(Motion LoggingVisionにおける、INPUT)
                // 項目をタイムとして使用する。
                _selectedTimeType = TimeType.ConstantInterval;
                _selectedTimeColumnNo = ColumnsNo.ElementAt(0);
                _selectedItemColumnNo = ColumnsNo.ElementAt(0);

                // With the time type fixed to ConstantInterval, HasError always includes
                // TimeInterval's errors.
                CanSelectTimeType = false;
            }
            else
            {
                CanSelectTimeType = true;

                // グラフ作成用時刻の属性型
                if (ObjectExtensions.GetPropertyValue(userSetting,
                        nameof(CsvImportUserSetting.SelectedTimeType)) is TimeType tt)
                {
                    // Without a saved type, _selectedTimeType keeps its field default.
                    _selectedTimeType = tt;
                }

                // グラフ作成用時刻のカラム情報
                if (ObjectExtensions.GetPropertyValue(userSetting,
                        nameof(CsvImportUserSetting.SelectedTimeColumnNo)) is int tc)
                {
                    _selectedTimeColumnNo = tc;
                    // A saved column number outside 1..column count falls back: with 3 columns, a
                    // saved time column of 5 or 0 becomes column 1.
                    if (_selectedTimeColumnNo > ColumnsNo.Count() || _selectedTimeColumnNo < 1)
                    {
                        _selectedTimeColumnNo = ColumnsNo.ElementAt(0);
                    }
                }
                else
                {
                    _selectedTimeColumnNo = ColumnsNo.ElementAt(0);
                }

                // グラフ作成用対象項目のカラム情報
                if (ObjectExtensions.GetPropertyValue(userSetting,
                        nameof(CsvImportUserSetting.SelectedItemColumnNo)) is int ic)
                {
                    _selectedItemColumnNo = ic;
                    if (_selectedItemColumnNo > ColumnsNo.Count() || _selectedItemColumnNo < 1)
                    {
                        // An out-of-range or missing item column falls back to column 2, so by
                        // default time is column 1 and the item is column 2.
                        _selectedItemColumnNo = ColumnsNo.ElementAt(1);
                    }
                }
                else
                {
                    _selectedItemColumnNo = ColumnsNo.ElementAt(1);
                }
            }

            // ユーザー設定情報を取得
            if (ObjectExtensions.GetPropertyValue(userSetting,
                    nameof(CsvImportUserSetting.TimeUnitType)) is LoadUnitType timeUnitType)
            {
                // Only the saved unit's text is used; TimeUnitType stays the object passed to the
                // constructor. Its listener is attached after this restore, so the restore raises
                // no change.
                TimeUnitType.Provider.SetSelectedUnit(timeUnitType.Provider.SelectedUnit.Text);
            }

            // プロパティ変更検知リスナー登録
            TimeUnitType.Provider.PropertyChanged += ElementUnitChanged;

            if (ObjectExtensions.GetPropertyValue(userSetting,
                    nameof(CsvImportUserSetting.ItemUnitTypes)) is IEnumerable<LoadUnitType> iut)
            {
                // DeepCopyによって参照渡しの問題を解消する
                if (ItemUnitTypes.Count() == iut.Count())
                {
                    // Each copied entry is rebuilt with the current mechanismType. A saved list of
                    // a different length is ignored and the constructor's list stays, for example
                    // 3 current units against 2 saved ones.
                    ItemUnitTypes = iut
                        .Copy()
                        .Select(s => new LoadUnitType(s.Name, s.Type, s.Provider, s.IsSelectorUnit, mechanismType))
                        .ToList();
                }
            }

            // プロパティ変更検知リスナー登録
            foreach (var itemUnitType in ItemUnitTypes)
            {
                // Listeners go on whichever list was kept, after any replacement, so they watch
                // the same units the selection below is drawn from.
                itemUnitType.Provider.PropertyChanged += ElementUnitChanged;
            }

            // ユーザー設定情報を取得
            if (ObjectExtensions.GetPropertyValue(userSetting,
                    nameof(CsvImportUserSetting.SelectedItemUnitType)) is LoadUnitType selectedItemUnitType)
            {
                // Matched by Type so that the selected unit comes from the current list; a saved
                // unit that the list does not hold gives its first unit. Several matches throw.
                _selectedItemUnitType = ItemUnitTypes.SingleOrDefault(s => s.Type == selectedItemUnitType.Type)
                    ?? ItemUnitTypes.First();
            }

            // ここでnotifyしておかないとプロパティがタイムトラックに登録できない
            OnImportSettingChanged();
        }
    }
}
