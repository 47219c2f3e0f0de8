/*
 * Modeless catalogue window that rebuilds its view model whenever the main window's project, that
 * project's current axis, or the axis's motor selector changes. It subscribes along a chain of
 * three notifiers (main view model, project, motor selection view model) and keeps the last
 * project and selector in fields, so the same instances are unsubscribed when the chain is rewired
 * or the window closes. On load it restores the previously selected node from the view-state
 * manager; on closing it writes the selection and tree state back there.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using BrareTra;
using ModelService.Component.Catalog;
using Views.Catalog.ViewModel;
using Views.MainFrame.ViewModel;
using Views.Project;
using System.Windows.Threading;
using Views.MotorSelection.ViewModel;
using GalaSoft.MvvmLight;

namespace Views.Catalog.View
{
    /// <summary>
    /// CatalogView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CatalogView : WindowEx, IModelessWindow
    {
        private MainFrameViewModel _mainViewModel = null;

        private INotifyPropertyChanged _subscribedProject = null;

        private INotifyPropertyChanged _subscribedSelector = null;

        public CatalogView(CatalogViewModel vm)
        {
            InitializeComponent();

            this.DataContext = vm;

            RegisterEvent();
        }

        public static void Show(ProjectManager project)
        {
            // The view model starts from the tree state saved when the catalogue was last closed.
            var vm = new CatalogViewModel(project, App.ViewStateManager.CatalogView.PreviousTree);

            WindowManager.ShowOrActivate(() => new CatalogView(vm), null);
        }

        private CatalogViewModel ViewModel
        {
            get { return (CatalogViewModel)this.DataContext; }
        }

        /// <summary>
        /// Read from the main window's DataContext on first use and cached, so a later replacement
        /// of that DataContext is not seen through this property.
        /// </summary>
        private MainFrameViewModel MainViewModel
        {
            get 
            {
                if (_mainViewModel == null)
                {
                    _mainViewModel = (MainFrameViewModel)Application.Current.MainWindow.DataContext;
                }
                
                return _mainViewModel; 
            }
        }

        /// <summary>
        /// A rebuilt view model gets no saved tree, and its node is initialised from an empty
        /// NodeState at Input priority, after the new DataContext is set, rather than from the node
        /// saved at close.
        /// </summary>
        private void UpdateCatalogView(MainFrameViewModel mainVm)
        {
            var vm = new CatalogViewModel(mainVm.Project, null);

            this.DataContext = vm;

            Application.Current.Dispatcher.InvokeAsync(() => vm.InitializeSelectedMotorCatalogNode(new NodeState()), DispatcherPriority.Input);
        }

        private void RegisterEvent()
        {
            this.Loaded += OnLoaded;

            // RegisterEvent needs the main window's project and current axis to exist when the
            // window is constructed.
            MainViewModel.PropertyChanged += OnProjectChanged;

            _subscribedProject = MainViewModel.Project;
            _subscribedProject.PropertyChanged += OnCurrentAxisChanged;

            _subscribedSelector = MainViewModel.Project.CurrentAxis.SizingModel.MotorSelectionViewModel;
            _subscribedSelector.PropertyChanged += OnMotorSelectionManagerChanged;
        }

        private void UnregisterEvent()
        {
            // Handlers are removed in the reverse order of RegisterEvent. Only the objects that
            // were last subscribed get unsubscribed.
            _subscribedSelector.PropertyChanged -= OnMotorSelectionManagerChanged;

            _subscribedProject.PropertyChanged -= OnCurrentAxisChanged;

            MainViewModel.PropertyChanged -= OnProjectChanged;

            this.Loaded -= OnLoaded;
        }

        /// <summary>
        /// On a new project the old selector and project subscriptions are removed through the
        /// stored fields first, then both are moved to the new project and its current axis before
        /// rebuilding; the main view model subscription stays as it is.
        /// </summary>
        private void OnProjectChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Project")
            {
                var mainVm = sender as MainFrameViewModel;
                _subscribedSelector.PropertyChanged -= OnMotorSelectionManagerChanged;
                _subscribedProject.PropertyChanged -= OnCurrentAxisChanged;
                _subscribedProject = mainVm.Project;
                _subscribedProject.PropertyChanged += OnCurrentAxisChanged;
                _subscribedSelector = mainVm.Project.CurrentAxis.SizingModel.MotorSelectionViewModel;
                _subscribedSelector.PropertyChanged += OnMotorSelectionManagerChanged;
                this.UpdateCatalogView(mainVm);
            }
        }

        /// <summary>
        /// Only the selector subscription moves here; the project itself is unchanged. The main
        /// view model is read from the main window, not from sender.
        /// </summary>
        private void OnCurrentAxisChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentAxis")
            {
                var mainVm = Application.Current.MainWindow.DataContext as MainFrameViewModel;
                _subscribedSelector.PropertyChanged -= OnMotorSelectionManagerChanged;
                _subscribedSelector = mainVm.Project.CurrentAxis.SizingModel.MotorSelectionViewModel;
                _subscribedSelector.PropertyChanged += OnMotorSelectionManagerChanged;
                this.UpdateCatalogView(mainVm);
            }
        }

        private void OnMotorSelectionManagerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MotorSelectionViewModel.MotorSelectorChanged)
            {
                var mainVm = Application.Current.MainWindow.DataContext as MainFrameViewModel;
                this.UpdateCatalogView(mainVm);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.InitializeSelectedMotorCatalogNode(App.ViewStateManager.CatalogView.PreviousSelectedNode);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // Without a selection, a NodeState made from an empty string and false is stored.
            if (this.ViewModel.SelectedMotorCatalogNode != null)
            {
                App.ViewStateManager.CatalogView.PreviousSelectedNode = this.ViewModel.SelectedMotorCatalogNode.ToNodeState();
            }
            else
            {
                App.ViewStateManager.CatalogView.PreviousSelectedNode = new NodeState(System.String.Empty, false);
            }
            App.ViewStateManager.CatalogView.PreviousTree = this.ViewModel.MotorCatalogTree.ToNodeStateList();

            // Unsubscribing comes last, after the state is saved.
            UnregisterEvent();
        }
    }
}
