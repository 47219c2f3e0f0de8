namespace ModelService.Component
{
    /// <summary>
    /// 入力項目のヘルプのインターフェイス
    /// The help pane shows items of this kind with the element help templates.
    /// </summary>
    public interface IElementHelp : IHelp
    {
    }
}
