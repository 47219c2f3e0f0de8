/*
 * Serializable numeric filter holding a lower and an upper bound, one of the two types
 * FilterValueAbs registers.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.Result
{
    /// <summary>
    /// 各集計条件の絞込みの値を表すクラス（上記、以外の場合）。
    /// </summary>
#pragma warning disable 1591
    [DataContract(Namespace = "")]
    public class NumericRangeFilterValue : FilterValueAbs
    {
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public NumericRangeFilterValue(double lowerValue, double upperValue)
        {
            // Both bounds are kept as given; the constructor neither orders them nor checks them.
            LowerValue = lowerValue;
            UpperValue = upperValue;
        }

        [DataMember(Order = 0)]
        public double LowerValue { get; private set; }

        [DataMember(Order = 1)]
        public double UpperValue { get; private set; }
    }
#pragma warning restore 1591
}
