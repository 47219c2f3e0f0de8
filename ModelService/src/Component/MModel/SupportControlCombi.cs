/*
 * Serializable table of which control methods each drive series supports for given motor series
 * and capacity ranges. A SupportControlCombi names one drive series and owns
 * MotorConditionSupportInfo rows; each row lists motor series names, a capacity range list and
 * supported control methods, plus the values SupportControlCombiInfo returns once a row is chosen:
 * the calculation type, the recommended inertia ratio and the load torque at stop threshold.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// ドライブ・制御一覧
    /// </summary>
    [DataContract(Namespace = "")]
    public class SupportControlCombi
    {
        /// <summary>
        /// The constructor is skipped when the data contract serializer reads an object, so the
        /// private setters carry deserialized values.
        /// </summary>
        public SupportControlCombi(string invSeriesName, IEnumerable<MotorConditionSupportInfo> motorConditionSupportInfos)
        {
            InvSeriesName = invSeriesName;
            MotorConditionSupportInfos = motorConditionSupportInfos;
        }

        /// <summary>
        /// 対象ドライブシリ－ズ名称
        /// </summary>
        [DataMember(Order = 1)]
        public string InvSeriesName { get; private set; }

        /// <summary>
        /// モータ容量・制御一覧
        /// </summary>
        [DataMember(Order = 2)]
        public IEnumerable<MotorConditionSupportInfo> MotorConditionSupportInfos { get; private set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// モータ容量・制御一覧
    /// </summary>
    [DataContract(Namespace = "")]
    public class MotorConditionSupportInfo
    {
        /// <summary>
        /// SupportControlCombiInfo picks a row only when its motor series names contain the motor,
        /// its capacity ranges fit the capacity and its control list contains the method, and it
        /// expects exactly one row to match; SelectType is compared to "SSV" to decide IsCalcSsv.
        /// </summary>
        public MotorConditionSupportInfo(IEnumerable<string> motorSeriesNames, RangeConditionList motorCapacityRanges, IEnumerable<ControlMethod> supportControl, string selectType,
            decimal recommendInertiaRatio, decimal loadTrqAtStopJudgeVal)
        {
            MotorSeriesNames = motorSeriesNames;
            MotorCapacityRanges = motorCapacityRanges;
            SupportControl = supportControl;
            SelectType = selectType;
            RecommendInertiaRatio = recommendInertiaRatio;
            LoadTrqAtStopJudgeVal = loadTrqAtStopJudgeVal;
        }

        /// <summary>
        /// 対象モータシリ－ズ名称
        /// </summary>
        [DataMember(Order = 1)]
        public IEnumerable<string> MotorSeriesNames { get; private set; }

        /// <summary>
        /// 対象モータ容量範囲
        /// </summary>
        [DataMember(Order = 2)]
        public RangeConditionList MotorCapacityRanges { get; private set; }

        /// <summary>
        /// 対象制御
        /// </summary>
        [DataMember(Order = 3)]
        public IEnumerable<ControlMethod> SupportControl { get; private set; }

        /// <summary>
        /// 計算方式（機械剛性）
        /// </summary>
        [DataMember(Order = 4)]
        public string SelectType { get; private set; }

        /// <summary>
        /// 推奨GD^2/GM^2倍率
        /// </summary>
        [DataMember(Order = 5)]
        public decimal RecommendInertiaRatio { get; private set; }

        /// <summary>
        /// 停止時負荷トルク比有効閾値
        /// </summary>
        [DataMember(Order = 6)]
        public decimal LoadTrqAtStopJudgeVal { get; private set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
