using System;

namespace ModelService.Component.Unit
{
    /// <summary>
    /// コンバートの要求依頼インターフェース
    /// </summary>
    public interface IUnitRequestConvert : IUnit
    {
        /// <summary>
        /// 値変換要求
        /// </summary>
        event EventHandler<RequestConvertEventArgs> RequestConvert;

        /// <summary>
        /// 変換対象となる値の方向
        /// ※対象値を変換する場合の目標値の定義
        /// </summary>
        UnitConvertDirection ConvertDirection { get; set; }
    }
}
