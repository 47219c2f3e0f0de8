/*
 * Holds the beginning and end instantaneous power arrays of one process step, together with the
 * amp data used for later energy terms. The first constructor builds them for a single motor from
 * its velocities, output torques or thrusts, coil resistance and currents, after aligning the
 * source to the cycle time and the interval times. The second constructor merges several such
 * results. It sums their arrays and keeps the AmpInfo with the largest Output, which gives the
 * per-group values that the energy results use for their separate totals.
 */
using System.Collections.Generic;
using System.Linq;
using Calculation;
using SyneRia.Extensions;
using ModelService.Component;
using ModelService.Component.MModel;
using static Calculation.CalcArrayExtensions;
using static Calculation.CalcItemProperties;
using static Calculation.CalcValueExtensions;
using static Calculation.MultiAxisCalc;
using MValueAdapter = Calculation.IValueAdapter<double>;


namespace ModelService.Calculation.Results
{
    /// <summary>
    /// １つのモーターに対する、各工程での瞬時電力の計算およびその保持を行う
    /// </summary>
    internal struct MotorPowerResults<V, VA, A, AA>
      where VA : IValueAdapter<V>, new()
      where A : IList<CalcValue<V, VA>>
      where AA : IArrayAdapter<V, VA, A>, new()
    {
        /// <summary>
        /// 計算に必要な数値を持って瞬時電力の計算を行うコンストラクタ
        /// </summary>
        internal MotorPowerResults(MotorCurrentCalculationSource calculationSource,  StandardValue cycleTime, IList<StandardValue> times)
        {
            // Alignment comes first, so every array and the currents below are built from the same
            // aligned data and line up element by element with times.
            var aligendSource = calculationSource.AlignMotorCurrentCalculationSource(cycleTime, times);
            var beginningVelocities = aligendSource.BeginningVelocities.ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorSideBeginningVelocity);
            var endVelocities = aligendSource.EndVelocities.ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorSideEndVelocity);
            var outputTorquesOrThrusts = aligendSource.OutputTorquesOrThrusts.ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorOutputTorque);
            var coilResistance = aligendSource.MotorInfo.CoilResistance.ToCalcValue<V, VA>(CalcItemProperties.MotorCoilResistance);
            // Currents come from the aligned source with the same times, so they match the torque
            // and velocity arrays in length and order.
            var currents = aligendSource.CalculateMotorCurrents<V, VA, A, AA>(times);

            // Beginning and end power share the same torques, resistance and currents. Only the
            // velocity array differs between the two calls.
            BeginningInstantaneousPower = MultiAxisCalc.CalculateInstantaneousPowers<V, VA, A, AA>(beginningVelocities,outputTorquesOrThrusts,coilResistance,currents,
              CalcItemProperties.BeginningInstantaneousPower);
            EndInstantaneousPower = MultiAxisCalc.CalculateInstantaneousPowers<V, VA, A, AA>(endVelocities,outputTorquesOrThrusts,coilResistance,currents,
              CalcItemProperties.EndInstantaneousPower);
            // AmpInfo is read from the unaligned source, since alignment is only needed for the
            // time-based arrays.
            AmpInfo = calculationSource.AmpInfo;
        }

        /// <summary>
        ///　モーター毎に求めてあったMotorPowerResultsをもとに、MotorPowerResultsを作るコンストラクタ
        /// </summary>
        internal MotorPowerResults(IEnumerable<MotorPowerResults<V, VA, A, AA>> motorPowerResults)
        {
            // The sequence is enumerated here, again below and in ExtractMaxAmpInfo, so a lazy
            // sequence is evaluated up to three times.
            BeginningInstantaneousPower = MultiAxisCalc.CalculateTotalInstantaneousPowers<V, VA, A, AA>(motorPowerResults.Select(results => results.BeginningInstantaneousPower),
              CalcItemProperties.NotCommonTotalBeginningInstantaneousPower);
            EndInstantaneousPower = MultiAxisCalc.CalculateTotalInstantaneousPowers<V, VA, A, AA>(motorPowerResults.Select(results => results.EndInstantaneousPower),
              CalcItemProperties.NotCommonTotalEndInstantaneousPower);
            AmpInfo = ExtractMaxAmpInfo(motorPowerResults);

        }

        /// <summary>
        ///  次工程開始時の電力
        /// </summary>
        internal CalcArray<V, VA, A, AA> BeginningInstantaneousPower { get; }

        /// <summary>
        ///  前工程終了時の電力
        /// </summary>
        internal CalcArray<V, VA, A, AA> EndInstantaneousPower { get; }

        /// <summary>
        /// 最も大きな電力を出力するアンプの計算に必要な情報
        /// </summary>
        internal AmpInfo AmpInfo { get; }

        /// <summary>
        /// 最も大きな電力を出力するアンプを取得する
        /// </summary>
        private static AmpInfo ExtractMaxAmpInfo(IEnumerable<MotorPowerResults<V, VA, A, AA>> motorPowerResults)
        {
            // First throws InvalidOperationException on an empty sequence, so every merged group
            // must contain at least one motor.
            var ampInfo = motorPowerResults.First().AmpInfo;
            foreach(var power in motorPowerResults.Skip(1))
            {
                // 出力が大きい方を見つける
                if(ampInfo.Output < power.AmpInfo.Output)
                {
                    // The strict less-than comparison keeps the earlier entry on ties. With
                    // Outputs 400, 750 and 750, the second entry is chosen.
                    ampInfo = power.AmpInfo;
                }
            }
            return ampInfo;
        }

    }
}
