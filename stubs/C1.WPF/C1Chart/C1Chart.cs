// Stand-in for ComponentOne (C1.WPF.C1Chart): a plain stand-in deriving from ContentControl.
// It holds the chart's axes and series but draws none of them.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.C1Chart
{
    /// <summary>
    /// A chart: View holds the axes, Data the series. The content (a legend, for example) is shown
    /// as is.
    /// </summary>
    public class C1Chart : ContentControl
    {
        public C1Chart()
        {
            View = new ChartView();
            Data = new ChartData();
        }

        public ChartView View { get; }

        public ChartData Data { get; }

        /// <summary>
        /// Runs the action on this chart; the stand-in does not draw, so there is no drawing to
        /// hold back meanwhile.
        /// </summary>
        public void InvokeWhileStoppingDrawing(Action<C1Chart> action)
        {
            action(this);
        }
    }

    /// <summary>
    /// The axes of a chart: the main X and Y axes and further axes.
    /// </summary>
    public class ChartView
    {
        public ChartView()
        {
            AxisX = new Axis { AxisType = AxisType.X };
            AxisY = new Axis { AxisType = AxisType.Y };
            Axes = new ObservableCollection<Axis>();
        }

        public Axis AxisX { get; set; }

        public Axis AxisY { get; set; }

        public ObservableCollection<Axis> Axes { get; }

        /// <summary>
        /// Where the plot is drawn within the chart; the stand-in draws no plot, so it is empty.
        /// </summary>
        public Rect PlotRect => Rect.Empty;
    }

    /// <summary>
    /// The series of a chart; DataChanged is raised when series are added or removed.
    /// </summary>
    public class ChartData
    {
        public ChartData()
        {
            Children = new ObservableCollection<DataSeries>();
            Children.CollectionChanged += (s, e) => DataChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DataChanged;

        public ObservableCollection<DataSeries> Children { get; }
    }

    /// <summary>
    /// A chart legend.
    /// </summary>
    public class C1ChartLegend : Control
    {
    }
}
