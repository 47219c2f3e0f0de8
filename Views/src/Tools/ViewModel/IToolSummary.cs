namespace Views.Tools.ViewModel
{
    /// <summary>
    /// ツールのサマリ（ツール画面の説明欄に表示する内容）のインタフェースです。
    /// The tools view picks the template by the implementing type.
    /// </summary>
    public interface IToolSummary
    {
    }
}
