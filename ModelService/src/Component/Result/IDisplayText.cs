/*
 * Declares a read-only string that an item supplies for display on screen.
 */
namespace ModelService.Component.Result
{
    /// <summary>
    /// 画面に表示する文字列を持つ項目
    /// </summary>
    public interface IDisplayText
    {
        string DisplayText { get; }
    }
}
