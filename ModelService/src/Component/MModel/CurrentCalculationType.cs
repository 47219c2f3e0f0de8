/*
 * Selects how the maximum current is found: by a simple formula, by a detailed formula, or by
 * table lookup.
 */
namespace ModelService.Component.MModel
{
    /// <summary>
    ///    電流最大値決定方法
    /// </summary>
    public enum CurrentCalculationType
    {
        /// <summary>
        /// None means that no method is chosen.
        /// </summary>
        None,
        /// <summary>旧検討機種用（計算式を使った計算）</summary>
        Old,
        /// <summary>より詳細な計算式を使った計算（転流や予備充電による抵抗を考慮に入れます）</summary>
        Detail,
        /// <summary>ドライブユニットのみに用いる、テーブル参照のタイプ</summary>
        Table,
    }
}
