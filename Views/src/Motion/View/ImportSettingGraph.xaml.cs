/*
 * Chart control that draws import data described by a SmoothingWaveSetting. Assigning ChartSetting
 * runs Initialize. Initialize uses the ImportSettingChartHelper extensions to set the X-axis title
 * and to rebuild one Y axis and one XY series for each Y-axis key, all inside
 * InvokeWhileStoppingDrawing. Once the chart is loaded, only the first Y axis shows its major
 * grid. The setting's progress indicator appears when chart data changes and is hidden after
 * layout updates. Both progress handlers are detached when the control unloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BrareTra;
using BrareTra.C1Controls;
using BrareTra.Controls;
using BrareTraService.Chart;
using ModelService.Component.Motion.Import;
using C1.WPF.C1Chart;


namespace Views.Motion.View
{
    /// <summary>
    ///     ImportSettingGraph.xaml の相互作用ロジック
    /// </summary>
    public partial class ImportSettingGraph
    {
        /// <summary>
        /// Each change re-runs Initialize. A null value leaves the chart as it was, because
        /// Initialize does nothing without a setting.
        /// </summary>
        public static readonly DependencyProperty ChartSettingProperty = DependencyProperty.Register(nameof(ChartSetting), typeof(SmoothingWaveSetting), typeof(ImportSettingGraph),
            new PropertyMetadata(null, OnChartSettingChanged));

        /// <summary>
        /// Copied from the current ChartSetting in Initialize and used by both progress handlers.
        /// It stays null until a non-null setting is applied.
        /// </summary>
        private ProgressIndicator _progressIndicator;

        public SmoothingWaveSetting ChartSetting
        {
            get { return (SmoothingWaveSetting)GetValue(ChartSettingProperty); }
            set { SetValue(ChartSettingProperty, value); }
        }

        // ReSharper disable once UnusedParameter.Local
        private static void OnChartSettingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The callback is registered only for this class, so obj is always an
            // ImportSettingGraph.
            var control = obj as ImportSettingGraph;
            control.Initialize();
        }

        public ImportSettingGraph()
        {
            InitializeComponent();
            // Detaching on unload stops the chart's events from calling this control. The handlers
            // are attached again only when Initialize next runs.
            Unloaded += (s, e) =>
            {
                chart.Data.DataChanged -= ProgressIndicatorActive;
                chart.LayoutUpdated -= ProgressIndicatorDeactive;
            };
        }

        void Initialize()
        {
            if (ChartSetting != null)
            {
                chart.InitializeChart(ChartSetting);

                DisplayOnlyMajorGridOfFirstYAxis();

                //プログレスインジケーター関連のイベントを設定
                _progressIndicator = ChartSetting.ProgressIndicator;
                //データの取得が開始したらインジケーターを表示
                chart.Data.DataChanged += ProgressIndicatorActive;
                //描画が終わったらインジケーターを非表示
                chart.LayoutUpdated += ProgressIndicatorDeactive;
            }
        }

        private void DisplayOnlyMajorGridOfFirstYAxis()
        {
            // The Loaded handler is never removed, so the grid adjustment runs again every time
            // the chart loads.
            if (chart.IsLoaded)
            {
                ChartHelper.DisplayOnlyMajorGridOfFirstYAxis(chart);
            }
            else
            {
                chart.Loaded += (s, e) => ChartHelper.DisplayOnlyMajorGridOfFirstYAxis(chart);
            }
        }

        private void ProgressIndicatorActive(object sender, EventArgs e)
        {
            // Data changes that happen before the chart is loaded do not show the indicator.
            if (chart.IsLoaded)
            {
                MotionProgressIndicatorHelper.ProgressIndicatorActive(_progressIndicator, chart);
            }
        }

        private void ProgressIndicatorDeactive(object sender, EventArgs e)
        {
            // This runs on every LayoutUpdated, so any layout pass hides the indicator, not only
            // the pass that follows a data change.
            MotionProgressIndicatorHelper.ProgressIndicatorDeactive(_progressIndicator);
        }
    }

    public static class ImportSettingChartHelper
    {
        /// <summary>
        /// The X-axis title is set first, then the Y axes and series, both inside one
        /// InvokeWhileStoppingDrawing call on the chart.
        /// </summary>
        public static void InitializeChart(this C1Chart self, SmoothingWaveSetting setting)
        {
            self.InvokeWhileStoppingDrawing(chart =>
                {
                    chart.InitializeImportSettingChartXAxis(setting);
                    chart.InitializeImportSettingChartYAxes(setting);
                });
        }

        private static void InitializeImportSettingChartXAxis(this C1Chart chart, SmoothingWaveSetting setting)
        {
            // The title is a ContentPresenter that uses the chart resource "AxisLabel" as its
            // template and the X caption as its content. FindResource throws if that resource is
            // not found.
            var axisTitlePresenter = new ContentPresenter
            {
                ContentTemplate = (DataTemplate)chart.FindResource("AxisLabel"),
                Content = setting.WaveCaptions.XAxisCaption,
            };
            chart.View.AxisX.Title = axisTitlePresenter;
        }

        private static void InitializeImportSettingChartYAxes(this C1Chart chart, SmoothingWaveSetting setting)
        {
            // Clearing the extra axes and all series first makes a second initialization replace
            // the chart contents rather than add to them. The default AxisY is hidden because each
            // key gets its own axis.
            chart.View.Axes.Clear();
            chart.View.AxisY.Visible = false;
            chart.Data.Children.Clear();

            // YAxisItems sets the order. Each key looks up its caption, display setting, plot and
            // range in four keyed collections. For example, two keys give two Y axes, each named
            // after its key, and two series.
            foreach (var key in setting.YAxisItems)
            {
                var waveCaption = setting.WaveCaptions[key];
                var waveDisplaySetting = setting.WaveDisplaySettings[key];
                var plot = setting.WavePlots[key];
                var chartRange = setting.ChartYRanges[key];

                var axisTitleDataTemplate = (DataTemplate)chart.FindResource("AxisLabel");

                var yAxis = new Axis
                {
                    Name = key,
                    AxisType = AxisType.Y,
                };

                ChartHelper.BindingYAxisRange(yAxis, chartRange);
                ChartHelper.BindDisplaySettings(yAxis, waveCaption, waveDisplaySetting, axisTitleDataTemplate, (e, args) =>
                {
                    //修正できないようメッセージを表示しない
                });

                chart.View.Axes.Add(yAxis);
                // Each key adds its axis and its series together, so the axes and the series stay
                // in the same order.
                chart.Data.Children.Add(ChartHelper.CreateXYDataSeries(key, waveDisplaySetting, plot));
            }
        }
    }
}
