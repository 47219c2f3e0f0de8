/*
 * Holds the choices for importing one column of a log viewer file: the column, its unit, a decimal
 * point position, and a pulse movement used with pulse-per-second units. The constructor restores
 * saved values through LoadUserSetting. SetUnitProperty then attaches the decimal point or pulse
 * object to each unit, and a single ImportSettingChanged reports the initial state. Later edits to
 * the column, unit, decimal point or pulse movement raise the event again.
 * LogViewerImportUserSetting.Save stores these values for next time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Extensions.Object;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion.Import
{
    public class LogViewerImportSetting : ImportSettingAbs
    {
        /// <summary>
        /// <see cref="SelectedColumnNo"/>初期値
        /// </summary>
        private readonly int _initColumnNo;

        /// <summary>
        /// <see cref="SelectedColumnNo"/>プロパティのバックフィールド
        /// </summary>
        private int _selectedColumnNo;

        /// <summary>
        /// <see cref="LogViewerImportSetting"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="userSetting">csv読込みでのユーザーセッティングの保管先</param>
        /// <param name="columnHeaders">取込み対象csvファイルの項目名</param>
        /// <param name="initColumnNo">取込み対象csvファイルの選択中項目の列数</param>
        /// <param name="unitType">単位の種類</param>
        /// <param name="pulseUnitType">[Pulse/sec]を選択した時の、移動量の単位種</param>
        /// <param name="settingChangedAction">設定パラメーターが変更されたタイミングで実行される処理</param>
        public LogViewerImportSetting(IImportUserSetting userSetting,
            IEnumerable<string> columnHeaders, int initColumnNo,
            LoadUnitType unitType, UnitTypeProvider pulseUnitType,
            Action<ImportSettingChangeEventArgs> settingChangedAction) : base(columnHeaders, settingChangedAction)
        {
            // initColumnNo must be stored before LoadUserSetting, which falls back to it.
            _initColumnNo = initColumnNo;
            UnitType = unitType;

            // LoadUserSetting has to run before SetUnitProperty, which hands out the PulseMovement
            // and DecimalPointInfo that LoadUserSetting creates or restores.
            LoadUserSetting(userSetting, pulseUnitType);

            SetUnitProperty();

            // One notification follows setup, because loading writes fields directly and raises no
            // ImportSettingChanged itself.
            OnImportSettingChanged();
        }

        /// <summary>
        /// 可変小数点情報を取得
        /// </summary>
        public DecimalPointInfo DecimalPointInfo { get; private set; } = new();

        /// <summary>
        /// グラフ作成に使用する対象項目を取得, 設定
        /// </summary>
        public int SelectedColumnNo
        {
            get => _selectedColumnNo;
            set
            {
                _selectedColumnNo = value;

                // Setting the column raises only ImportSettingChanged, with no PropertyChanged.
                OnImportSettingChanged();
            }
        }

        /// <summary>
        /// 単位の種類を取得
        /// </summary>
        public LoadUnitType UnitType { get; private set; }

        /// <summary>
        /// [Pulse/sec]を選択した時の、移動量のオブジェクトを取得
        /// </summary>
        public ImportSettingElement PulseMovement { get; private set; }

        /// <summary>
        /// エラーがあるかどうか
        /// </summary>
        public override bool HasError =>
            LogViewerPulseUnitHelper.IsPulsePerS(UnitType.Provider.SelectedUnit) && PulseMovement.HasError;

        /// <summary>
        /// ユーザー設定情報を読み込む
        /// </summary>
        /// <param name="userSetting">ユーザー保存情報</param>
        /// <param name="pulseUnitType">パルスの場合の単位</param>
        private void LoadUserSetting(IImportUserSetting userSetting, UnitTypeProvider pulseUnitType)
        {
            // 前回取込み時に選択した項目
            if (ObjectExtensions.GetPropertyValue(userSetting,
                    nameof(LogViewerImportUserSetting.SelectedColumnNo)) is int lc)
            {
                // A missing saved column, or one outside 1..column count, falls back to
                // initColumnNo: with 4 columns, a saved 6 becomes initColumnNo.
                _selectedColumnNo = lc;
                if (_selectedColumnNo > ColumnsNo.Count() || _selectedColumnNo < 1)
                {
                    _selectedColumnNo = _initColumnNo;
                }
            }
            else
            {
                _selectedColumnNo = _initColumnNo;
            }

            // 前回保存した単位
            if (ObjectExtensions.GetPropertyValue(userSetting, nameof(LogViewerImportUserSetting.UnitType)) is string lt)
            {
                // LogViewerImportUserSetting saves the unit as text. It is restored here before
                // the listener is attached, so the restore raises no change.
                UnitType.Provider.SetSelectedUnit(lt);
            }

            // プロパティ変更検知リスナー登録
            UnitType.Provider.PropertyChanged += ElementUnitChanged;

            // 可変小数点情報
            if (ObjectExtensions.GetPropertyValue(userSetting,
                    nameof(LogViewerImportUserSetting.DecimalPointInfo)) is DecimalPointInfo lf)
            {
                // The saved instance is taken as it is.
                DecimalPointInfo = lf;
            }

            // This is subscribed after the possible replacement, so the listener sits on the
            // instance that was kept. Any property change on it counts as an import change.
            DecimalPointInfo.PropertyChanged += (s, e) => OnImportSettingChanged();

            // パルス移動量
            if (ObjectExtensions.GetPropertyValue(userSetting, "PulseMovement") is ImportSettingElement pulseMovement)
            {
                PulseMovement = pulseMovement.Copy();
                // After copying, the copy takes its selected unit explicitly from the saved
                // element.
                PulseMovement.UnitTypeProvider.SelectedUnit = pulseMovement.UnitTypeProvider.SelectedUnit;
            }
            else
            {
                // By default the movement uses the pulse unit's type, starts at DefaultValue with
                // 5 decimals, and accepts 0.00001 to 999.99999, matching those 5 places.
                PulseMovement = new(pulseUnitType.UnitType);
                PulseMovement.Caption = nameof(LogViewerImportUserSetting.PulseMovement);
                PulseMovement.ValueProvider.DisplayValue = DefaultValue;
                PulseMovement.ValueProvider.DisplayDecimalScale = 5;
                PulseMovement.SetValidationInfoAndValidate(0.00001m, 999.99999m);
            }

            // プロパティ変更検知リスナー登録
            PulseMovement.UnitTypeProvider.PropertyChanged += ElementUnitChanged;
            PulseMovement.ValueProvider.PropertyChanged += ElementValueChanged;
        }

        private void SetUnitProperty()
        {
            var units = UnitType.Provider.Units;
            foreach (var unit in units)
            {
                // Every unit gets one auxiliary object: units for which IsPulsePerS is true get
                // PulseMovement, and all others share the single DecimalPointInfo.
                if (LogViewerPulseUnitHelper.IsPulsePerS(unit))
                {
                    LogViewerPulseUnitHelper.SetAuxiliaryObject(unit, PulseMovement);
                }
                else
                {
                    LogViewerPulseUnitHelper.SetAuxiliaryObject(unit, DecimalPointInfo);
                }
            }
        }
    }
}
