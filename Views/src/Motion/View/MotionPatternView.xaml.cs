/*
 * Hosts the motion pattern docking panels and ties them to the main window's
 * MotionPatternViewModel. The constructor takes the main view model from the main window's
 * DataContext and hooks load, unload, dock-mode and clear-points messages. On load it restores the
 * saved dock layout and subscribes to project and step changes, and on unload it removes those
 * subscriptions. The focus handlers record which panel is active in the view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using C1.WPF.Docking;

using GalaSoft.MvvmLight.Messaging;

using BrareTra;
using BrareTra.Controls;
using BrareTra.Extensions;
using BrareTra.UIKit;
using BrareTra.C1Controls;

using ModelService;
using ModelService.Component.Motion;

using Views.MainFrame.ViewModel;
using Views.Motion.ViewModel;

namespace Views.Motion.View
{
    /// <summary>
    /// MotionPatternView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MotionPatternView : UserControl
    {
        private MainFrameViewModel MainViewModel { get; set; }

        public MotionPatternView()
        {
            InitializeComponent();

            // Read once at construction; every later handler reaches the motion view model through
            // this reference.
            MainViewModel = Application.Current.MainWindow.DataContext as MainFrameViewModel;

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            dockControlMotionPattern.ItemDockModeChanged += OnItemDockModeChanged;

            // The handler is static, so it works only from the request object and not from this
            // view's state.
            Messenger.Default.Register<ClearMotionPointsRequest>(this, OnClearMotionPointsRequest);
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Applies the saved user layout to each C1DockControl found among this view's
            // children.
            this.GetChildren().OfType<C1DockControl>().LoadLayoutSetting(UserSettingInfo.LayoutSetting);
            MainViewModel.PropertyChanged += OnProjectPropertyChanged;
            MotionPatternViewModel vm = MainViewModel.MotionPatternViewModel;
            // Subscribes on the view model current at load time; OnUnloaded detaches from the one
            // current at unload.
            vm.CurrentStepChanged += OnCurrentStepChanged;
        }

        public void OnUnloaded(object sender, RoutedEventArgs e)
        {
            MotionPatternViewModel vm = MainViewModel.MotionPatternViewModel;
            vm.CurrentStepChanged -= OnCurrentStepChanged;
            MainViewModel.PropertyChanged -= OnProjectPropertyChanged;
        }

        private void OnProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MotionPatternViewModel")
            {
                // When the main view model swaps in a new MotionPatternViewModel, all three tab
                // items are pointed at it.
                dockTabItemMotionPattern1.DataContext = MainViewModel.MotionPatternViewModel;
                dockTabItemMotionPattern2.DataContext = MainViewModel.MotionPatternViewModel;
                dockTabItemMotionPattern3.DataContext = MainViewModel.MotionPatternViewModel;
            }
        }

        /// <summary>
        /// The panel that has the focus is the one copy and paste act on.
        /// </summary>
        private void OnSettingPanelFocused(object sender, RoutedEventArgs e)
        {
            MainViewModel.MotionPatternViewModel.SelectedPanel = MotionPanel.Setting;
        }

        private void OnListPanelFocused(object sender, RoutedEventArgs e)
        {
            MainViewModel.MotionPatternViewModel.SelectedPanel = MotionPanel.List;
        }

        private void OnGraphPanelFocused(object sender, RoutedEventArgs e)
        {
            MainViewModel.MotionPatternViewModel.SelectedPanel = MotionPanel.Graph;
        }

        private void OnCurrentStepChanged(object sender, EventArgs e)
        {
            // Setting Collapsed and then Visible puts the first tab item through a visibility
            // change each time the current step changes.
            dockTabItemMotionPattern1.Visibility = Visibility.Collapsed;
            dockTabItemMotionPattern1.Visibility = Visibility.Visible;
        }

        private static void OnClearMotionPointsRequest(ClearMotionPointsRequest request)
        {
            // Points are cleared only through the first callback given to alert 8710; the second
            // callback does nothing.
            AlertMessenger.Show(8710, _ =>
            {
                request.ClearPoints();
            },
            _ => { });
        }

        /// <summary>
        /// 드래그 & Drop으로 영역밖으로 DockTabContrl이 추출되는 욕을 처리하기 위해 타이틀 바의 Drag 기능을 부여합니다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemDockModeChanged(object sender, ItemDockModeChangedEventArgs e)
        {
            C1DockTabControl detachedDockTabControl = e.TabControl;
            if (e.NewValue == DockMode.Detached)
            {
                // A detached tab control gets this view's input bindings, so the same key bindings
                // apply while it floats; they are cleared once it is docked again.
                detachedDockTabControl.InputBindings.AddRange(InputBindings);
            }
            else
            {
                detachedDockTabControl.InputBindings.Clear();
            }
        }
    }
}
