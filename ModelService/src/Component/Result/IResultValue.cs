namespace ModelService.Component.Result 
{
    /// <summary>
    /// 条件検討結果表で表示する値に関するインターフェース
    /// </summary>
    public interface IResultValue
    {
        /// <summary>
        /// 結果表のカラム
        /// </summary>
        ResultColumn Column { get; }

        /// <summary>
        /// 判定値を持つか?
        /// </summary>
        bool HasValue { get; }

        /// <summary>
        /// 表示文字値
        /// </summary>
        string DisplayValue { get; }

    }
}
