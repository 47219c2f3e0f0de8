/*
 * Holds one bound as a decimal value with a comparison kind and tests whether a given number
 * satisfies it. Equality is decided through the CalcTolerance check rather than exact decimal
 * equality. Both properties have private setters and are filled either by the constructor or by
 * data-contract deserialization.
 */
using SyneRia.Extensions;
using SyneRia.Math;
using System.Runtime.Serialization;
namespace ModelService.Component.MModel
{
    // 範囲条件クラス
    [DataContract(Namespace = @"")]
    public class RangeCondition
    {
        public RangeCondition(decimal value, RangeCond condition)
        {
            this.Value = value;
            this.Condition = condition;
        }
        /// <summary>
        /// 比較対象の値
        /// </summary>
        [DataMember(Order = 1)]
        public decimal Value { get; private set; }
        /// <summary>
        /// 比較条件
        /// </summary>
        [DataMember(Order = 2)]
        public RangeCond Condition { get; private set; }
        /// <summary>
        /// 指定値の条件が等しいか
        /// </summary>
        public bool IsEqualRange { get { return this.Condition == RangeCond.Equal; } }
        /// <summary>
        /// 指定値の条件が否定か
        /// </summary>
        public bool IsOtherRange { get { return this.Condition == RangeCond.not; } }
        /// <summary>
        /// 引数が指定値の範囲内か
        /// </summary>
        public bool FittingRange(decimal source)
        {
            // Conditions are tested in this order and the first match decides. A Condition
            // matching none of them makes the method return false.
            if (IsEqualRange) return CalcTolerance.ToleranceValueOrNotForCalc(this.Value, source);
            if (IsOtherRange) return !CalcTolerance.ToleranceValueOrNotForCalc(this.Value, source);
            // orOver means source is at least Value: with Value 5, source 5 (within tolerance) and
            // 6 pass and 4 fails.
            if (this.Condition == RangeCond.orOver) return this.Value < source || CalcTolerance.ToleranceValueOrNotForCalc(this.Value, source);
            if (this.Condition == RangeCond.orUnder) return this.Value > source || CalcTolerance.ToleranceValueOrNotForCalc(this.Value, source);
            // Over is strict: source must exceed Value and also fall outside the tolerance, so a
            // source just above Value but inside tolerance fails.
            if (this.Condition == RangeCond.Over) return this.Value < source && !CalcTolerance.ToleranceValueOrNotForCalc(this.Value, source);
            if (this.Condition == RangeCond.Under) return this.Value > source && !CalcTolerance.ToleranceValueOrNotForCalc(this.Value, source);
            return false;
        }
    }
}
