using System.Runtime.Serialization;
using Views.Common;

namespace Views.MainFrame.View
{
    /// <summary>
    /// メイン画面の状態を保持します。
    /// </summary>
    [DataContract(Namespace = "")]
    public sealed class MainFrameViewState : ViewStateAbs
    {
        private bool _isVisibleTree;

        public MainFrameViewState()
        {
            Reset();
        }

        /// <summary>
        /// プロジェクトツリーを表示するかを取得または設定します。
        /// The main view model sets it on every project change: shown for multi-axis projects only.
        /// </summary>
        [DataMember(Order = 1)]
        public bool IsVisibleTree
        {
            get { return _isVisibleTree; }
            set { Set(ref _isVisibleTree, value); }
        }

        public override void Reset()
        {
            IsVisibleTree = false;
        }
    }
}
