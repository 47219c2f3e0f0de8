namespace ModelService.Component
{
    /// <summary>
    /// ヘルプを表示できる項目（機構、形状など）
    /// </summary>
    public interface IAnyHelp : IHelp
    {
    }
}
