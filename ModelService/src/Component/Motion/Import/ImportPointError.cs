using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.Motion.Import
{
    /// <summary>
    /// インポートデータのエラー
    /// </summary>
    public enum ImportPointError
    {
        /// <summary>文字値あり</summary>
        StringValue,
        /// <summary>２点以下</summary>
        UnderTwoPoint = 2201,
        /// <summary>同じ列が選択されている</summary>
        SameColumnSelected = 2002,
        /// <summary>値が範囲外</summary>
        ValueRangeError = 2203,
        /// <summary>時間が時系列順になっていない</summary>
        TimeOrderValidate = 2204,
        /// <summary>点数が上限を超えている</summary>
        OverPoints = 2205,
        /// <summary>総時間が合わない</summary>
        UnmatchSectionTime = 2212,
        /// <summary>位置と時刻の速度計算時にオーバーフローが発生した場合</summary>
        CalculationError = 2224,
    }
}
