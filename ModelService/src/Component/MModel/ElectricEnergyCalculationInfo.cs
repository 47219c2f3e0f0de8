/*
 * Serializable, read-only record of a drive's standby power in watts and its capacitor charging
 * energy in joules. Both values come from the constructor.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 電力量計算に使うドライブの情報
    /// </summary>
    [DataContract(Namespace = "")]
    public class ElectricEnergyCalculationInfo
    {
        /// <summary>
        /// The values are stored as given, with no range check, so zero or negative figures pass
        /// through unchanged.
        /// </summary>
        public ElectricEnergyCalculationInfo(decimal standbyPower, decimal calculatedCapacitorCharging)
        {
            StandbyPower = standbyPower;
            CalculatedCapacitorCharging = calculatedCapacitorCharging;
        }

        /// <summary>
        /// 待機電力 [W]
        /// </summary>
        [DataMember(Order = 1)]
        public decimal StandbyPower { get; private set; }

        /// <summary>
        /// 計算用のコンデンサ充電エネルギー [J]
        /// </summary>
        [DataMember(Order = 2)]
        public decimal CalculatedCapacitorCharging { get; private set; }
    }
}
