namespace ModelService.Component
{
    /// <summary>
    /// 入力項目の種類（Element, ElementCollection, AddTypeElement）を表すマーカーです。
    /// </summary>
    public interface IElementType
    {
    }
}
