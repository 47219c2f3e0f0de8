namespace BrareTra.Input
{
    /// <summary>
    /// 定义验证的结果
    /// </summary>
    public interface IValid
    {
        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="displayValue">显示值</param>
        /// <returns>错误信息</returns>
        ErrorInfo ValidationResult(string displayValue);
    }
}
