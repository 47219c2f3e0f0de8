namespace ModelService.Component.MModel
{
    /// <summary>
    /// オイルシール仕様
    /// </summary>
    public enum OilSeal
    {
        /// <summary>
        /// 対応しない
        /// </summary>
        Unsupport,
        /// <summary>
        /// 標準仕様
        /// </summary>
        Standard,
        /// <summary>
        /// 標準仕様 2
        /// </summary>
        Standard2,
        /// <summary>
        /// オプション
        /// </summary>
        Option,
    }
}
