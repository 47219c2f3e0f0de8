namespace BrareTra.C1Controls
{
    /// <summary>
    /// 缩放类型
    /// </summary>
    public enum ScaleType
    {
        /// <summary>
        /// 最小值匹配
        /// </summary>
        Minimum,
        /// <summary>
        /// 最大值匹配
        /// </summary>
        Maximum
    }
}
