/*
 * Data contracts describing which converter unit applies to a drive series. A ConverterUnit holds
 * the series, the input voltage, the rating multiple and the converter type, and owns a list of
 * CapacityConditionConverterCurrent rows that map a motor and drive capacity pair to a converter
 * capacity type. ConverterUnitInfo filters units on series, voltage and rating, then searches the
 * flattened rows for an exact capacity pair and joins the two type strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// コンバータ形式表示情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class ConverterUnit
    {
        /// <summary>
        /// The data contract serializer does not run this constructor when reading, so deserialized
        /// objects get their values through the public setters instead.
        /// </summary>
        public ConverterUnit(string invSeriesName, int volt, MultipleRating multipleRated,
            string converterUnitType, IEnumerable<CapacityConditionConverterCurrent> capacityConditionConverterCurrents)
        {
            InvSeriesName = invSeriesName;
            Volt = volt;
            MultipleRated = multipleRated;
            ConverterUnitType = converterUnitType;
            CapacityConditionConverterCurrents = capacityConditionConverterCurrents;
        }

        /// <summary>
        /// 対象ドライブシリ－ズ名称
        /// </summary>
        [DataMember(Order = 1)]
        public string InvSeriesName { get; set; }

        /// <summary>
        /// 定格入力電圧
        /// </summary>
        [DataMember(Order = 2)]
        public int Volt { get; set; }

        /// <summary>
        /// 定格倍率
        /// </summary>
        [DataMember(Order = 3)]
        public MultipleRating MultipleRated { get; set; }

        /// <summary>
        /// コンバータ形式
        /// </summary>
        [DataMember(Order = 4)]
        public string ConverterUnitType { get; set; }

        /// <summary>
        /// 対象容量
        /// </summary>
        [DataMember(Order = 5)]
        public IEnumerable<CapacityConditionConverterCurrent> CapacityConditionConverterCurrents { get; set; }

        /// <summary>
        /// Serialization callback invoked after the object is written; its body is empty, so it
        /// does not alter the output.
        /// </summary>
        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }

    /// <summary>
    /// コンバータ条件(モータ容量・ドライブ容量)
    /// </summary>
    [DataContract(Namespace = "")]
    public class CapacityConditionConverterCurrent
    {
        /// <summary>
        /// Both capacities are matched by exact decimal equality in ConverterUnitInfo, so a row
        /// applies only when both equal the requested values.
        /// </summary>
        public CapacityConditionConverterCurrent(decimal motorCapacity, decimal drvCapacity, string converterCapacityType)
        {
            MotorCapacity = motorCapacity;
            DrvCapacity = drvCapacity;
            ConverterCapacityType = converterCapacityType;
        }

        /// <summary>
        /// モータ容量
        /// </summary>
        [DataMember(Order = 1)]
        public decimal MotorCapacity { get; set; }

        /// <summary>
        /// ドライブ容量
        /// </summary>
        [DataMember(Order = 2)]
        public decimal DrvCapacity { get; set; }

        /// <summary>
        /// コンバータ容量形式
        /// </summary>
        [DataMember(Order = 3)]
        public string ConverterCapacityType { get; set; }

        [System.Runtime.Serialization.OnSerialized()]
        private void OnSerialized(StreamingContext context)
        {
        }
    }
}
