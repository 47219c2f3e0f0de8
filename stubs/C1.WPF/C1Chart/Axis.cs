// Stand-in for ComponentOne (C1.WPF.C1Chart): a plain stand-in.
using System.ComponentModel;
using System.Windows;

namespace C1.WPF.C1Chart
{
    /// <summary>
    /// Which direction an axis runs.
    /// </summary>
    public enum AxisType
    {
        X,
        Y,
    }

    /// <summary>
    /// A chart axis. Every property change is also reported through PropertyChanged with the
    /// property's name.
    /// </summary>
    public class Axis : FrameworkElement, INotifyPropertyChanged
    {
        public static readonly DependencyProperty AxisTypeProperty =
            DependencyProperty.Register("AxisType", typeof(AxisType), typeof(Axis), new PropertyMetadata(AxisType.X));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(Axis), new PropertyMetadata(null));

        public static readonly DependencyProperty MinProperty =
            DependencyProperty.Register("Min", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty MaxProperty =
            DependencyProperty.Register("Max", typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

        /// <summary>
        /// The visible share of the axis range: 1 shows all of it.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty =
            DependencyProperty.Register("Scale", typeof(double), typeof(Axis), new PropertyMetadata(1.0));

        /// <summary>
        /// Where the visible part lies within the axis range.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(Axis), new PropertyMetadata(0.0));

        public static readonly DependencyProperty VisibleProperty =
            DependencyProperty.Register("Visible", typeof(bool), typeof(Axis), new PropertyMetadata(true));

        public static readonly DependencyProperty MajorGridStrokeThicknessProperty =
            DependencyProperty.Register("MajorGridStrokeThickness", typeof(double), typeof(Axis), new PropertyMetadata(1.0));

        public static readonly DependencyProperty MinorGridStrokeThicknessProperty =
            DependencyProperty.Register("MinorGridStrokeThickness", typeof(double), typeof(Axis), new PropertyMetadata(0.0));

        public event PropertyChangedEventHandler PropertyChanged;

        public AxisType AxisType
        {
            get { return (AxisType)GetValue(AxisTypeProperty); }
            set { SetValue(AxisTypeProperty, value); }
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }

        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public bool Visible
        {
            get { return (bool)GetValue(VisibleProperty); }
            set { SetValue(VisibleProperty, value); }
        }

        /// <summary>
        /// Line thickness of the grid lines at the major ticks; 0 hides them.
        /// </summary>
        public double MajorGridStrokeThickness
        {
            get { return (double)GetValue(MajorGridStrokeThicknessProperty); }
            set { SetValue(MajorGridStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// Line thickness of the grid lines at the minor ticks; 0 hides them.
        /// </summary>
        public double MinorGridStrokeThickness
        {
            get { return (double)GetValue(MinorGridStrokeThicknessProperty); }
            set { SetValue(MinorGridStrokeThicknessProperty, value); }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(e.Property.Name));
        }
    }
}
