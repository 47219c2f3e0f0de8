using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using Views.Common;

namespace Views.MainFrame.ViewModel
{
    /// <summary>
    /// 設定メニューからメイン画面とその子画面の表示状態を操作するクラスです。
    /// </summary>
    public class MainFrameController
    {
        /// <summary>
        /// アプリケーション
        /// </summary>
        private readonly Application _application;

        /// <summary>
        /// 画面の状態
        /// </summary>
        private readonly ViewStateManager _viewStateManager;

        private RelayCommand _resetLayoutCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="application">アプリケーション</param>
        /// <param name="viewStateManager">画面の状態</param>
        public MainFrameController(Application application, ViewStateManager viewStateManager)
        {
            _application = application;
            _viewStateManager = viewStateManager;
        }

        /// <summary>
        /// 画面の配置を初期状態に戻すコマンド
        /// Every saved view state (column widths, window placements) goes back to its initial value
        /// and the main window is restored from minimized or maximized.
        /// </summary>
        public RelayCommand ResetLayoutCommand
        {
            get
            {
                return _resetLayoutCommand ?? (_resetLayoutCommand = new RelayCommand(() =>
                {
                    _viewStateManager.Reset();
                    _application.MainWindow.WindowState = WindowState.Normal;
                }));
            }
        }
    }
}
