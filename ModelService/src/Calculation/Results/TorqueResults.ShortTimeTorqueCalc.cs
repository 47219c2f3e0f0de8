using System.Collections.Generic;
using System.Linq;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Result;
using Calculation;
using Calculation.History;
using SyneRia.Core;

namespace ModelService.Calculation.Results
{
    /// <summary>
    /// トルクの計算結果（一時的最大入力トルクの算出）。
    /// </summary>
    partial class TorqueResults<V, VA, A, AA>
    {
        /// <summary>
        /// 一時的最大入力トルクの算出クラス
        /// </summary>
        public partial class ShortTimeTorqueCalc
        {
            /// <summary>
            /// Compares the motor torque of each segment with the short-time maximum torque the
            /// motor has at the segment's start and end speed (for an inverter, the regenerative
            /// torque of the option in regenerating segments); the tightest segment gives the rate.
            /// No check is made when the speed rate is already Ng.
            /// </summary>
            /// <param name="candidate">部品候補</param>
            /// <param name="drive">駆動計算データ</param>
            /// <param name="option">インバーター回生計算オプション（なければ null）</param>
            /// <param name="motorSide">モータ側目標の計算結果</param>
            /// <param name="peakLoadRateThreshold">ピーク負荷率の判定閾値</param>
            /// <param name="maxValueOfPeakLoadRate">ピーク負荷率の表示上限</param>
            /// <param name="speedRateResult">回転速度の判定結果</param>
            /// <param name="calcHistory">計算履歴</param>
            public ShortTimeTorqueCalc(MotorizeAxisKeyAbs candidate
                , IDriveData<V, VA> drive
                , RegenerativeOption option
                , MotorSideResults<V, VA, A, AA> motorSide
                , ThresholdSetting peakLoadRateThreshold
                , decimal maxValueOfPeakLoadRate
                , Result speedRateResult
                , Option<CalcHistory> calcHistory)
            {
                this.ShortTimeMaxTorqueOrThrustRateWithResult = Option<CalcValueWithResult<V, VA>>.None;
                this.RegenerativeTorqueWithResult = Option<CalcValueWithResult<V, VA>>.None;
                this.NgSpeed = string.Empty;
                this.IsOverGearTrqLimit = IsOverGearTorqueLimit(candidate, motorSide);

                if (speedRateResult == Result.Ng)
                {
                    return;
                }

                var trqs = motorSide.OutputTorquesOrThrusts;
                var beginningTrqs = GetShortTimeTorques(candidate, trqs, motorSide.AverageVelocities, motorSide.BeginningVelocities, option, CalcItemProperties.ShortTimeBeginningTorque);
                var endTrqs = GetShortTimeTorques(candidate, trqs, motorSide.AverageVelocities, motorSide.EndVelocities, option, CalcItemProperties.ShortTimeEndTorque);

                var rates = GetRates(candidate, motorSide, peakLoadRateThreshold, beginningTrqs, endTrqs).ToList();
                if (rates.Any())
                {
                    var max = rates.OrderByDescending(r => r.ShortTimeRate.ToDecimal()).First();
                    this.ShortTimeMaxTorqueOrThrustRateWithResult = AddRateResult(max.ShortTimeRate, peakLoadRateThreshold, maxValueOfPeakLoadRate).AsOption();
                    this.NgSpeed = max.Nv.Return(v => ToNgSpeed(v.ToDecimal(), drive.IsLinear), string.Empty);
                }

                // An inverter with a regenerative option is also judged on its regenerating
                // segments alone, against the option's regenerative torque; the other segments
                // are set to 0 so that they are skipped.
                var invKey = candidate as MotorizeKeyInverter;
                if (invKey != null && !invKey.IsSsvSelect && option != null)
                {
                    var regenerating = Enumerable.Range(0, trqs.Count).Select(i => (trqs[i] * motorSide.AverageVelocities[i]) < 0).ToList();
                    var regeneBeginningTrqs = Enumerable.Range(0, beginningTrqs.Count).Select(i => regenerating[i] ? beginningTrqs[i].ToDecimal() : 0m).ToCalcArray<V, VA, A, AA>(CalcItemProperties.ShortTimeBeginningTorque);
                    var regeneEndTrqs = Enumerable.Range(0, endTrqs.Count).Select(i => regenerating[i] ? endTrqs[i].ToDecimal() : 0m).ToCalcArray<V, VA, A, AA>(CalcItemProperties.ShortTimeEndTorque);
                    var regeneRates = GetResultShortTimeTorqueRate(candidate, motorSide, peakLoadRateThreshold, regeneBeginningTrqs, regeneEndTrqs).ToList();
                    if (regeneRates.Any())
                    {
                        var max = regeneRates.OrderByDescending(r => r.ShortTimeRate.ToDecimal()).First();
                        this.RegenerativeTorqueWithResult = AddRateResult(max.ShortTimeRate, peakLoadRateThreshold, maxValueOfPeakLoadRate).AsOption();
                    }
                }

                calcHistory.Do(history =>
                {
                    history.AddCalcs(beginningTrqs);
                    history.AddCalcs(endTrqs);
                    history.AddCalcs(this.ShortTimeMaxTorqueOrThrustRateWithResult);
                    history.AddCalcs(this.RegenerativeTorqueWithResult);
                });
            }

