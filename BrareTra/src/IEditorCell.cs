namespace BrareTra
{
    /// <summary>
    /// 定义单元格编辑状态
    /// </summary>
    public interface IEditorCell
    {
        /// <summary>
        /// 样式单元格的模板
        /// </summary>
        string EditerTemplateID { get; }
    }
}
