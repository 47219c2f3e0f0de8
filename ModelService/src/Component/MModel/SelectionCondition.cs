/*
 * Value-type record of a converter's function, temperature derating and two sort priorities,
 * compared member by member. The typed Equals holds the comparison, and Equals(object), == and !=
 * all route through it, so boxed and operator comparisons agree. The hash combines only the
 * function and the derating, so conditions that differ only in priorities share a hash code while
 * equal values still hash alike.
 */
using System;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// コンバーターの選定条件（機能と温度ディレーティング、並び順の優先度）
    /// Value equality on all members; default is no function and no derating.
    /// </summary>
    [DataContract(Namespace = "")]
    public struct SelectionCondition : IEquatable<SelectionCondition>
    {
        /// <summary>
        /// The parameterless form used by MultifunctionConverterInfo.Unknown skips this constructor
        /// and leaves all four members at their zero values.
        /// </summary>
        public SelectionCondition(ConverterFunction function, TemperatureDerating temperatureDerating, int priorityConnectionModeSelection, int priorityHarmonicSuppression)
        {
            Function = function;
            TemperatureDerating = temperatureDerating;
            PriorityConnectionModeSelection = priorityConnectionModeSelection;
            PriorityHarmonicSuppression = priorityHarmonicSuppression;
        }

        /// <summary>
        /// コンバーターの機能
        /// </summary>
        [DataMember(Order = 1)]
        public ConverterFunction Function { get; private set; }

        /// <summary>
        /// 温度ディレーティング
        /// </summary>
        [DataMember(Order = 2)]
        public TemperatureDerating TemperatureDerating { get; private set; }

        /// <summary>
        /// 接続モード選択の並び順
        /// </summary>
        [DataMember(Order = 3)]
        public int PriorityConnectionModeSelection { get; private set; }

        /// <summary>
        /// 高調波抑制の並び順
        /// </summary>
        [DataMember(Order = 4)]
        public int PriorityHarmonicSuppression { get; private set; }

        public bool Equals(SelectionCondition other)
        {
            // All four members must match. Two conditions with the same function and derating but
            // different priorities are therefore unequal.
            return Function == other.Function
                && TemperatureDerating == other.TemperatureDerating
                && PriorityConnectionModeSelection == other.PriorityConnectionModeSelection
                && PriorityHarmonicSuppression == other.PriorityHarmonicSuppression;
        }

        public override bool Equals(object obj)
        {
            // The type pattern makes null or a boxed value of another type compare as false.
            return obj is SelectionCondition other && Equals(other);
        }

        public override int GetHashCode()
        {
            // XOR of the two hash codes; the priorities are left out, which keeps equal values
            // hashing alike because Equals also requires the same function and derating.
            return Function.GetHashCode() ^ TemperatureDerating.GetHashCode();
        }

        public static bool operator ==(SelectionCondition left, SelectionCondition right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SelectionCondition left, SelectionCondition right)
        {
            return !left.Equals(right);
        }
    }
}
