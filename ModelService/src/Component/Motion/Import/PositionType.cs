namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// データ値の位置情報
    /// </summary>
    public enum PositionType
    {
        /// <summary>座標x</summary>
        X,
        /// <summary>座標y</summary>
        Y
    }
}
