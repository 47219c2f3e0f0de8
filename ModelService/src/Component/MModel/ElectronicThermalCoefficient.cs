/*
 * Serializable record of one series' electronic thermal data: a reference accumulation time and a
 * table that maps load rate in percent to accumulation time in seconds. All values are set once in
 * the constructor and exposed read-only.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// マルチファンクションコンバーターの電子サーマル係数（シリーズごと）
    /// </summary>
    [DataContract(Namespace = "")]
    public class ElectronicThermalCoefficient
    {
        /// <summary>
        /// The dictionary is stored by reference, so later changes the caller makes to it show
        /// through AccumulationTimePerLoadCurrents.
        /// </summary>
        public ElectronicThermalCoefficient(string seriesName, decimal accumulationReferenceTime, IDictionary<decimal, decimal> accumulationTimePerLoadCurrents)
        {
            SeriesName = seriesName;
            AccumulationReferenceTime = accumulationReferenceTime;
            AccumulationTimePerLoadCurrents = accumulationTimePerLoadCurrents;
        }

        /// <summary>
        /// シリーズ名（コンバーターの名称に含まれる文字列）
        /// </summary>
        [DataMember(Order = 1)]
        public string SeriesName { get; private set; }

        /// <summary>
        /// 蓄積基準時間 [s]
        /// </summary>
        [DataMember(Order = 2)]
        public decimal AccumulationReferenceTime { get; private set; }

        /// <summary>
        /// 負荷率 [%] ごとの蓄積時間 [s]
        /// </summary>
        [DataMember(Order = 3)]
        public IDictionary<decimal, decimal> AccumulationTimePerLoadCurrents { get; private set; }
    }
}
