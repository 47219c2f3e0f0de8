namespace Views.Motion.ViewModel
{
    /// <summary>
    /// ツールバー項目
    /// </summary>
    public enum ToolBarItem
    {
        /// <summary>
        /// 追加
        /// </summary>
        Add,

        /// <summary>
        /// 削除
        /// </summary>
        Remove,

        /// <summary>
        /// クリア
        /// </summary>
        Clear,

        /// <summary>
        /// コピー
        /// </summary>
        Copy,

        /// <summary>
        /// 貼り付け
        /// </summary>
        Paste,

        /// <summary>
        /// 切り取り
        /// </summary>
        Cut,
    }
}
