/*
 * Bundles the motor constants used in current calculation: flux linkage, resistance, dq-axis
 * inductance, voltage limit and pole count, all set once in the constructor.
 */
namespace ModelService.Component.MModel
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 電流演算で必要な値をまとめたクラス
    /// </summary>
    [DataContract( Namespace = "" )]
    public class CurrentCalculationInfo
    {
        #region Public Constructors

        public CurrentCalculationInfo( decimal interlinkageFlux, decimal resistance
                                     , decimal dqAxisInductance, decimal voltageLimit, int pole )
        {
            // Stored without validation; a zero pole count gives zero pole pairs.
            InterlinkageFlux = interlinkageFlux;
            Resistance = resistance;
            DqAxisInductance = dqAxisInductance;
            VoltageLimit = voltageLimit;
            Pole = pole;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Computed from Pole on every read and not serialized, so it always follows the stored
        /// pole count; integer division gives 4 pole pairs for 8 poles, and an odd count such as 7
        /// rounds down to 3.
        /// </summary>
        public int PolePairs { get => Pole / 2; }

        /// <summary>
        /// 鎖交磁束
        /// </summary>
        [DataMember( Order = 1 )]
        public decimal InterlinkageFlux { get; private set; }

        /// <summary>
        /// 抵抗 
        /// </summary>
        [DataMember( Order = 2 )]
        public decimal Resistance { get; private set; }

        /// <summary>
        /// ｄｑ軸インダクタンス
        /// </summary>
        [DataMember( Order = 3 )]
        public decimal DqAxisInductance { get; private set; }

        /// <summary>
        /// 電圧制限 
        /// </summary>
        [DataMember( Order = 4 )]
        public decimal VoltageLimit { get; private set; }

        /// <summary>
        /// 極数 
        /// </summary>
        [DataMember( Order = 5 )]
        public int Pole { get; private set; }

        #endregion Public Properties
    }
}
