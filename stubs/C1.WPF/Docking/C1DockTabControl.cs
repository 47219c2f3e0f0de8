// Stand-in for ComponentOne (C1.WPF.Docking): plain stand-ins deriving from TabControl and TabItem.
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.Docking
{
    /// <summary>
    /// How a tab control is placed.
    /// </summary>
    public enum DockMode
    {
        Docked,
        Floating,
        Sliding,
        Detached,
    }

    /// <summary>
    /// A dockable tab control; DockWidth and DockHeight are its size when not docked.
    /// </summary>
    public class C1DockTabControl : TabControl
    {
        public static readonly DependencyProperty DockModeProperty =
            DependencyProperty.Register("DockMode", typeof(DockMode), typeof(C1DockTabControl), new PropertyMetadata(DockMode.Docked));

        public static readonly DependencyProperty DockWidthProperty =
            DependencyProperty.Register("DockWidth", typeof(double), typeof(C1DockTabControl), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty DockHeightProperty =
            DependencyProperty.Register("DockHeight", typeof(double), typeof(C1DockTabControl), new PropertyMetadata(double.NaN));

        public DockMode DockMode
        {
            get { return (DockMode)GetValue(DockModeProperty); }
            set { SetValue(DockModeProperty, value); }
        }

        public double DockWidth
        {
            get { return (double)GetValue(DockWidthProperty); }
            set { SetValue(DockWidthProperty, value); }
        }

        public double DockHeight
        {
            get { return (double)GetValue(DockHeightProperty); }
            set { SetValue(DockHeightProperty, value); }
        }
    }

    /// <summary>
    /// A tab of a C1DockTabControl.
    /// </summary>
    public class C1DockTabItem : TabItem
    {
    }

    /// <summary>
    /// The window a floating tab control lives in.
    /// </summary>
    public class WPFWindow : Window
    {
    }
}
