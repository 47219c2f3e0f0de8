namespace Views.Tools.ViewModel
{
    /// <summary>
    /// ツールの種類
    /// </summary>
    public enum ToolType
    {
        /// <summary>
        /// 不明
        /// </summary>
        Unknown,
        /// <summary>
        /// 内部ツール
        /// </summary>
        InternalTool,

        /// <summary>
        /// インポートツール
        /// </summary>
        ImportTool,
        
        /// <summary>
        /// エクスポートツール
        /// </summary>
        ExportTool
    }
}
