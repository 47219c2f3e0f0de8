namespace BrareTra.ComponetModel
{
    /// <summary>
    /// 使用字符串
    /// </summary>
    public interface IDisplayString
    {
        /// <summary>
        /// 显示字符
        /// </summary>
        string DisplayString { get; set; }
    }
}
