namespace BrareTra.C1Controls
{
    /// <summary>
    /// 合并单元格的模式
    /// </summary>
    public enum MergeMode
    {
        /// <summary>
        /// 全部
        /// </summary>
        All,
        /// <summary>
        /// 水平
        /// </summary>
        Horizontal,
        /// <summary>
        /// 垂直
        /// </summary>
        Vertical
    }
}
