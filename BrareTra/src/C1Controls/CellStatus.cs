namespace BrareTra.C1Controls
{
    /// <summary>
    /// 定义导状态的图片的颜色
    /// </summary>
    public enum CellStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 异常
        /// </summary>
        Error = 1,
        /// <summary>
        /// 排除
        /// </summary>
        Excluded = 2,
        /// <summary>
        /// 禁止
        /// </summary>
        Prohibited = 3
    }
}
