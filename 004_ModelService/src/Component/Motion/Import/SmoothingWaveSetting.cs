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

        public SmoothingWaveSetting(LoadUnitType xItem, IEnumerable<LoadUnitType> yItems)
        {
            YAxisItems = yItems.Select(item => item.Name).ToList();
            WavePlots = new SmoothingWavePlots(YAxisItems);
            SmoothedPlots = new SmoothingWavePlots(YAxisItems);
            WaveCaptions = new WaveCaptions(
                WaveCaptionHelper.CreateWaveCaption(xItem.Name, xItem.Provider.SelectedUnit.Text),
                yItems.ToDictionary(item => item.Name, item => WaveCaptionHelper.CreateWaveCaption(item.Name, LogViewerPulseUnitHelper.GetUnitText(item.Provider.SelectedUnit))));
            WaveDisplaySettings = ApplicationInfo.InitialWaveDisplaySettings.Part(YAxisItems, ApplicationInfo.InitialWaveDisplaySettings);
            SmoothedDisplaySettings = ApplicationInfo.InitialWaveDisplaySettings.Part(YAxisItems, ApplicationInfo.InitialWaveDisplaySettings);
            ChartYRanges = new ChartRanges(YAxisItems, WavePlots, MarginRatio);
            ProgressIndicator = new ProgressIndicator();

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
        /// </summary>
        public ProgressIndicator ProgressIndicator { get; }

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
