/*
 * Shows a window bound to the main frame's current project. It closes itself whenever the main
 * view model reports a new Project. Hovering an axis label fades every other axis of the current
 * group, and leaving the label restores them. The constructor subscribes to the main view model,
 * and OnClosed undoes that subscription.
 */
using BrareTra;
using BrareTraService.Component;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Views.MainFrame.View;
using Views.MainFrame.ViewModel;
using Views.Project;
using Views.Result.ViewModel;

namespace Views.Result.View
{
    /// <summary>
    /// MultiAxisChartView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MultiAxisChartView : Window, IModelessWindow
    {
        #region members
        /// <summary>
        /// Taken from the main window's DataContext; it is the source of the project and of the
        /// PropertyChanged events this window listens to.
        /// </summary>
        private MainFrameViewModel mainVm;
        #endregion
        #region Constructors
        public MultiAxisChartView()
        {
            InitializeComponent();

            mainVm = Application.Current.MainWindow.DataContext as MainFrameViewModel;
            this.DataContext = new MultiAxisChartViewModel(mainVm.Project);

            // The window stays tied to the project it was built from, so a Project change closes
            // it instead of rebinding it.
            mainVm.PropertyChanged += OnProjectChanged;
        }

        private void OnProjectChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(mainVm.Project))
            {
                this.Close();
            }
        }
        #endregion

        #region Override Methods

        private void OnMouseEnter(object sender, System.EventArgs e)
        {
            // The hovered axis is the item that the label's ContentPresenter displays, so it is
            // compared by reference against each MAxis below.
            var currentAxis = ((sender as TextBlock).TemplatedParent as ContentPresenter).Content;

            foreach (MAxis ax in this.mainVm.Project.CurrentGroup.AxisList.Where(ax => ax != currentAxis))
            {
                CustomColor color = ax.AxisSetting.MultiAxisChartCondition.Color;
                // The original color is saved into TempColor before alpha is lowered; OnMouseLeave
                // reads it back and relies on this having run first.
                ax.AxisSetting.MultiAxisChartCondition.TempColor = color;
                color.A = 12;
                ax.AxisSetting.MultiAxisChartCondition.Color = color;
            }
        }


        private void OnMouseLeave(object sender, System.EventArgs e)
        {
            var currentAxis = ((sender as TextBlock).TemplatedParent as ContentPresenter).Content;

            foreach (MAxis ax in this.mainVm.Project.CurrentGroup.AxisList.Where(ax => ax != currentAxis))
            {
                ax.AxisSetting.MultiAxisChartCondition.Color = ax.AxisSetting.MultiAxisChartCondition.TempColor;
            }
        }

        /// <summary>
        /// Clearing DataContext and removing the handler stops the main view model from keeping
        /// this closed window reachable through its event.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            this.DataContext = null;
            mainVm.PropertyChanged -= OnProjectChanged;
            mainVm = null;
        }

        #endregion
    }
}
