/*
 * Result display colours, stored as the numbers 0 for Black and 255 for Red.
 */
namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// 結果の表示色
    /// </summary>
    public enum ResultColor
    {
        Black = 0,
        Red = 255,
    }
}
