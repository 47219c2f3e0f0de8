using System.Collections.Generic;
using System.Linq;
using BrareTra.Controls;
using BrareTraService.Chart;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// 取込み・平滑化グラフの設定：取り込んだ波形と平滑化後の波形、見出し、表示設定、Y軸範囲
    /// The Y range of each item covers both its waves and follows them when they change.
    /// </summary>
    public class SmoothingWaveSetting
    {
        private const double MarginRatio = 0.1;

        private ProgressIndicator _progressIndicator;

        public SmoothingWaveSetting(LoadUnitType xItem, IEnumerable<LoadUnitType> yItems)
        {
            YAxisItems = yItems.Select(item => item.Name).ToList();
            WavePlots = new SmoothingWavePlots(YAxisItems);
            SmoothedPlots = new SmoothingWavePlots(YAxisItems);
            WaveCaptions = new WaveCaptions(
                WaveCaptionHelper.CreateWaveCaption(xItem.Name, xItem.Provider.SelectedUnit.Text),
                yItems.ToDictionary(item => item.Name, item => WaveCaptionHelper.CreateWaveCaption(item.Name, LogViewerPulseUnitHelper.GetUnitText(item.Provider.SelectedUnit))));
            WaveDisplaySettings = DisplaySettings(yItems, DisplaySettings(yItems, null));
            SmoothedDisplaySettings = DisplaySettings(yItems, DisplaySettings(yItems, null));
            ChartYRanges = new ChartRanges(YAxisItems, WavePlots, MarginRatio);

            WavePlots.WavePlotsChanged += (sender, e) => UpdateChartYRanges();
            SmoothedPlots.WavePlotsChanged += (sender, e) => UpdateChartYRanges();
        }

        public IEnumerable<string> YAxisItems { get; }

        /// <summary>
        /// 取り込んだ波形
        /// </summary>
        public SmoothingWavePlots WavePlots { get; }

        /// <summary>
        /// 平滑化後の波形
        /// </summary>
        public SmoothingWavePlots SmoothedPlots { get; }

        public WaveCaptions WaveCaptions { get; }

        public WaveDisplaySettings WaveDisplaySettings { get; }

        public WaveDisplaySettings SmoothedDisplaySettings { get; }

        public ChartRanges ChartYRanges { get; }

        /// <summary>
        /// グラフ更新中の表示
        /// Made when the graph first asks for it, so the settings are made without a window.
        /// </summary>
        public ProgressIndicator ProgressIndicator => _progressIndicator ?? (_progressIndicator = new ProgressIndicator());

        /// <summary>
        /// The initial display setting of each item's type, kept under the item's name as the
        /// plots and captions are.
        /// </summary>
        private static WaveDisplaySettings DisplaySettings(IEnumerable<LoadUnitType> yItems, WaveDisplaySettings defaultSettings)
        {
            var initial = ApplicationInfo.InitialWaveDisplaySettings;
            return new WaveDisplaySettings(yItems.ToDictionary(item => item.Name, item => initial[item.Type.ToString()]), defaultSettings);
        }

        private void UpdateChartYRanges()
        {
            ChartYRanges.Update(YAxisItems.ToDictionary(
                item => item,
                item => new ChartRange(
                    new[] { WavePlots[item], SmoothedPlots[item] }.Where(plot => plot.Points != null).Select(plot => plot.YMin).DefaultIfEmpty(0d).Min(),
                    new[] { WavePlots[item], SmoothedPlots[item] }.Where(plot => plot.Points != null).Select(plot => plot.YMax).DefaultIfEmpty(0d).Max())));
        }
    }
}
