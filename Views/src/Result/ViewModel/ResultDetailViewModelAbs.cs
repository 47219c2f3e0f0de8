/*
 * Base view model for the detail panel of a result item: the detail value list, the waveform chart
 * and the callback fired when the selection changes. Initialize stores the caption getter,
 * unit-type getter and unit list, then builds ChartSetting from them. Subclasses supply the column
 * info, the X item and the Y items, and may override caption and point creation. Setting
 * SelectedItem rebuilds the details, captions and points, then reports the new key to the callback
 * given to RegisterEvent. Slider and Y-scale settings are data members; they are filled from
 * ApplicationInfo defaults only when nothing was deserialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using ModelService;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.Project;
using ModelService.Component.Result;
using ModelService.Component.Unit;
using ModelService.Component.UnitSetting;
using SyneRia.Extensions;
using BrareTraService.Chart;
using Views.Common;

namespace Views.Result.ViewModel
{
    /// <summary>
    /// ResultItemのグラフやチャートの表示制御を行うViewModelです。
    /// </summary>
    [DataContract(Namespace = "")]
    public abstract class ResultDetailViewModelAbs<T> : SubViewModelBase where T : ResultItemAbs
    {
        /// <summary>
        /// 仕様アイテムに対応したWaveCaptionを取得し、単位の変更に対応する関数
        /// </summary>
        private Func<SpecificationType, Func<UnitUtility.UnitType, IUnit>, WaveCaption> _waveCaptionGetter;

        /// <summary>
        /// 仕様アイテムに対応したUnitTypeを取得する関数
        /// </summary>
        private Func<SpecificationType, UnitUtility.UnitType> _unitTypeGetter;

        /// <summary>
        /// 単位リスト
        /// </summary>
        private IEnumerable<UnitTypeAbs> _unitList;

        /// <summary>
        /// 選定ステップ
        /// </summary>
        public override SelectionStep SelectionStep => SelectionStep.Selection;

        /// <summary>
        /// 選択されているItem
        /// </summary>
        private T _selectedItem;

        /// <summary>
        /// 選択されているItemを取得または設定します。
        /// </summary>
        public T SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // The change flag is computed before Set, because once Set runs the previous item
                // is gone.
                var changed = false;

                if (_selectedItem != null && value != null)
                {
                    // Two items count as the same when their MotorizeKey serialized data is equal.
                    // So replacing a row object with another that has an equal key reports changed
                    // = false.
                    changed = !_selectedItem.MotorizeKey.EqualSerializeData(value.MotorizeKey);
                }
                else if ((_selectedItem == null && value != null) || (_selectedItem != null && value == null))
                {
                    // Exactly one side is null, so this is a change. When both sides are null,
                    // changed stays false.
                    changed = true;
                }

                Set(ref _selectedItem, value);

                // The steps run in order: details first, then captions, then points. The caption
                // and point methods return early when the new value is null, so the chart keeps
                // its last content after a selection is cleared.
                UpdateResultDetails();
                UpdateChartCaptions();
                UpdateChartPoints();

                // The callback is invoked on every assignment, including unchanged or null ones.
                // RegisterEvent must have supplied it before the first assignment, otherwise
                // invoking the null delegate throws.
                if (_selectedItem != null)
                {
                    OnResultUpdated(_selectedItem.MotorizeKey, changed);
                }
                else
                {
                    OnResultUpdated(null, changed);
                }
            }
        }

        /// <summary>
        /// 結果詳細のデータを返します。
        /// </summary>
        protected IEnumerable<IResultValue> DetailItems
        {
            // This is evaluated lazily, in ResultListInfo column order. Each name must exist in
            // SelectedItem.ColumnValues, and SelectedItem must be non-null when the sequence is
            // enumerated.
            get { return ResultListInfo.ResultColumnInfos.Where(info=> info.IsResultDetailColumn).Select(info => SelectedItem.ColumnValues[info.Name]); }
        }

        /// <summary>
        /// 値を持っている結果詳細データを返します。
        /// </summary>
        private IEnumerable<IResultValue> _resultDetails;

        /// <summary>
        /// 値を持っている結果詳細データを返します。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IResultValue> ResultDetails
        {
            get { return _resultDetails; }
            private set { Set(ref _resultDetails, value); }
        }

        /// <summary>
        /// チャートの設定
        /// </summary>
        public ChartSetting ChartSetting { get; private set; }

        /// <summary>
        /// スライダーの設定
        /// </summary>
        [DataMember(Order = 1, Name = "SliderSetting")]
        private SliderSetting _sliderSetting;

        /// <summary>
        /// スライダーの設定
        /// </summary>
        /// <returns></returns>
        public SliderSetting SliderSetting => _sliderSetting ?? (_sliderSetting = ApplicationInfo.InitialSliderSetting);

        /// <summary>
        /// YScale(波形表示の範囲指定)の設定
        /// </summary>
        [DataMember(Order = 2, Name = "WaveYScaleSettings")]
        private WaveYScaleSettings _waveYScaleSettings;

        /// <summary>
        /// YScale(波形表示の範囲指定)の設定
        /// </summary>
        /// <returns></returns>
        public WaveYScaleSettings WaveYScaleSettings => _waveYScaleSettings ?? (_waveYScaleSettings = ApplicationInfo.InitialWaveYScaleSettings.Part(YItems.Select(i => i.GetEnumName())));

        /// <summary>
        /// 結果テーブルのカラム情報
        /// </summary>
        protected abstract ResultListInfo ResultListInfo { get; }

        /// <summary>
        /// プロットグラフのXアイテム
        /// </summary>
        protected abstract SpecificationType XItem { get; }

        /// <summary>
        /// プロットグラフのYアイテム
        /// </summary>
        protected abstract IEnumerable<SpecificationType> YItems { get; }

        /// <summary>
        /// 計算過程プロットデータの表示/非表示
        /// </summary>
        private bool _enabledCalculationProcessView;

        /// <summary>
        /// 計算過程プロットデータの表示/非表示
        /// </summary>
        public bool EnabledCalculationProcessView
        {
            get { return _enabledCalculationProcessView; }
            private set { Set(ref _enabledCalculationProcessView, value); }
        }

        /// <summary>
        /// 駆動軸の軸構成が選定完了しているか
        /// </summary>
        public bool IsSelectionComplete
        {
            get
            {
                // Only Ok and Warning results count as complete. Any other result, or no
                // selection, returns false.
                return SelectedItem != null ? SelectedItem.Result.Value == ModelService.Component.Result.Result.Ok ||
                                              SelectedItem.Result.Value == ModelService.Component.Result.Result.Warning            : false;
            }
        }

        /// <summary>
        /// ViewModelが更新された時に通知するアクション
        /// </summary>
        private Action<MotorizeCommonKeyAbs, bool> OnResultUpdated { get; set; }

        /// <summary>
        /// ResultDetailsを更新します。
        /// </summary>
        private void UpdateResultDetails()
        {
            // A new list is always assigned, even an empty one. Bindings are therefore notified
            // and the panel clears when there is no selection.
            var list = new List<IResultValue>();
            if (SelectedItem != null)
            {
                foreach (var column in DetailItems)
                {
                    // Detail columns without a value are left out. For example, a result with
                    // three detail columns where one has no value shows two entries.
                    if (column.HasValue == false) continue;
                    list.Add(column);
                }
            }
            ResultDetails = list;
        }

        /// <summary>
        /// 初期化する。
        /// </summary>
        /// <param name="waveCaptionGetter">ユーザーの単位選択設定を元に、仕様アイテムに適切な決められた単位をセットしたWaveCaptionを取得する関数</param>
        /// <param name="unitTypeGetter">仕様アイテムからUnitTypeを取得する関数</param>
        /// <param name="unitList">単位リスト</param>
        /// <param name="waveDisplaySettings">表示設定</param>
        protected void Initialize(Func<SpecificationType, Func<UnitUtility.UnitType, IUnit>, WaveCaption> waveCaptionGetter,
            Func<SpecificationType, UnitUtility.UnitType> unitTypeGetter, IEnumerable<UnitTypeAbs> unitList, WaveDisplaySettings waveDisplaySettings)
        {
            // The getters and unit list must be stored before the chart is built. Building it
            // creates captions through CreateWaveCaption, which calls _waveCaptionGetter.
            _waveCaptionGetter = waveCaptionGetter;
            _unitTypeGetter = unitTypeGetter;
            _unitList = unitList;
            // Display settings are narrowed to this view's Y item names.
            // ApplicationInfo.InitialWaveDisplaySettings is passed as the fallback.
            var waveDisplaySettingsPart = waveDisplaySettings.Part(YItems.Select(i => i.GetEnumName()), ApplicationInfo.InitialWaveDisplaySettings);
            // The chart X axis is always built from Time here; UpdateChartCaptions later uses XItem
            // instead.
            ChartSetting = CreateChartSetting(SpecificationType.Time, YItems, waveDisplaySettingsPart);
            // The calculation-process view starts enabled only if the user's valid function list
            // contains the CalculationResultView code. OnSecretFunctionChanged can change it
            // later.
            EnabledCalculationProcessView = UserSettingInfo.ValidFuncList.ValidFuncName.Any(x => x.SecretFunctionCode == ModelService.Component.SecretFunction.Code.CalculationResultView);
        }

        /// <summary>
        /// ChartSettingを作成します。
        /// </summary>
        /// <param name="xItem">Xのアイテム</param>
        /// <param name="yItems">Yのアイテム</param>
        /// <param name="waveDisplaySettings">表示設定</param>
        /// <returns></returns>
        private ChartSetting CreateChartSetting(SpecificationType xItem, IEnumerable<SpecificationType> yItems, WaveDisplaySettings waveDisplaySettings)
            => new ChartSetting(xItem.GetEnumName(), yItems.Select(i => i.GetEnumName()), CreateXCaption(xItem), CreateYCaptions(yItems), SliderSetting, WaveYScaleSettings, waveDisplaySettings, 
                                WaveExpanderSetting.GetOrCreate(GetType().Name));

        /// <summary>
        /// Xのキャプションを作成します。
        /// </summary>
        /// <param name="xType"></param>
        /// <returns></returns>
        private WaveCaption CreateXCaption(SpecificationType xType) => CreateWaveCaption(xType);

        /// <summary>
        /// Yのキャプションを作成します。
        /// </summary>
        /// <param name="yItems"></param>
        /// <returns></returns>
        private IDictionary<string, WaveCaption> CreateYCaptions(IEnumerable<SpecificationType> yItems)
            => yItems.ToDictionary(item => item.GetEnumName(), item => CreateWaveCaption(item));

        /// <summary>
        /// 仕様アイテムからWaveCaptionを作成する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected virtual WaveCaption CreateWaveCaption(SpecificationType type) => _waveCaptionGetter(type, GetUnitByUnitType);

        /// <summary>
        /// ChartのCaptionを更新します。
        /// </summary>
        protected void UpdateChartCaptions()
        {
            // With no selection there is no data to caption, so the current captions are kept.
            if(SelectedItem == null) return;

            // The existing caption objects are updated in place rather than replacing
            // ChartSetting. Each Y name must already be a key in WaveCaptions, and it is because
            // Initialize built them from the same YItems.
            var references = ChartSetting.WaveCaptions;
            var xCaption = CreateXCaption(XItem);
            references.XAxisCaption.Update(xCaption);
            // Building the dictionary throws ArgumentException if two Y items share an enum name.
            var yCaptions = CreateYCaptions(YItems);
            foreach (var pair in yCaptions)
            {
                references[pair.Key].Update(pair.Value);
            }
        }

        /// <summary>
        /// ChartのPointを更新する
        /// </summary>
        protected void UpdateChartPoints()
        {
            if(SelectedItem == null) return;

            // PlotDatas maps each item to its points. Each key is turned into its enum name and
            // each series into chart points through the virtual CreateChartPoints, so subclass
            // unit overrides apply.
            var standardValuePointsMap = SelectedItem.PlotDatas.Value;
            var chartPointsList = standardValuePointsMap.Convert(type => type.GetEnumName(),
                                                                 (type, points) => CreateChartPoints(type, points));
            // Reset replaces all plotted series with the new set for the current selection.
            ChartSetting.WavePlots.Reset(chartPointsList);
        }

        /// <summary>
        /// Chart用のデータを作成する
        /// </summary>
        /// <param name="type"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        protected virtual IEnumerable<Point> CreateChartPoints(SpecificationType type, StandardValuePoints points)
        {
            // Both axes use the unit the user has selected for the item's unit type. For example,
            // a time X item is converted into whichever time unit is selected in _unitList.
            var xUnit = UnitInfoHelper.GetUnitType(_unitList, _unitTypeGetter(XItem)).SystemSelectedUnit;
            var yUnit = UnitInfoHelper.GetUnitType(_unitList, _unitTypeGetter(type)).SystemSelectedUnit;
            return StandardValuePointHelper.ConvertFromStandardValuePoints(points, xUnit, yUnit);
        }

        /// <summary>
        /// 単位の種別から単位を取得する
        /// </summary>
        /// <param name="unitType"></param>
        /// <returns></returns>
        private IUnit GetUnitByUnitType(UnitUtility.UnitType unitType)
        {
            // The unit type is mapped to its unit descriptor name, and the matching entry in
            // _unitList supplies the selected unit.
            var unitName = UnitUtility.GetUnitType(unitType).Name;
            // Single throws unless exactly one entry in the unit list has that name.
            return _unitList.Single(unit => unit.Name == unitName).SystemSelectedUnit;
        }

        /// <summary>
        /// イベント登録
        /// </summary>
        /// <param name="onResultUpdated">ResultDetailのSelectedItemが変更された時に実行するアクション</param>
        public virtual void RegisterEvent(Action<MotorizeCommonKeyAbs, bool> onResultUpdated)
        {
            // The callback is stored for the SelectedItem setter, which invokes it on every
            // assignment.
            OnResultUpdated = onResultUpdated;
            Messenger.Default.Register<Tuple<ModelService.Component.SecretFunction.Code, bool>>(this, OnSecretFunctionChanged);
        }
        
        /// <summary>
        /// イベント登録解除
        /// </summary>
        public virtual void UnregisterEvent() => Messenger.Default.Unregister(this);

        /// <summary>
        /// 隠し機能の表示状態の変更
        /// </summary>
        private void OnSecretFunctionChanged(Tuple<ModelService.Component.SecretFunction.Code, bool> code)
        {
            // The two checks are independent. CalculationResultView switches the
            // calculation-process view on or off.
            if (code.Item1 == ModelService.Component.SecretFunction.Code.CalculationResultView)
            {
                EnabledCalculationProcessView = code.Item2;
            }

            if (code.Item1 == ModelService.Component.SecretFunction.Code.CurrentEffectiveLoadRate)
            {
                // For CurrentEffectiveLoadRate the detail list is rebuilt from the current
                // selection. The flag in the message is not used here.
                UpdateResultDetails();
            }
        }
    }
}
