/*
 * Holds the torque coefficient for one capacity condition: a V/F boost type, motor capacity
 * ranges, pole counts, a start torque rise in percent, the frequency in Hz and speed in min-1
 * where that rise peaks, and an acceleration/deceleration torque upper limit in percent. Values
 * are set once in the constructor and kept behind private setters, and DataMember orders 1 to 7
 * fix the serialized element order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 容量条件別トルク係数
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionTrqCoef
    {
        /// <summary>
        /// Stores each argument as given, with no null check or copy. TrqCoef's serialization hook
        /// calls Any() on MotorCapacityRanges and Poles, so whether Poles is empty decides which of
        /// its cases applies.
        /// </summary>
        public CapacityConditionTrqCoef(VfBoostType boostType, RangeConditionList motorCapacityRanges, IEnumerable<int> poles, decimal startTrq, decimal startTrqMaxFrequency, decimal startTrqMaxSpeed, decimal accTrqMax)
        {
            BoostType = boostType;
            MotorCapacityRanges = motorCapacityRanges;
            // Poles keeps the caller's sequence itself, so a lazy query passed here is evaluated
            // again on every enumeration.
            Poles = poles;
            StartTrq = startTrq;
            StartTrqMaxFrequency = startTrqMaxFrequency;
            StartTrqMaxSpeed = startTrqMaxSpeed;
            AccTrqMax = accTrqMax;
        }

        /// <summary>
        /// V/Fブースト種別
        /// </summary>
        [DataMember(Order = 1)]
        public VfBoostType BoostType { get; private set; }

        /// <summary>
        /// 電動機容量条件一覧
        /// </summary>
        [DataMember(Order = 2)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        /// <summary>
        /// 極数
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<int> Poles { get; private set; }

        /// <summary>
        /// 始動トルク上昇値[%]
        /// </summary>
        [DataMember(Order = 4)]
        public decimal StartTrq { get; private set; }

        /// <summary>
        /// 始動トルク上昇値[%]が最大である周波数[Hz]
        /// </summary>
        [DataMember(Order = 5)]
        public decimal StartTrqMaxFrequency { get; private set; }

        /// <summary>
        /// 始動トルク上昇値[%]が最大である回転速度[min-1]
        /// </summary>
        [DataMember(Order = 6)]
        public decimal StartTrqMaxSpeed { get; private set; }

        /// <summary>
        /// 加減速トルク上限値[%]
        /// </summary>
        [DataMember(Order = 7)]
        public decimal AccTrqMax { get; private set; }

        /// <summary>
        /// データコントラクトをシリアライズした後の動作を管理
        /// </summary>
        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
