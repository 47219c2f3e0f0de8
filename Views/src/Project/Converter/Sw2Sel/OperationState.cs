namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>
    /// 操作状態
    /// </summary>
    public enum OperationState
    {
        /// <summary>
        /// Only None, at -1, is defined here.
        /// </summary>
        None = -1,
    }
}
