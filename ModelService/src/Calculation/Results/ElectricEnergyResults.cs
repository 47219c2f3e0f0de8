/*
 * Computes the accumulated electric energy that one process step needs in two ways and reports how
 * much the combined figure saves against the separate one. The main constructor sums the
 * instantaneous power of every motor at the start and end of each interval in times. From those
 * sums it derives motor, amp standby and capacitor charging energy, then accumulates and
 * integrates them into ElectricEnergy. It then repeats that chain for each group of motors, with
 * each group merged by MotorPowerResults and using that group's AmpInfo. Those group integrals
 * become ElectricEnergyNotCommon. The second constructor takes both values ready-made, and the
 * static properties give zero-valued status records for steps that are not calculated, still
 * running or failed.
 */
using System.Collections.Generic;
using System.Linq;
using Calculation;
using SyneRia.Extensions;
using static Calculation.CalcItemProperties;
using static Calculation.CalcValueExtensions;
using static Calculation.MultiAxisCalc;
using static System.Linq.Enumerable;
using MValueAdapter = Calculation.IValueAdapter<double>;


namespace ModelService.Calculation.Results
{
    /// <summary>
    /// 一つの工程に対するエネルギーの計算を行い、一工程に対するエネルギーの計算の結果を持つ
    /// </summary>
    internal struct ElectricEnergyResults<V, VA, A, AA>
      where VA : IValueAdapter<V>, new()
      where A : IList<CalcValue<V, VA>>
      where AA : IArrayAdapter<V, VA, A>, new()
    {
        /// <summary>
        ///  結果から一工程に対する蓄積エネルギーを求めるコンストラクタ
        /// </summary>
        internal ElectricEnergyResults(MultiAxisCalculationSources calculationSources,
          decimal converterCapacitorCharging, CalcArray<V, VA, A, AA> times)
        {
            // アンプの再充電可能エネルギー
            var ampCapacitorRechargeableEnergy = MultiAxisCalc.CalculatedTotalCapacitorRechargeableEnergy<V, VA, A, AA>(
              converterCapacitorCharging.ToCalcValue<V, VA>(CalcItemProperties.CalculatedSimpleConverterCapacitorChargingEnergy),
              calculationSources.GetAmpCapacitorRechargeableEnergy<V, VA, A, AA>());

            // 各モーターの瞬時電力
            var motorPowerResultsList = calculationSources.CalculateInstantaneousPower<V, VA, A, AA>();

            // 各モーターの瞬時電力の和
            var beginningTotalInstantaneousPower = MultiAxisCalc.CalculateTotalInstantaneousPowers<V, VA, A, AA>(
              motorPowerResultsList.SelectMany(enumerable => enumerable).Select(result => result.BeginningInstantaneousPower).ToProperArray(times.Count),
              TotalBeginningInstantaneousPower);
            // End-of-interval powers from every motor in every group are flattened with
            // SelectMany, the same way as the beginning total above. Both totals therefore cover
            // the same motors in the same order, and each is later paired element by element with
            // the same times array. ToProperArray receives times.Count for both.
            var endTotalInstantaneousPower = MultiAxisCalc.CalculateTotalInstantaneousPowers<V, VA, A, AA>(
              motorPowerResultsList.SelectMany(enumerable => enumerable).Select(result => result.EndInstantaneousPower).ToProperArray(times.Count),
              TotalEndInstantaneousPower);

            // 各モーターのエネルギー
            var totalMotorEnergy = MultiAxisCalc.CalculateTotalMotorEnergies<V, VA, A, AA>(beginningTotalInstantaneousPower, endTotalInstantaneousPower, times);

            // アンプの待機電力に関わるエネルギー
            var ampStandbyEnergy = MultiAxisCalc.CalculateAmpStandbyEnergies<V, VA, A, AA>(calculationSources.GetAmpStandbyPowers<V, VA, A, AA>(), times);

            // アンプのコンデンサ充電エネルギー
            var ampCapacitorChargingEnergy = MultiAxisCalc.CalculateCapacitorChargingEnergies<V, VA, A, AA>(beginningTotalInstantaneousPower,
              endTotalInstantaneousPower, times, ampCapacitorRechargeableEnergy, totalMotorEnergy);

            // 蓄積エネルギー
            var totalAccumulatedEnergy = MultiAxisCalc.CalculateTotalAccumulatedEnergy<V, VA, A, AA>(beginningTotalInstantaneousPower, endTotalInstantaneousPower,
              ampStandbyEnergy, totalMotorEnergy, ampCapacitorChargingEnergy, times, ampCapacitorRechargeableEnergy);

            // 一工程に要する蓄積エネルギー
            ElectricEnergy = MultiAxisCalc.CalculateIntegralPower<V, VA, A, AA>(totalAccumulatedEnergy);

            // モーターとアンプ毎に瞬時電力をまとめる
            var motorPowerResults = motorPowerResultsList.Select(power => new MotorPowerResults<V, VA, A, AA>(power)).ToProperArray(times.Count);

            // 各モーターに掛かる工程に必要なエネルギーの計算
            var notCommonMotorEnergies = motorPowerResults.Select(result
              => MultiAxisCalc.CalculateNotCommonMotorEnergies<V, VA, A, AA>(result.BeginningInstantaneousPower,
                result.EndInstantaneousPower, times));

            // アンプのコンデンサ充電エネルギーの計算
            var notCommonAmpCapacitorChargingEnergies = motorPowerResults.Zip(notCommonMotorEnergies, (power, energy)
              => MultiAxisCalc.CalculateNotCommonCapacitorChargingEnergies<V, VA, A, AA>(power.BeginningInstantaneousPower,
                power.EndInstantaneousPower, times, power.AmpInfo.CalculatedCapacitorCharging, energy));

            // 必要な積分エネルギーの計算
            var needIntegralEnergies = motorPowerResults.ZipEx(notCommonAmpCapacitorChargingEnergies, notCommonMotorEnergies, (power, charge, energy)
              => MultiAxisCalc.CalculateNotCommonTotalIntegralEnergy<V, VA, A, AA>(power.BeginningInstantaneousPower,
                power.EndInstantaneousPower, power.AmpInfo.StandbyPower.ToCalcValue<V, VA>(AmpStandbyPower), energy, charge, times,
                power.AmpInfo.CalculatedCapacitorCharging.ToCalcValue<V, VA>(CalcItemProperties.CalculatedAmpCapacitorChargingEnergy))).ToProperArray(times.Count);

            // 必要な積分エネルギー
            ElectricEnergyNotCommon = MultiAxisCalc.CalculateNotCommonIntegralPower<V, VA, A, AA>(needIntegralEnergies);
        }

        /// <summary>
        ///  一工程に要する蓄積エネルギー
        /// </summary>
        internal CalcValue<V, VA> ElectricEnergy { get; }

        /// <summary>
        ///  当該軸単独での一工程に要する蓄積エネルギー
        /// </summary>
        internal CalcValue<V, VA> ElectricEnergyNotCommon { get; }

        /// <summary>
        ///  シミュレーションにより得られる蓄積エネルギーに関する情報
        /// </summary>
        internal EnergySavingInfo ElectricEnergySavingInfo => new EnergySavingInfo("AccumulatedElectricEnergy",
          ElectricEnergy.ToDecimal(), ElectricEnergyNotCommon.ToDecimal(),
          ElectricEnergyReduceRate, "Wh", true, "Complete");

        /// <summary>
        ///  当該軸がエネルギー削減軸ではなかった場合の蓄積エネルギーに関する情報
        /// </summary>
        internal static EnergySavingInfo UncalculatedElectricEnergySavingInfo => new EnergySavingInfo("AccumulatedElectricEnergy",
          decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, false, "NotCalculated");

        /// <summary>
        ///  シミュレーション実行中の蓄積エネルギーに関する情報
        /// </summary>
        internal static EnergySavingInfo CalculatingElectricEnergySavingInfo => new EnergySavingInfo("AccumulatedElectricEnergy",
          decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, false, "Calculating");

        /// <summary>
        ///  シミュレーション中にエラーが発生した際の蓄積エネルギーに関する情報
        /// </summary>
        internal static EnergySavingInfo ErrorElectricEnergySavingInfo => new EnergySavingInfo("AccumulatedElectricEnergy",
          decimal.Zero, decimal.Zero, decimal.Zero, string.Empty, false, "EnergySavingCalculationError");

        /// <summary>
        ///  一軸シミュレーション結果から蓄積エネルギーをコンストラクタ
        /// </summary>
        internal ElectricEnergyResults(CalcValue<V, VA> electricEnergy, CalcValue<V, VA> electricEnergyNotCommon)
        {
            // This constructor skips the whole energy chain and keeps the supplied single-axis
            // values unchanged, so the reduction rate and saving info depend only on these two
            // arguments.
            ElectricEnergy = electricEnergy;
            ElectricEnergyNotCommon = electricEnergyNotCommon;
        }

        /// <summary>
        ///  蓄積エネルギーの削減率
        /// </summary>
        private decimal ElectricEnergyReduceRate
        {
            // Recomputed on every read, including each time ElectricEnergySavingInfo builds a new
            // record, because no value is cached.
            get
            {
                //（NotCommonが0の場合の除算段階を踏まずに解析するとfloat型でerrが出る
                if(ElectricEnergyNotCommon != CalcValue<V, VA>.Zero)
                {
                    // The rate is a percentage of the separate total. For example, with NotCommon
                    // 200 Wh and ElectricEnergy 150 Wh, (200 − 150) / 200 × 100 gives 25. If the
                    // combined figure is larger than the separate one, the result is negative.
                    return (ElectricEnergyNotCommon.ToDecimal() - ElectricEnergy.ToDecimal()) / ElectricEnergyNotCommon.ToDecimal() * 100;
                }
                else
                {
                    // When NotCommon equals CalcValue Zero, the division is never reached and the
                    // rate reads as 0. This is the same value as no reduction, so the two cases
                    // look alike in the saving info.
                    return decimal.Zero;
                }

            }
        }

    }
}
