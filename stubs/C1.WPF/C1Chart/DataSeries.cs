// Stand-in for ComponentOne (C1.WPF.C1Chart): a plain stand-in.
using System.Collections;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace C1.WPF.C1Chart
{
    /// <summary>
    /// How a series is drawn.
    /// </summary>
    public enum ChartType
    {
        LineSymbols,
        Scatter,
    }

    /// <summary>
    /// How a series is rendered; Bitmap is meant for large series.
    /// </summary>
    public enum RenderMode
    {
        Default,
        Bitmap,
    }

    /// <summary>
    /// A series of values taken from ItemsSource through ValueBinding, drawn against the Y axis
    /// named by AxisY.
    /// </summary>
    public class DataSeries : FrameworkElement
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(DataSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(DataSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty ChartTypeProperty =
            DependencyProperty.Register("ChartType", typeof(ChartType), typeof(DataSeries), new PropertyMetadata(ChartType.LineSymbols));

        public static readonly DependencyProperty ConnectionFillProperty =
            DependencyProperty.Register("ConnectionFill", typeof(Brush), typeof(DataSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty SymbolFillProperty =
            DependencyProperty.Register("SymbolFill", typeof(Brush), typeof(DataSeries), new PropertyMetadata(null));

        public static readonly DependencyProperty SymbolStrokeProperty =
            DependencyProperty.Register("SymbolStroke", typeof(Brush), typeof(DataSeries), new PropertyMetadata(null));

        public BindingBase ValueBinding { get; set; }

        public string AxisY { get; set; }

        public Size SymbolSize { get; set; }

        public RenderMode RenderMode { get; set; }
    }

    /// <summary>
    /// A series of points whose X values come through XValueBinding.
    /// </summary>
    public class XYDataSeries : DataSeries
    {
        public BindingBase XValueBinding { get; set; }
    }
}
