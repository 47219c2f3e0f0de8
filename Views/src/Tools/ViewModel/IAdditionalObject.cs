namespace Views.Tools.ViewModel
{
    /// <summary>
    /// ツール画面のフリースペースに表示するコンテンツのインタフェースです。
    /// The tools view picks the template by the implementing type.
    /// </summary>
    public interface IAdditionalObject
    {
    }
}
