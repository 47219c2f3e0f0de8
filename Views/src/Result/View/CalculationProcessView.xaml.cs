using System.Windows;
using BrareTra;
using Views.MainFrame.ViewModel;
using Views.Result.ViewModel;

namespace Views.Result.View
{
    /// <summary>
    /// CalculationProcessView.xaml の相互作用ロジック
    /// </summary>
    public partial class CalculationProcessView : Window, IModelessWindow
    {
        /// <summary>
        /// 現在の軸で選択された候補の計算過程を表示する画面を作成します。
        /// The project is taken from the main window's view model.
        /// </summary>
        public CalculationProcessView()
        {
            InitializeComponent();

            var mainVm = (MainFrameViewModel)Application.Current.MainWindow.DataContext;
            DataContext = new CalculationProcessViewModel(mainVm.Project);
        }
    }
}
