using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Views.Common;
using Views.MainFrame.ViewModel;
using Views.Project;

namespace Views.MainFrame.View
{
    /// <summary>
    /// サイジング画面（ステップのタブと軸の一覧）の選択とフォーカスを管理します。
    /// A selection made by the user is handed to the project (current axis, current step), and the
    /// keyboard focus then moves to the first input of the page that is shown.
    /// </summary>
    public class SizingViewFocusManager
    {
        /// <summary>
        /// メイン画面
        /// </summary>
        private readonly MainFrameView _view;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="view">メイン画面</param>
        public SizingViewFocusManager(MainFrameView view)
        {
            _view = view;
        }

        private MainFrameViewModel ViewModel => _view.DataContext as MainFrameViewModel;

        /// <summary>
        /// サイジングのステップ（タブ）が選択された時の処理です。
        /// </summary>
        public void SizingModelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from the lists and combo boxes inside the pages; only the
            // step list's own change is handled.
            if (e.OriginalSource != sender || e.AddedItems.Count == 0)
            {
                return;
            }

            // A selection with nothing removed is the tab control picking a first tab for a new
            // list of steps; only a change from one tab to another is the user's and is handed on.
            var step = e.AddedItems[0] as SubViewModelBase;
            var axis = ViewModel?.Project?.CurrentAxis;
            if (e.RemovedItems.Count > 0 && step != null && axis != null && axis.CurrentSetting != step)
            {
                axis.CurrentSetting = step;
            }

            MoveFocusToContent((Selector)sender);
        }

        /// <summary>
        /// 軸が選択された時の処理です。
        /// </summary>
        public void AxisList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != sender || e.AddedItems.Count == 0)
            {
                return;
            }

            // The list also follows the project's current axis; only picking another axis changes
            // the project's current item.
            var axis = e.AddedItems[0] as MAxis;
            var project = ViewModel?.Project;
            if (axis != null && project != null && project.CurrentAxis != axis)
            {
                project.CurrentItem = axis;
            }

            MoveFocusToContent(_view.SizingModelList);
        }

        /// <summary>
        /// 選択されたページの最初の入力項目にフォーカスを移します。
        /// The move waits until the page has been built, like FocusOnFirstAction.
        /// </summary>
        private static void MoveFocusToContent(Selector selector)
        {
            selector.Dispatcher.InvokeAsync(() =>
            {
                var host = selector.Template?.FindName("PART_SelectedContentHost", selector) as UIElement;
                (host ?? selector).MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }, DispatcherPriority.ApplicationIdle);
        }
    }
}
