/*
 * Groups several RangeCondition objects and decides whether a number fits them as a group.
 * All-Equal lists match any one value, and all-not lists exclude every value. Any other mix
 * requires every condition to hold at once. The two cached flags are recomputed both on
 * construction and after deserialization.
 */
using SyneRia.Extensions;
using SyneRia.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    // 範囲条件のリストクラス
    [DataContract(Namespace = @"")]
    public class RangeConditionList : IEnumerable<RangeCondition>
    {
        public RangeConditionList(IEnumerable<RangeCondition> rangeConditions)
        {
            // The sequence is stored as given, not copied, and is enumerated again by each flag
            // calculation and each FittingRange call.
            this.RangeConditions = rangeConditions;
            this.IsEqualRange = this.RangeConditions.All(x => x.IsEqualRange);
            this.IsOtherRange = this.RangeConditions.All(x => x.IsOtherRange);
        }
        [DataMember]
        private IEnumerable<RangeCondition> RangeConditions { get; set; }
        public IEnumerator<RangeCondition> GetEnumerator() { return RangeConditions.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        /// <summary>
        /// These two flags are set in the constructor and in OnDeserialized.
        /// </summary>
        private bool IsEqualRange { get; set; }
        /// <summary>
        /// Data-contract deserialization neither runs the constructor nor restores these non-member
        /// flags, so without OnDeserialized both would stay false.
        /// </summary>
        private bool IsOtherRange { get; set; }
        public bool FittingRange(decimal source)
        {
            // An empty list fits every value; this check runs first because All() returns true on
            // empty input, which would otherwise set both flags.
            if (RangeConditions.Count() == 0) return true;
            // Equal conditions are combined with OR: [Equal 10, Equal 20] fits 10 and 20 but not
            // 15.
            if (IsEqualRange) return RangeConditions.Any(x => CalcTolerance.ToleranceValueOrNotForCalc(x.Value, source));
            if (IsOtherRange) return RangeConditions.All(x => !CalcTolerance.ToleranceValueOrNotForCalc(x.Value, source));
            // Mixed conditions are combined with AND: [orOver 10, Under 20] fits 10 through values
            // below 20.
            return RangeConditions.All(x => x.FittingRange(source));
        }
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.IsEqualRange = this.RangeConditions.All(x => x.IsEqualRange);
            this.IsOtherRange = this.RangeConditions.All(x => x.IsOtherRange);
        }
    }
}
