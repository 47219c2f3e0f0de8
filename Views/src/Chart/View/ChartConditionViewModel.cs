/*
 * Builds the bindable model for the chart condition panel from a ChartSetting. The constructor
 * creates one AxisDisplaySetting per Y-axis item, pairing that axis's caption with its display
 * setting. It also keeps the whole WaveDisplaySettings collection. ResetCommand calls Reset on
 * that collection, the same one the per-axis entries were read from. The expander setting is
 * exposed as given.
 */
namespace Views.Chart.View
{
    using System.Collections.Generic;
    using System.Linq;
    using GalaSoft.MvvmLight.Command;
    using BrareTraService.Chart;
    using BrareTraService.MMvvmLight;

    /// <summary>
    /// <see cref="ChartConditionView"/>に設定するビューモデルを提供します。
    /// </summary>
    public class ChartConditionViewModel
    {
        #region fields

        /// <summary>表示項目設定クラス。</summary>
        private WaveDisplaySettings _waveDisplaySetting;

        #endregion


        public ChartConditionViewModel(ChartSetting chartSetting)
        {
            // Caption and display setting are looked up with the same axis key, and the list
            // follows YAxisItems order. ToList runs the query once, so axes added to the setting
            // later do not appear.
            this._axisDisplaySettings = chartSetting.YAxisItems.Select(
                type => new AxisDisplaySetting(chartSetting.WaveCaptions[type], chartSetting.WaveDisplaySettings[type])).ToList();
            this._waveDisplaySetting = chartSetting.WaveDisplaySettings;
            this.WaveExpanderSetting = chartSetting.WaveExpanderSetting;
        }

        #region プロパティ

        /// <summary>エクスパンダの展開状態を取得または設定します。</summary>
        public bool IsExpanded { get; set; } = false;

        /// <summary>軸毎の表示設定。</summary>
        public IEnumerable<AxisDisplaySetting> AxisDisplaySettings => this._axisDisplaySettings;

        /// <summary>グラフのエクスパンダ設定。</summary>
        public WaveExpanderSetting WaveExpanderSetting { get; }

        #endregion

        #region コマンド

        /// <summary>設定値初期化コマンド。</summary>
        public RelayCommand ResetCommand =>
            this._resetCommand ?? (this._resetCommand = new RelayCommand(() => this._waveDisplaySetting.Reset()));
        private IList<AxisDisplaySetting> _axisDisplaySettings;
        /// <summary>
        /// The command is created on the first read of ResetCommand and reused afterwards.
        /// </summary>
        private RelayCommand _resetCommand;

        #endregion
    }

    /// <summary>
    /// 表示軸毎の表示非表示、線の太さ、補正値の設定情報を提供します。
    /// </summary>
    public class AxisDisplaySetting : SerializableObservableObject
    {
        /// <summary>
        /// The caption name is read once here, so later changes to the name are not shown. The
        /// display setting is kept by reference.
        /// </summary>
        public AxisDisplaySetting(WaveCaption waveCaption, WaveDisplaySetting displaySetting)
        {
            this.Caption = waveCaption.Name;
            this.WaveDisplaySetting = displaySetting;
        }

        #region プロパティ

        /// <summary>軸表示名称を取得します。</summary>
        public string Caption { get; }

        /// <summary>軸表示の設定を取得します。</summary>
        public WaveDisplaySetting WaveDisplaySetting { get; }

        #endregion
    }
}
