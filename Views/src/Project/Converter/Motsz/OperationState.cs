/*
 * Operation states; InComplete is 0 and so the default value, Complete is 1.
 */
namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// 操作状態
    /// </summary>
    public enum OperationState
    {
        InComplete,
        Complete,
    }
}
