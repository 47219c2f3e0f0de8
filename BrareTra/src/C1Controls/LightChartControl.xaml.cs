/*
 * Shows only the zoom chart of a ChartSetting. Each new setting rebuilds the chart through
 * ChartHelper.InitializeZoomChart, and when a Y axis changes its visibility the major grid lines
 * move to the first visible Y axis.
 */
using BrareTraService.Chart;
using C1.WPF.C1Chart;
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.C1Controls
{
    /// <summary>
    /// The zoom chart of a <see cref="ChartSetting"/> alone, without slider, full chart or status
    /// rectangles, as printed pages show it. Setting ChartSetting to null empties the chart.
    /// </summary>
    public partial class LightChartControl : UserControl
    {
        public static readonly DependencyProperty ChartSettingProperty =
            DependencyProperty.Register(nameof(ChartSetting), typeof(ChartSetting), typeof(LightChartControl), new PropertyMetadata(null, OnChartSettingChanged));

        public LightChartControl()
        {
            InitializeComponent();
        }

        public ChartSetting ChartSetting
        {
            get { return GetValue(ChartSettingProperty) as ChartSetting; }
            set { SetValue(ChartSettingProperty, value); }
        }

        static void OnChartSettingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = (LightChartControl)obj;
            if (args.NewValue is ChartSetting setting)
            {
                // OnYAxisPropertyChanged is handed to every Y axis, so hiding a wave's axis later
                // moves the grid to the next visible axis.
                ChartHelper.InitializeZoomChart(self.zoomChart, setting, self.OnYAxisPropertyChanged);
            }
            else
            {
                // A null or non-ChartSetting value removes the added Y axes and series; the X axis
                // keeps its title and range bindings.
                self.zoomChart.View.Axes.Clear();
                self.zoomChart.Data.Children.Clear();
            }
        }

        private void OnYAxisPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only visibility decides which axis draws the grid, so other changes, such as Min and
            // Max coming from the range bindings, are ignored.
            if (e.Property.Name == nameof(Axis.Visible))
            {
                ChartHelper.DisplayOnlyMajorGridOfFirstYAxis(zoomChart);
            }
        }
    }
}
