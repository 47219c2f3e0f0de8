namespace Views.Motion.ViewModel
{
    /// <summary>
    /// パネルページ
    /// </summary>
    public enum MotionPanel
    {
        /// <summary>
        /// 未設定
        /// </summary>
        None,

        /// <summary>
        /// 設定
        /// </summary>
        Setting,

        /// <summary>
        /// 表
        /// </summary>
        List,

        /// <summary>
        /// グラフ
        /// </summary>
        Graph,
    }
}
