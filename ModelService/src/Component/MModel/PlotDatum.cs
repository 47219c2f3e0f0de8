/*
 * Holds one serializable plot point, pairing an X range condition with a decimal Y value.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 绘图数据。【x([Min, Max)，y】
    /// </summary>
    [DataContract(Namespace = "")]
    public class PlotDatum
    {
        /// <summary>
        /// 范围
        /// </summary>
        [DataMember(Order = 1)]
        public RangeCondition XValue { get; private set; }

        /// <summary>
        /// 值
        /// </summary>
        [DataMember(Order = 2)]
        public decimal YValue { get; private set; }

        /// <summary>
        /// Both values are set only here, because the setters are private.
        /// </summary>
        public PlotDatum(RangeCondition xValue, decimal yValue)
        {
            this.XValue = xValue;

            this.YValue = yValue;
        }
    }
}