            /// <summary>
            /// Inverter segments go through GetResultShortTimeTorqueRate, which may take the
            /// induction motor's torque at the start speed; other segments are rated as given.
            /// Segments where either short-time torque is 0 or less are skipped.
            /// </summary>
            private static IEnumerable<ShortTimeRateResult> GetRates(MotorizeAxisKeyAbs candidate
                , MotorSideResults<V, VA, A, AA> motorSide
                , ThresholdSetting peakLoadRateThreshold
                , CalcArray<V, VA, A, AA> beginningTrqs, CalcArray<V, VA, A, AA> endTrqs)
            {
                if (candidate is MotorizeKeyInverter)
                {
                    return GetResultShortTimeTorqueRate(candidate, motorSide, peakLoadRateThreshold, beginningTrqs, endTrqs);
                }

                return Enumerable.Range(0, beginningTrqs.Count)
                    .Where(i => beginningTrqs[i] > 0 && endTrqs[i] > 0)
                    .Select(i =>
                    {
                        var beginVelo = motorSide.BeginningVelocities[i].Abs();
                        var endVelo = motorSide.EndVelocities[i].Abs();
                        var trq = motorSide.OutputTorquesOrThrusts[i].Abs();
                        return new ShortTimeRateResult(beginningTrqs[i], endTrqs[i], trq, GetNgSpeed(beginningTrqs[i], endTrqs[i], trq, beginVelo, endVelo));
                    });
            }

            /// <summary>
            /// The rate is judged against 100% and shown up to the peak load rate's upper value.
            /// </summary>
            private static CalcValueWithResult<V, VA> AddRateResult(CalcValue<V, VA> rate, ThresholdSetting threshold, decimal maxValue)
            {
                return CalcValueWithResultHelper.AddResult(rate, threshold.Judge(rate.ToDecimal(), 100), maxValue);
            }

            /// <summary>
            /// True when the servo motor has a gear reducer whose series limits the maximum torque
            /// (MaxTrqLimit, in percent of the rated torque) and a segment's motor torque exceeds
            /// that limit.
            /// </summary>
            private static bool IsOverGearTorqueLimit(MotorizeAxisKeyAbs candidate, MotorSideResults<V, VA, A, AA> motorSide)
            {
                var motorInfo = candidate.MotorInfo as RotateMotorInfo;
                if (motorInfo == null || candidate.ReducerType == ReducerType.None || motorInfo.ReducerSerieses == null)
                {
                    return false;
                }

                var reducerSeries = motorInfo.ReducerSerieses.FirstOrDefault(rs => rs.ReducerType == candidate.ReducerType);
                if (reducerSeries == null || reducerSeries.MaxTrqLimit <= 0)
                {
                    return false;
                }

                var limit = motorInfo.RatedTorque * reducerSeries.MaxTrqLimit / 100m;
                return motorSide.OutputTorquesOrThrusts.Any(trq => trq.Abs().ToDecimal() > limit);
            }
        }
    }
}
