using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// インポートデータの注意情報
    /// </summary>
    public enum ImportPointInfo
    {
        /// <summary>列数が多すぎる</summary>
        OverColumns = 2207,
        /// <summary>データ間隔が均一でない</summary>
        NotEvenInterval = 2208,
        /// <summary>lvファイルのデータ間隔が均一でない</summary>
        NotEvenIntervalLv = 2013,
        /// <summary>データ間隔が大きすぎる</summary>
        BiggestInterval = 2209,
        /// <summary>読み取った時間間隔を丸めた結果、直動モデルで設定可能な時間間隔（0 ～ 10000ms）の範囲を超える場合</summary>
        OutOfRangeInterval = 2223,
    }
}
