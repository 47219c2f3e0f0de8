/*
 * Plots raw and smoothed waves side by side from a SmoothingWaveSetting and manages zoom reset and
 * a progress indicator. Assigning ChartSetting triggers Initialize, which calls the
 * SmoothedChartHelper extensions to rebuild the X axis, one Y axis per wave type and two series
 * per type. Any extra Y axes follow the first Y axis's Scale and Value, so zooming or panning the
 * first moves them all. Every axis reports property changes back to OnScalePropertyChanged, which
 * enables the optimize button only while the scale differs from 1. Chart data changes show the
 * setting's progress indicator, and the next layout pass hides it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using C1.WPF.C1Chart;

using SyneRia.Extensions;

using BrareTra;
using BrareTra.C1Controls;

using BrareTraService.Chart;

using ModelService.Component.Motion.Import;

namespace Views.Motion.View
{
    /// <summary>
    /// SmoothingSettingGraph.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SmoothingSettingGraph : UserControl
    {
        /// <summary>
        /// Defaults to null; each new value calls OnChartSettingChanged, which rebuilds the chart.
        /// </summary>
        public static readonly DependencyProperty ChartSettingProperty = DependencyProperty.Register("ChartSetting",
                                                                                                     typeof(SmoothingWaveSetting),
                                                                                                     typeof(SmoothingSettingGraph),
                                                                                                     new PropertyMetadata(null, OnChartSettingChanged));
        /// <summary>
        /// Taken from the current ChartSetting in Initialize and shared by the activate and
        /// deactivate handlers.
        /// </summary>
        private BrareTra.Controls.ProgressIndicator _progressIndicator;

        public SmoothingSettingGraph()
        {
            InitializeComponent();

            // Detaches the chart handlers that Initialize attached when the control leaves the
            // tree.
            Unloaded += (s, e) =>
            {
                chart.Data.DataChanged -= ProgressIndicatorActive;
                chart.LayoutUpdated -= ProgressIndicatorDeactive;
            };
        }

        public SmoothingWaveSetting ChartSetting
        {
            get
            {
                return (SmoothingWaveSetting)GetValue(ChartSettingProperty);
            }
            set
            {
                SetValue(ChartSettingProperty, value);
            }
        }

        private static void OnChartSettingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            SmoothingSettingGraph settingGraph = obj as SmoothingSettingGraph;
            settingGraph.Initialize();
        }

        private void Initialize()
        {
            // A null setting leaves the chart untouched.
            if (ChartSetting is null == false)
            {
                chart.InitializeSmoothedChart(ChartSetting, OnScalePropertyChanged);
                ChartHelper.DisplayOnlyMajorGridOfFirstYAxis(chart);

                _progressIndicator = ChartSetting.ProgressIndicator;
                // DataChanged shows the indicator and LayoutUpdated hides it, so it covers the
                // time from a data change until the chart lays out again.
                chart.Data.DataChanged += ProgressIndicatorActive;
                chart.LayoutUpdated += ProgressIndicatorDeactive;

                // The button starts disabled. Clicking it sets every axis Scale back to 1, which
                // raises OnScalePropertyChanged and disables the button again.
                OptimizeBtn.InitializeOptimizeScaleButton((s, e) =>
                {
                    foreach (Axis axis in chart.View.Axes)
                    {
                        axis.Scale = 1;
                    }
                });
            }
        }

        /// <summary>
        /// DataSeriy의 RenderMode가 지연 렌더링으로 설정될 때 ProgressIndicator를 활성화합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressIndicatorActive(object sender, EventArgs e)
        {
            // While the chart is in the visual tree the indicator is placed over the chart;
            // otherwise it goes over each window that is currently active.
            if (chart.IsLoaded)
            {
                MotionProgressIndicatorHelper.ProgressIndicatorActive(_progressIndicator, chart);
            }
            else
            {
                foreach (Window window in Application.Current.Windows)
                {
                    if (window.IsActive)
                    {
                        MotionProgressIndicatorHelper.ProgressIndicatorActive(_progressIndicator, window);
                    }
                }
            }
        }

        /// <summary>
        /// DataSeriy의 RenderMode가 지연 렌더링으로 설정될 때 ProgressIndicator를 비활성화합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProgressIndicatorDeactive(object sender, EventArgs e)
        {
            MotionProgressIndicatorHelper.ProgressIndicatorDeactive(_progressIndicator);
        }

        private void OnScalePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property.Name == "Scale")
            {
                double scale = (double)e.NewValue;
                // For example, zooming an axis to a scale of 0.5 enables the button, and a scale
                // of exactly 1 disables it.
                OptimizeBtn.IsEnabled = (scale == 1) == false;
            }
        }
    }

    public static class SmoothedChartHelper
    {
        public static void InitializeSmoothedChart(this C1Chart self, SmoothingWaveSetting setting, Action<DependencyPropertyChangedEventArgs> propertyChangedAction)
        {
            // Both axis builders run inside InvokeWhileStoppingDrawing, with the X axis set before
            // the Y axes.
            self.InvokeWhileStoppingDrawing(chart =>
            {
                chart.InitializeSmoothedChartXAxis(setting, propertyChangedAction);
                chart.InitializeSmoothedChartYAxes(setting, propertyChangedAction);
            });
        }

        public static void InitializeOptimizeScaleButton(this Button self, RoutedEventHandler optimizeButtonClickAction)
        {
            self.Click += optimizeButtonClickAction;
            self.IsEnabled = false;
        }

        private static void InitializeSmoothedChartXAxis(this C1Chart chart, SmoothingWaveSetting setting, Action<DependencyPropertyChangedEventArgs> propertyChangedAction)
        {
            // The new X axis passes its property changes to the same callback as the Y axes, so an
            // X zoom also updates the optimize button.
            chart.View.AxisX = new ProperthChangeExtendedAxis(propertyChangedAction);
            var title = new ContentPresenter
            {
                ContentTemplate = (DataTemplate)chart.FindResource("AxisLabel"),
                Content = setting.WaveCaptions.XAxisCaption
            };
            chart.View.AxisX.Title = title;
        }

        private static void InitializeSmoothedChartYAxes(this C1Chart chart, SmoothingWaveSetting setting, Action<DependencyPropertyChangedEventArgs> propertyChangedAction)
        {
            // Existing axes and series are removed first, so repeated calls rebuild the chart
            // rather than add to it.
            chart.View.Axes.Clear();
            chart.Data.Children.Clear();

            bool needToOptimize = false;
            bool isFirstYAxis = true;

            foreach (string type in setting.YAxisItems)
            {
                // Each entry in YAxisItems is used as the key into all six setting collections.
                var caption = setting.WaveCaptions[type];
                var displaySetting = setting.WaveDisplaySettings[type];
                var smoothedDisplaySetting = setting.SmoothedDisplaySettings[type];
                var plot = setting.WavePlots[type];
                var smoothedPlot = setting.SmoothedPlots[type];
                var yRange = setting.ChartYRanges[type];

                var labelTemplate = (DataTemplate)chart.FindResource("AxisLabel");

                // The first type becomes the chart's main AxisY, and later types become extra axes
                // in View.Axes.
                if (isFirstYAxis)
                {
                    isFirstYAxis = false;
                    chart.View.AxisY = CreateYAxis(type, caption, yRange, labelTemplate, propertyChangedAction);
                }
                else
                {
                    var newAxis = CreateYAxis(type, caption, yRange, labelTemplate, propertyChangedAction);
                    // Each extra axis copies the main axis's Scale and Value whenever they change.
                    // With three types, for example, two axes follow the main one.
                    chart.View.AxisY.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == "Scale")
                        {
                            newAxis.Scale = chart.View.AxisY.Scale;
                        }
                        else if (e.PropertyName == "Value")
                        {
                            newAxis.Value = chart.View.AxisY.Value;
                        }
                    };
                    chart.View.Axes.Add(newAxis);
                }

                // Two series are added per type, raw and smoothed, and both are tied by name to
                // the axis created for that type.
                chart.Data.Children.Add(CreateXYDataSeries(type, caption, displaySetting, plot));
                chart.Data.Children.Add(CreateXYDataSeries(type, caption, smoothedDisplaySetting, smoothedPlot));

                // If either series for any type reaches 2000 points, for example a raw plot of
                // 2500 points, bitmap rendering is enabled below.
                if (plot.Points.Count() >= 2000 || smoothedPlot.Points.Count() >= 2000)
                {
                    needToOptimize = true;
                }
            }

            if (needToOptimize)
            {
                // The switch applies to every series in the chart, not only to the large ones.
                chart.Data.Children.ForEach(ds => ds.RenderMode = RenderMode.Bitmap);
            }
        }

        private static ProperthChangeExtendedAxis CreateYAxis(string type, WaveCaption caption, ChartRange yRange, DataTemplate labelTemplate, Action<DependencyPropertyChangedEventArgs> propertyChangedAction)
        {
            // The axis Name is set to the type, the same name that CreateXYDataSeries assigns to
            // series.AxisY, which links each series to its axis.
            ProperthChangeExtendedAxis newAxis = new ProperthChangeExtendedAxis(propertyChangedAction) { Name = type };
            newAxis.BindingYAxisRange(yRange);
            newAxis.Title = new ContentPresenter
            {
                ContentTemplate = labelTemplate,
                Content = caption
            };

            return newAxis;
        }

        private static XYDataSeries CreateXYDataSeries(string type, WaveCaption caption, WaveDisplaySetting displaySetting, WavePlot plot)
        {
            XYDataSeries series = new XYDataSeries();
            series.AxisY = type;
            // The series binds to the plot's Points collection and reads X and Y from each point,
            // so changes to the collection are reflected in the chart.
            series.SetBinding(DataSeries.ItemsSourceProperty, new Binding("Points") { Source = plot });
            series.ValueBinding = new Binding("Y");
            series.XValueBinding = new Binding("X");
            // Visibility, chart type, label and colours are bound to the display setting, so
            // editing that setting restyles the series without rebuilding it.
            series.SetBinding(DataSeries.VisibilityProperty, new Binding("IsVisible") { Source = displaySetting, Converter = new System.Windows.Controls.BooleanToVisibilityConverter() });
            series.SetBinding(DataSeries.ChartTypeProperty, new Binding("LineType") { Source = displaySetting, Converter = new LineTypeToChartTypeConverter() });
            series.SetBinding(DataSeries.ConnectionFillProperty, new Binding("LineColor") { Source = displaySetting, Converter = new BrareTra.Data.CustomColorToBrushConverter() });
            var label = new Binding("Label") { Source = displaySetting };
            series.SetBinding(DataSeries.LabelProperty, label);
            // Symbols are 7 by 7 and share the line colour for both fill and stroke.
            series.SymbolSize = new Size(7, 7);
            series.SetBinding(DataSeries.SymbolFillProperty, new Binding("LineColor") { Source = displaySetting, Converter = new BrareTra.Data.CustomColorToBrushConverter() });
            series.SetBinding(DataSeries.SymbolStrokeProperty, new Binding("LineColor") { Source = displaySetting, Converter = new BrareTra.Data.CustomColorToBrushConverter() });

            return series;
        }
    }

    /// <summary>
    /// Used by CreateXYDataSeries to turn a display LineType into a C1Chart chart type, and works
    /// in one direction only.
    /// </summary>
    public class LineTypeToChartTypeConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// LineType을 ChartType으로 변환합니다.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            LineType lineType = (LineType)value;
            // Cross is drawn as Scatter, which shows symbols without connecting lines; every other
            // LineType is drawn as LineSymbols.
            return lineType == LineType.Cross ? ChartType.Scatter : ChartType.LineSymbols;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion back is never used because the binding only flows from the display
            // setting to the series.
            throw new NotSupportedException();
        }
    }
}
