namespace BrareTraService.Chart
{
    /// <summary>
    /// グラフの線のタイプ
    /// </summary>
    public enum LineType
    {
        /// <summary>
        /// The ways the graph line is drawn.
        /// </summary>
        Line,
        LineSymbolsSmoothed,
        Cross,
    }
}
