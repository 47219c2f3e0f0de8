using System.Windows;
using BrareTra;
using Views.MainFrame.ViewModel;
using Views.Result.ViewModel;

namespace Views.Result.View
{
    /// <summary>
    /// GroupCalculationProcessView.xaml の相互作用ロジック
    /// </summary>
    public partial class GroupCalculationProcessView : Window, IModelessWindow
    {
        /// <summary>
        /// 現在のグループで選択された結果の計算過程を表示する画面を作成します。
        /// The project is taken from the main window's view model.
        /// </summary>
        public GroupCalculationProcessView()
        {
            InitializeComponent();

            var mainVm = (MainFrameViewModel)Application.Current.MainWindow.DataContext;
            DataContext = new GroupCalculationProcessViewModel(mainVm.Project);
        }

        /// <summary>
        /// 画面を表示します。既に開いている場合はその画面を前面に出します。
        /// The argument is the message's payload and is not used.
        /// </summary>
        public static void Show(bool isShow)
        {
            WindowManager.ShowOrActivate(() => new GroupCalculationProcessView());
        }
    }
}
