/*
 * Hosts a chart view driven by a ChartSetting, made of a zoom chart, a full chart with a slider,
 * an expander and an items control of clickable rectangles. Assigning ChartSetting releases the
 * old setting's wiring and then builds the new one through ChartHelper, which also returns the
 * RectangleSettingManager. That manager keeps one RectangleSetting per status rectangle of the
 * setting. It recomputes their thickness after each layout pass of its chart and rebuilds them
 * when the setting's StatusRectangles change. Each RectangleSetting re-raises state changes of its
 * status rectangle and reports clicks back to the setting.
 */
using C1.WPF;
using C1.WPF.C1Chart;
using SyneRia.Extensions;
using BrareTra.Extensions;
using BrareTraService.Chart;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace BrareTra.C1Controls
{
    /// <summary>
    /// ChartControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ChartControl : UserControl
    {
        public static readonly DependencyProperty ChartSettingProperty =
            DependencyProperty.Register(nameof(ChartSetting), typeof(ChartSetting), typeof(ChartControl), new PropertyMetadata(null, OnChartSettingChanged));

        public ChartSetting ChartSetting
        {
            get { return GetValue(ChartSettingProperty) as ChartSetting; }
            set { SetValue(ChartSettingProperty, value); }
        }

        static void OnChartSettingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var self = obj as ChartControl;
            var newSetting = args.NewValue as ChartSetting;
            var oldSetting = args.OldValue as ChartSetting;

            // Reassigning the same instance does nothing; otherwise the old setting is released
            // before the new one is wired, so only the current setting's handlers stay attached.
            if (newSetting != oldSetting)
            {
                if (oldSetting != null)
                {
                    // Terminate relies on the RectangleSettingManager that the previous Initialize
                    // created.
                    self.Terminate(oldSetting);
                }

                if (newSetting != null)
                {
                    self.Initialize(newSetting);
                }
            }
        }

        public static readonly DependencyProperty ExpanderStyleProperty =
            DependencyProperty.Register(nameof(ExpanderStyle), typeof(Style), typeof(ChartControl), new PropertyMetadata(null, OnExpanderStyleChanged));

        public Style ExpanderStyle
        {
            get { return GetValue(ExpanderStyleProperty) as Style; }
            set { SetValue(ExpanderStyleProperty, value); }
        }

        static void OnExpanderStyleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Only a non-null Style is applied; clearing the property leaves the expander's last
            // style in place.
            if (args.NewValue is Style style)
            {
                var self = obj as ChartControl;
                self.fullExpander.Style = style;
            }
        }

        public static readonly DependencyProperty ZoomChartContextMenuProperty =
            DependencyProperty.Register(nameof(ZoomChartContextMenu), typeof(ContextMenu), typeof(ChartControl), new PropertyMetadata(null, OnZoomChartContextMenuChanged));

        public ContextMenu ZoomChartContextMenu
        {
            get { return GetValue(ZoomChartContextMenuProperty) as ContextMenu; }
            set { SetValue(ZoomChartContextMenuProperty, value); }
        }

        static void OnZoomChartContextMenuChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Only a non-null menu is applied; clearing the property leaves the zoom grid's last
            // menu attached.
            if (args.NewValue is ContextMenu menu)
            {
                var self = obj as ChartControl;
                self.zoomChartGrid.ContextMenu = menu;
            }
        }

        /// <summary>
        /// Assigned by Initialize and set to null by Terminate, so it is null while no ChartSetting
        /// is assigned.
        /// </summary>
        public RectangleSettingManager RectangleSettingManager { get; set; }

        public ChartControl()
        {
            InitializeComponent();
        }

        void Initialize(ChartSetting setting)
        {
            ChartHelper.InitializeSlider(slider, setting.SliderSetting, Foreground);
            ChartHelper.InitializeZoomChart(zoomChart, setting, OnZoomChartYAxisPropertyChanged);
            ChartHelper.InitializeFullChart(fullChart, setting);
            RectangleSettingManager = ChartHelper.InitializeRectsControl(rectsControl, zoomChart, setting);
            ChartHelper.InitializeExpander(fullExpander, setting.WaveExpanderSetting);

            // Removing before adding keeps a single subscription when Initialize runs again for a
            // later setting.
            fullChart.LayoutUpdated -= OnFullChartLayoutUpdated;
            fullChart.LayoutUpdated += OnFullChartLayoutUpdated;

            // Gives the setting a way to ask this control to focus its selected rectangle.
            setting.SetFocusOnRectangle = RectangleSettingManager.SetFocus;
        }

        void Terminate(ChartSetting setting)
        {
            RectangleSettingManager.Terminate();
            RectangleSettingManager = null;
            fullChart.LayoutUpdated -= OnFullChartLayoutUpdated;
        }

        void OnFullChartLayoutUpdated(object sender, EventArgs e)
        {
            // Re-fits the slider to the full chart after every layout pass of that chart.
            ChartHelper.AdjustSliderLayout(slider, fullChart);
        }

        private void OnZoomChartYAxisPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only a change of an axis's Visible property redoes the zoom chart's grid; other
            // Y-axis property changes are ignored.
            if (e.Property.Name == nameof(Axis.Visible))
            {
                ChartHelper.DisplayOnlyMajorGridOfFirstYAxis(zoomChart);
            }
        }
    }

    /// <summary>
    /// Owns the RectangleSetting list built from a ChartSetting's status rectangles. The
    /// constructor fills the list and subscribes to the chart and the setting. Terminate must be
    /// called to detach those handlers, together with the ones each RectangleSetting placed on its
    /// status rectangle.
    /// </summary>
    public class RectangleSettingManager
    {
        private ObservableCollection<RectangleSetting> _rectangleSettings = new ObservableCollection<RectangleSetting>();

        private C1Chart BackgroundChart { get; }
        private ChartSetting Setting { get; }
        private ItemsControl RectsControl { get; }

        public IEnumerable<RectangleSetting> RectangleSettings => _rectangleSettings;

        public RectangleSettingManager(C1Chart chart, ChartSetting setting, ItemsControl rectsControl)
        {
            BackgroundChart = chart;
            Setting = setting;
            RectsControl = rectsControl;

            UpdateRectangleSettings();

            // Removing before adding keeps one layout subscription per manager instance.
            chart.LayoutUpdated -= OnBackgroundChartLayoutUpdated;
            chart.LayoutUpdated += OnBackgroundChartLayoutUpdated;

            setting.PropertyChanged -= OnSettingPropertyChanged;
            setting.PropertyChanged += OnSettingPropertyChanged;
        }

        public void Terminate()
        {
            ClearRectangleSettings();
            BackgroundChart.LayoutUpdated -= OnBackgroundChartLayoutUpdated;
            Setting.PropertyChanged -= OnSettingPropertyChanged;
        }

        public void SetFocus()
        {
            FocusOnSelectedItem(RectsControl);
        }

        void FocusOnSelectedItem(ItemsControl rectsControl)
        {
            // Every item is cast to RectangleSetting, so the items control must hold only those.
            foreach (RectangleSetting item in rectsControl.Items)
            {
                // Focus is moved only while the chart is visible.
                if (item.IsSelected && BackgroundChart.IsVisible)
                {
                    // Queued at ContextIdle so the focus call runs after pending work of higher
                    // priority, such as layout and rendering. If the container is not a
                    // ContentPresenter, or no element named rectangle is found, nothing is
                    // focused.
                    rectsControl.Dispatcher.InvokeAsync(() =>
                        (rectsControl.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter)
                            ?.FindNameInDataTempate("rectangle")?.Focus(),
                        System.Windows.Threading.DispatcherPriority.ContextIdle
                    );
                }
            }
        }

        RectangleSetting CreateRectangleSetting(IStatusRectangle status)
        {
            // Clicks on the rectangle are reported back through the setting's OnRectangleSelected.
            var callback = new Action<IStatusRectangle>(Setting.OnRectangleSelected);
            // The starting thickness is computed from the chart's current layout and is recomputed
            // after each later layout pass.
            var thickness = ChartHelper.GetRectangleScreenThickness(BackgroundChart, status);
            return new RectangleSetting(status, thickness, callback);
        }

        void UpdateRectangleSettings()
        {
            // When StatusRectangles is null, the existing entries are kept rather than cleared.
            if (Setting.StatusRectangles == null)
            {
                return;
            }

            // Old entries are terminated first so that their handlers on the previous status
            // rectangles are removed.
            ClearRectangleSettings();

            foreach (var rect in Setting.StatusRectangles)
            {
                _rectangleSettings.Add(CreateRectangleSetting(rect));
            }
        }

        void ClearRectangleSettings()
        {
            foreach (var setting in _rectangleSettings)
            {
                setting.Terminate();
            }

            _rectangleSettings.Clear();
        }

        void UpdateRectangleThickness()
        {
            foreach (var setting in _rectangleSettings)
            {
                // Runs on every layout pass of the chart, so each rectangle's thickness follows
                // the chart's current size.
                setting.Thickness = ChartHelper.GetRectangleScreenThickness(BackgroundChart, setting.Status);
            }
        }

        void OnBackgroundChartLayoutUpdated(object sender, EventArgs e)
        {
            UpdateRectangleThickness();
        }

        void OnSettingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only replacing StatusRectangles rebuilds the list; this handler does not see changes
            // made inside the collection.
            if (e.PropertyName == nameof(Setting.StatusRectangles))
            {
                UpdateRectangleSettings();
            }
        }
    }

    /// <summary>
    /// Wraps one status rectangle for display. It exposes the rectangle's IsError, IsSelected and
    /// IsCutted flags and a Thickness, and it offers a command that focuses the clicked rectangle
    /// and passes the status to the click action.
    /// </summary>
    public class RectangleSetting : BrareTraService.MMvvmLight.SerializableObservableObject
    {
        IStatusRectangle _statusRectangle;
        Thickness _thickness;
        GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Shapes.Rectangle> _leftButtonDownCommand;
        Action<IStatusRectangle> _clickAction;

        public IStatusRectangle Status
        {
            get { return _statusRectangle; }
        }

        public Thickness Thickness
        {
            get { return _thickness; }
            set { Set(ref _thickness, value); }
        }

        public RectangleSetting(IStatusRectangle statusRectangle, Thickness thickness, Action<IStatusRectangle> clickAction)
        {
            _statusRectangle = statusRectangle;
            _clickAction = clickAction;
            // Assigned through the property so the initial value goes through Set like later
            // updates.
            Thickness = thickness;

            // This subscription keeps the wrapper reachable from the status object until Terminate
            // removes it.
            _statusRectangle.PropertyChanged += OnStatusPropertyChanged;
        }

        public void Terminate()
        {
            _statusRectangle.PropertyChanged -= OnStatusPropertyChanged;
        }

        public bool IsError => _statusRectangle.IsError;

        public bool IsSelected => _statusRectangle.IsSelected;

        public bool IsCutted => _statusRectangle.IsCutted;

        /// <summary>
        /// Created on first access and reused afterward.
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Shapes.Rectangle> LeftButtonDownCommand =>
            _leftButtonDownCommand ?? (_leftButtonDownCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Shapes.Rectangle>(OnButtonDownCommand));


        /// <summary>
        /// The command parameter is the clicked Rectangle; it takes focus before the status is
        /// handed to the click action.
        /// </summary>
        void OnButtonDownCommand(System.Windows.Shapes.Rectangle rectangle)
        {
            rectangle.Focus();
            _clickAction(_statusRectangle);
        }

        void OnStatusPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The three names equal the status rectangle's own property names, so each notice is
            // re-raised under the same name for bindings on this wrapper.
            if (e.PropertyName == nameof(IsError))
            {
                RaisePropertyChanged(nameof(IsError));
            }
            else if (e.PropertyName == nameof(IsSelected))
            {
                RaisePropertyChanged(nameof(IsSelected));
            }
            else if (e.PropertyName == nameof(IsCutted))
            {
                RaisePropertyChanged(nameof(IsCutted));
            }
        }
    }
}
