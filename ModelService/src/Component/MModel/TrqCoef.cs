/*
 * Groups capacity-condition torque coefficients under a set of motor series names and torque
 * types. After serialization, the hook sorts the capacity conditions into cases: some entry has no
 * capacity ranges; every entry has poles and some boost type is set; every entry has poles and
 * some boost type is Unknown; no entry has poles and some boost type is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// The checks run in order, so when every entry has poles and the boost types are mixed, the
    /// set-boost case wins. An empty list, or a mix of entries with and without poles, matches no
    /// case.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TrqCoef
    {
        /// <summary>
        /// Stores the three sequences by reference without copying them.
        /// </summary>
        public TrqCoef(IEnumerable<string> motorSeriesNames, IEnumerable<string> trqTypes, IEnumerable<CapacityConditionTrqCoef> capacityConditionTrqCoefs)
        {
            this.MotorSeriesNames = motorSeriesNames;
            this.TrqTypes = trqTypes;
            this.CapacityConditionTrqCoefs = capacityConditionTrqCoefs;
        }

        /// <summary>
        /// 電動機シリーズ名
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>
        /// トルク種別
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<string> TrqTypes { get; private set; }

        /// <summary>
        /// 容量条件別トルク係数
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<CapacityConditionTrqCoef> CapacityConditionTrqCoefs { get; private set; }

        /// <summary>
        /// データコントラクトをシリアライズした後の動作を管理
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // 容量条件別トルク係数の容量条件が未設定
            if (CapacityConditionTrqCoefs.Any(a => !a.MotorCapacityRanges.Any()))
            {
            }

            // 1.全ての容量条件に極数があり、V/Fブースト種別が指定されているものがある場合
            else if (CapacityConditionTrqCoefs.All(a => a.Poles.Any()) && CapacityConditionTrqCoefs.Any(a => a.BoostType != VfBoostType.Unknown))
            {
            }

            // 2.全ての容量条件に極数があり、V/Fブースト種別が未指定のものがある場合
            else if (CapacityConditionTrqCoefs.All(a => a.Poles.Any()) && CapacityConditionTrqCoefs.Any(a => a.BoostType == VfBoostType.Unknown))
            {
            }

            // 3.全ての容量条件に極数がなく、V/Fブースト種別が指定されているものがある場合
            else if (CapacityConditionTrqCoefs.All(a => !a.Poles.Any()) && CapacityConditionTrqCoefs.Any(a => a.BoostType != VfBoostType.Unknown))
            {
            }
        }
    }
}
