namespace ModelService.Component.MModel
{
    /// <summary>
    /// 構造仕様
    /// </summary>
    public enum StructureSpec
    {
        /// <summary>
        /// 標準
        /// </summary>
        Standard,
        /// <summary>
        /// フラット
        /// </summary>
        Flat,
        /// <summary>
        /// ロング
        /// </summary>
        Long,
    }
}
