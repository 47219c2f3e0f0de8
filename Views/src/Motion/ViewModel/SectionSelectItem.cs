namespace Views.Motion.ViewModel
{
    /// <summary>
    /// 選択セクション
    /// </summary>
    public enum SectionSelectItem
    {
        /// <summary>
        /// 次行
        /// </summary>
        Next,

        /// <summary>
        /// 前行
        /// </summary>
        Previous,

        /// <summary>
        /// 末端
        /// </summary>
        End,

        /// <summary>
        /// 先端
        /// </summary>
        Begin,

        /// <summary>
        /// 開始
        /// </summary>
        Start,
    }
}
