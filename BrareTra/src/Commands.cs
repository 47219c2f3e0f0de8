namespace BrareTra
{
    /// <summary>
    /// 窗体实现系统命令
    /// </summary>
    public enum Commands
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 最小化
        /// </summary>
        Minimize,
        /// <summary>
        /// 还原或者最大化
        /// </summary>
        RestoreOrMaximize,
        /// <summary>
        /// 关闭
        /// </summary>
        Close,
    }
}
