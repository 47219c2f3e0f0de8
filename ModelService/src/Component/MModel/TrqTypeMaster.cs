/*
 * Serializable master table for choosing a torque waveform type, nested in four levels that
 * TrqTypeMasterInfo walks in order. A TrqTypeMaster names motor and drive series; each
 * InvMotorConditionTrqType narrows by rating multiple, pole count and voltage; each
 * CapacityConditionTrqType narrows by motor capacity, drive capacity and PM torque boost value;
 * each ControlConditionTrqType finally maps a control method to the torque type string. The lookup
 * expects at most one leaf to survive all levels.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// トルク波形タイプマスタ表示情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class TrqTypeMaster
    {
        /// <summary>
        /// The lookup requires the motor series list to contain the motor's series and the drive
        /// series list to contain the drive's series, so an empty list here never matches.
        /// </summary>
        public TrqTypeMaster(
            IEnumerable<string> motorSeriesNames,
            IEnumerable<string> invSeriesNames,
            IEnumerable<InvMotorConditionTrqType> invMotorConditionTrqTypes)
        {
            MotorSeriesNames = motorSeriesNames;
            InvSeriesNames = invSeriesNames;
            InvMotorConditionTrqTypes = invMotorConditionTrqTypes;
        }

        /// <summary>
        /// 対象モータシリ－ズ名称
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>
        /// 対象ドライブシリ－ズ名称
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<string> InvSeriesNames { get; private set; }

        /// <summary>
        /// ドライブ・モータ条件
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<InvMotorConditionTrqType> InvMotorConditionTrqTypes { get; private set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// ドライブ・モータ条件に応じたトルク種類表示情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class InvMotorConditionTrqType
    {
        /// <summary>
        /// In the lookup an empty MultipleRateds or Poles list matches any value, while Volts has
        /// no such rule and must contain the motor voltage, so an empty Volts list never matches.
        /// </summary>
        public InvMotorConditionTrqType(
            IEnumerable<MultipleRating> multipleRateds,
            IEnumerable<int> poles,
            IEnumerable<int> volts,
            IEnumerable<CapacityConditionTrqType> capacityConditionTrqTypes)
        {
            MultipleRateds = multipleRateds;
            Poles = poles;
            Volts = volts;
            CapacityConditionTrqTypes = capacityConditionTrqTypes;
        }

        /// <summary>
        /// 定格倍率
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<MultipleRating> MultipleRateds { get; private set; }

        /// <summary>
        /// 極数
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<int> Poles { get; private set; }

        /// <summary>
        /// 電圧値
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<int> Volts { get; private set; }

        /// <summary>
        /// モータ容量・ドライブ容量に応じたトルク種類条件
        /// </summary>
        [DataMember(Order = 4)]
        public IEnumerable<CapacityConditionTrqType> CapacityConditionTrqTypes { get; private set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// モータ容量に応じたトルク種類条件
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionTrqType
    {
        /// <summary>
        /// Zero acts as a wildcard for each of the three keys: a motor capacity of 0 matches any
        /// motor, a drive capacity of 0 any drive output, and a PMTrqBoost of 0 any boost value.
        /// For example, a row with drive capacity 0 and PMTrqBoost 2 matches every drive output but
        /// only a requested boost of 2.
        /// </summary>
        public CapacityConditionTrqType(
            decimal motorCapacity,
            decimal drvCapacity,
            int pmTrqBoost,
            IEnumerable<ControlConditionTrqType> controlConditionTrqTypes)
        {
            MotorCapacity = motorCapacity;
            DrvCapacity = drvCapacity;
            PMTrqBoost = pmTrqBoost;
            ControlConditionTrqTypes = controlConditionTrqTypes;
        }

        /// <summary>
        /// モータ容量
        /// </summary>
        [DataMember(Order = 1)]
        public decimal MotorCapacity { get; private set; }

        /// <summary>
        /// ドライブ容量
        /// </summary>
        [DataMember(Order = 2)]
        public decimal DrvCapacity { get; private set; }

        /// <summary>
        /// Σ-Vシリ－ズPMトルクブーストモード選択値
        /// </summary>
        [DataMember(Order = 3)]
        public int PMTrqBoost { get; private set; }

        /// <summary>
        /// 制御条件に応じたトルク種類条件
        /// </summary>
        [DataMember(Order = 4)]
        public IEnumerable<ControlConditionTrqType> ControlConditionTrqTypes { get; private set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// 制御条件に応じたトルク種類条件
    /// </summary>
    [DataContract(Namespace = "")]
    public class ControlConditionTrqType
    {
        /// <summary>
        /// Matched by exact ControlMethod equality; TrqType is returned as is, so a null TrqType
        /// reaches the caller as null.
        /// </summary>
        public ControlConditionTrqType(ControlMethod controlMethod, string trqType)
        {
            this.ControlMethod = controlMethod;
            TrqType = trqType;
        }

        /// <summary>
        /// 制御モード
        /// </summary>
        [DataMember(Order = 1)]
        public ControlMethod ControlMethod { get; private set; }

        /// <summary>
        /// トルク種類一覧
        /// </summary>
        [DataMember(Order = 2)]
        public string TrqType { get; private set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
