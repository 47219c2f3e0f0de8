namespace ModelService.Component.MModel
{
    /// <summary>
    /// ギアヘッド登載機能計算モード
    /// </summary>
    public enum GearReducer
    {
        /// <summary>
        /// 不可
        /// </summary>
        Unsupport,
        /// <summary>
        /// ギヤードモータのみ
        /// </summary>
        OnlyGeared,
        /// <summary>
        /// オプション登載可
        /// </summary>
        Option,
    }
}
