namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// グラフの線のタイプ
    /// </summary>
    public enum LineType
    {
        /// <summary>
        /// The two ways the graph line is drawn.
        /// </summary>
        Line,
        LineSymbolsSmoothed
    }
}
