using BrareTra.Data;
using BrareTraService.Chart;
using C1.WPF;
using C1.WPF.C1Chart;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace BrareTra.C1Controls
{
    /// <summary>
    /// Sets up the charts of a <see cref="ChartSetting"/>: the zoom chart shows each Y item on an
    /// axis of its own over the zoomed X range, the full chart shows all of X under the slider
    /// that chooses that range.
    /// </summary>
    public static class ChartHelper
    {
        /// <summary>
        /// The slider's values follow the setting's Lower and Upper both ways.
        /// </summary>
        public static void InitializeSlider(ChartSlider slider, SliderSetting sliderSetting, Brush foreground)
        {
            slider.Minimum = SliderSetting.Minimum;
            slider.Maximum = SliderSetting.Maximum;
            slider.Foreground = foreground;
            slider.SetBinding(C1RangeSlider.LowerValueProperty, new Binding(nameof(SliderSetting.Lower)) { Source = sliderSetting, Mode = BindingMode.TwoWay });
            slider.SetBinding(C1RangeSlider.UpperValueProperty, new Binding(nameof(SliderSetting.Upper)) { Source = sliderSetting, Mode = BindingMode.TwoWay });
        }

        /// <summary>
        /// Builds the zoom chart: X follows ZoomChartXRange, and every Y item gets an axis named
        /// after it that follows its ZoomChartYRanges entry and its display setting, plus a series.
        /// The default Y axis is hidden. Property changes of the Y axes go to
        /// yAxisPropertyChanged.
        /// </summary>
        public static void InitializeZoomChart(C1Chart chart, ChartSetting setting, Action<DependencyPropertyChangedEventArgs> yAxisPropertyChanged)
        {
            chart.InvokeWhileStoppingDrawing(c =>
            {
                var titleTemplate = c.TryFindResource("AxisLabel") as DataTemplate;
                c.View.AxisX.Title = CreateTitle(setting.WaveCaptions.XAxisCaption, titleTemplate);
                BindRange(c.View.AxisX, setting.ZoomChartXRange);

                c.View.Axes.Clear();
                c.Data.Children.Clear();
                c.View.AxisY.Visible = false;

                foreach (var item in setting.YAxisItems)
                {
                    var axis = new ProperthChangeExtendedAxis(yAxisPropertyChanged) { Name = item, AxisType = AxisType.Y };
                    axis.BindingYAxisRange(setting.ZoomChartYRanges[item]);
                    BindDisplaySettings(axis, setting.WaveCaptions[item], setting.WaveDisplaySettings[item], titleTemplate, null);

                    c.View.Axes.Add(axis);
                    c.Data.Children.Add(CreateXYDataSeries(item, setting.WaveDisplaySettings[item], setting.WavePlots[item]));
                }
            });

            DisplayOnlyMajorGridOfFirstYAxis(chart);
        }

        /// <summary>
        /// Builds the full chart: X follows FullChartXRange, and every Y item gets a hidden axis of
        /// its own, so each wave fills the height, plus a series.
        /// </summary>
        public static void InitializeFullChart(C1Chart chart, ChartSetting setting)
        {
            chart.InvokeWhileStoppingDrawing(c =>
            {
                BindRange(c.View.AxisX, setting.FullChartXRange);

                c.View.Axes.Clear();
                c.Data.Children.Clear();
                c.View.AxisY.Visible = false;

                foreach (var item in setting.YAxisItems)
                {
                    c.View.Axes.Add(new Axis { Name = item, AxisType = AxisType.Y, Visible = false });
                    c.Data.Children.Add(CreateXYDataSeries(item, setting.WaveDisplaySettings[item], setting.WavePlots[item]));
                }
            });
        }

        /// <summary>
        /// Shows the status rectangles of the setting over the chart; the returned manager keeps
        /// them up to date until it is terminated.
        /// </summary>
        public static RectangleSettingManager InitializeRectsControl(ItemsControl rectsControl, C1Chart chart, ChartSetting setting)
        {
            var manager = new RectangleSettingManager(chart, setting, rectsControl);
            rectsControl.ItemsSource = manager.RectangleSettings;
            return manager;
        }

        /// <summary>
        /// The expander's state follows ExpandedZoomChart both ways.
        /// </summary>
        public static void InitializeExpander(C1Expander expander, WaveExpanderSetting setting)
        {
            expander.SetBinding(C1Expander.IsExpandedProperty, new Binding(nameof(WaveExpanderSetting.ExpandedZoomChart)) { Source = setting, Mode = BindingMode.TwoWay });
        }

        /// <summary>
        /// Lines the slider up with the plot area of the chart beneath it.
        /// </summary>
        public static void AdjustSliderLayout(ChartSlider slider, C1Chart chart)
        {
            var plot = chart.View.PlotRect;
            if (plot.IsEmpty)
            {
                return;
            }

            var margin = new Thickness(plot.Left, 0, Math.Max(0, chart.ActualWidth - plot.Right), 0);
            // Only a changed margin is set, since setting one lays the chart out again.
            if (slider.Margin != margin)
            {
                slider.Margin = margin;
            }
        }

        /// <summary>
        /// The margin that places a rectangle over the chart from BeginX to EndX of the X axis and
        /// over the plot's whole height. Parts outside the X axis range are cut off.
        /// </summary>
        public static Thickness GetRectangleScreenThickness(C1Chart chart, IStatusRectangle status)
        {
            var plot = chart.View.PlotRect.IsEmpty
                ? new Rect(0, 0, chart.ActualWidth, chart.ActualHeight)
                : chart.View.PlotRect;
            var min = chart.View.AxisX.Min;
            var max = chart.View.AxisX.Max;
            if (!(max > min))
            {
                // No X range yet: the rectangle gets no width.
                return new Thickness(chart.ActualWidth, plot.Top, 0, chart.ActualHeight - plot.Bottom);
            }

            double ToScreen(double x) => plot.Left + (Math.Min(Math.Max(x, min), max) - min) / (max - min) * plot.Width;

            return new Thickness(
                ToScreen(status.BeginX),
                plot.Top,
                chart.ActualWidth - ToScreen(status.EndX),
                chart.ActualHeight - plot.Bottom);
        }

        /// <summary>
        /// Of the chart's Y axes (the default one first), the first visible one shows its major grid
        /// lines; no other Y axis shows grid lines.
        /// </summary>
        public static void DisplayOnlyMajorGridOfFirstYAxis(C1Chart chart)
        {
            var yAxes = new[] { chart.View.AxisY }
                .Concat(chart.View.Axes.Where(a => a.AxisType == AxisType.Y))
                .ToArray();
            var first = yAxes.FirstOrDefault(a => a.Visible);

            foreach (var axis in yAxes)
            {
                axis.MajorGridStrokeThickness = axis == first ? 1 : 0;
                axis.MinorGridStrokeThickness = 0;
            }
        }

        /// <summary>
        /// The axis's Min and Max follow the range's Minimum and Maximum.
        /// </summary>
        public static void BindingYAxisRange(this Axis axis, ChartRange range)
            => BindRange(axis, range);

        /// <summary>
        /// The axis shows the caption as its title (through titleTemplate when one is given), in
        /// the wave's line colour, and is visible while the wave is. Property changes of the axis
        /// go to axisPropertyChanged when one is given.
        /// </summary>
        public static void BindDisplaySettings(Axis axis, WaveCaption caption, WaveDisplaySetting displaySetting, DataTemplate titleTemplate, PropertyChangedEventHandler axisPropertyChanged)
        {
            var title = CreateTitle(caption, titleTemplate);
            title.SetBinding(TextElement.ForegroundProperty, new Binding(nameof(WaveDisplaySetting.LineColor)) { Source = displaySetting, Converter = new CustomColorToBrushConverter() });
            axis.Title = title;

            axis.SetBinding(Axis.VisibleProperty, new Binding(nameof(WaveDisplaySetting.IsVisible)) { Source = displaySetting });

            if (axisPropertyChanged != null)
            {
                axis.PropertyChanged += axisPropertyChanged;
            }
        }

        /// <summary>
        /// A line series of the wave's points drawn against the Y axis named key, in the wave's
        /// line colour and visible while the wave is.
        /// </summary>
        public static XYDataSeries CreateXYDataSeries(string key, WaveDisplaySetting displaySetting, WavePlot plot)
        {
            var series = new XYDataSeries
            {
                AxisY = key,
                XValueBinding = new Binding("X"),
                ValueBinding = new Binding("Y"),
            };
            series.SetBinding(DataSeries.ItemsSourceProperty, new Binding(nameof(WavePlot.Points)) { Source = plot });
            series.SetBinding(DataSeries.VisibilityProperty, new Binding(nameof(WaveDisplaySetting.IsVisible)) { Source = displaySetting, Converter = new BooleanToVisibilityConverter() });
            series.SetBinding(DataSeries.ConnectionFillProperty, new Binding(nameof(WaveDisplaySetting.LineColor)) { Source = displaySetting, Converter = new CustomColorToBrushConverter() });
            return series;
        }

        private static void BindRange(Axis axis, ChartRange range)
        {
            axis.SetBinding(Axis.MinProperty, new Binding(nameof(ChartRange.Minimum)) { Source = range, Mode = BindingMode.OneWay });
            axis.SetBinding(Axis.MaxProperty, new Binding(nameof(ChartRange.Maximum)) { Source = range, Mode = BindingMode.OneWay });
        }

        /// <summary>
        /// Without a template the caption's name with unit is shown as text.
        /// </summary>
        private static ContentPresenter CreateTitle(WaveCaption caption, DataTemplate titleTemplate)
            => new ContentPresenter
            {
                ContentTemplate = titleTemplate,
                Content = titleTemplate != null ? (object)caption : caption.NameWithUnit,
            };
    }
}
