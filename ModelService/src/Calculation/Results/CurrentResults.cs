/*
 * Computes the current effective load rate of a servo motor candidate and pairs it with a
 * threshold judgement. The constructor first builds an optional restriction setting from the
 * threshold settings and a load-torque judge value taken from the reduced rating and the
 * candidate. It then passes that setting into the static calculation. The calculation branches on
 * the motor info type. Rotary motors with torque maximization get an effective current from one of
 * two formulas, which is then rated against the servo's rated current. Linear motors using the
 * Table type get their rate straight from series data. Every other motor gives no value.
 */
using System.Collections.Generic;
using Calculation;
using SyneRia.Core;
using ModelService.Component;
using MModel = ModelService.Component.MModel;
using Calculation.History;
using ModelService.Component.Result;

namespace ModelService.Calculation.Results
{
    /// <summary>
    /// Set once by the constructor and read only afterwards, so EntireResult always reflects the
    /// values computed there.
    /// </summary>
    internal struct CurrentResults<V, VA, A, AA> : IResults
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        internal CurrentResults(
            MotorizeKeyServo candidate,
            ServoData<V, VA> servo,
            CalcArray<V, VA, A, AA> times,
            CalcValue<V, VA> totalTime,
            MotorSideResults<V, VA, A, AA> motorSide,
            ThresholdSetting threshold,
            Option<ReduceRatingValues> reduceRating)
        {
            // The restriction setting is optional and is shared by the NG-threshold flag and the
            // judgement inside the calculation.
            var restrictionSetting = threshold.CreateRestrictionSetting(
                RestrictionSettingHelper.GetLoadTrqJudgeVal(reduceRating, candidate));

            // With no restriction setting the NG threshold counts as valid, so the flag is true by
            // default.
            IsValidNgThreshold = restrictionSetting.Match(
                () => true,
                v => v.IsValidNgThreshold);

            // 電流実効負荷率算出
            CurrentEffectiveLoadRateWithResult = CalculateCurrentEffectiveLoadRate(
                candidate, servo, times, totalTime, motorSide, threshold, restrictionSetting);
        }

        /// <summary>
        /// Delegates to the helper on the optional value; a motor type with no current check yields
        /// None here.
        /// </summary>
        public Result EntireResult
        {
            get
            {
                return CalcValueWithResultHelper.GetResult(CurrentEffectiveLoadRateWithResult);
            }
        }

        /// <summary>
        /// None for motor types outside the two handled branches, and for Detail motors lacking
        /// calculation info.
        /// </summary>
        internal Option<CalcValueWithResult<V, VA>> CurrentEffectiveLoadRateWithResult { get; }
        internal bool IsValidNgThreshold { get; }

        /// <summary>
        /// 電流実効負荷率算出
        /// </summary>
        /// <param name="candidate">モータキー</param>
        /// <param name="servo">サーボ定格</param>
        /// <param name="times">各行モーションの時間</param>
        /// <param name="totalTime">全行モーションの周期時間</param>
        /// <param name="motorSide">モータ側結果</param>
        /// <param name="threshold">判定閾値設定</param>
        /// <param name="restrictionSetting">制約設定項目</param>
        /// <returns>電流実効負荷率</returns>
        static Option<CalcValueWithResult<V, VA>> CalculateCurrentEffectiveLoadRate(
            MotorizeKeyServo candidate,
            ServoData<V, VA> servo,
            CalcArray<V, VA, A, AA> times,
            CalcValue<V, VA> totalTime,
            MotorSideResults<V, VA, A, AA> motorSide,
            ThresholdSetting threshold,
            Option<RestrictionSetting> restrictionSetting)
        {
            switch (candidate.MotorInfo)
            {
                // Only rotary motors with torque maximization enabled are handled here. The stored
                // value is the load rate against the servo's rated current. The judgement,
                // however, compares the effective current itself with the motor's rated current.
                case MModel.RotateMotorInfo rotateMotorInfo when rotateMotorInfo.IsTorqueMaximization:
                    // 最大トルク10％以内の有効電流 の計算式によって分岐する
                    CalcValue<V, VA> effectiveCurrent;
                    switch (rotateMotorInfo.CurrentCalculationType)
                    {
                        // The Old formula works from the torque-maximization coefficient and the
                        // two d-axis speed figures instead of electrical constants.
                        case MModel.CurrentCalculationType.Old:
                            effectiveCurrent = ElectromagnetismCalc.EffectiveCurrent(
                                rotateMotorInfo.RatedTorque,
                                rotateMotorInfo.RatedCurrent,
                                rotateMotorInfo.MaxCurrent,
                                rotateMotorInfo.TorqueMaximizationCoefficient,
                                rotateMotorInfo.DAxisMaxTorqueMaxSpeed,
                                rotateMotorInfo.DAxisTorqueMaxSpeed,
                                totalTime,
                                times,
                                motorSide.BeginningVelocities,
                                motorSide.EndVelocities,
                                motorSide.AverageVelocities,
                                motorSide.OutputTorquesOrThrusts);
                            break;
                        // The Detail formula needs the motor's electrical constants: flux,
                        // resistance, dq inductance, voltage limit and pole pairs.
                        case MModel.CurrentCalculationType.Detail:
                            var detail = rotateMotorInfo.CurrentCalculationInfo.GetOr(() => null);
                            // Missing detail info yields no result at all, rather than a zero
                            // current that would still be judged.
                            if (detail == null)
                                return Option<CalcValueWithResult<V, VA>>.None;
                            effectiveCurrent = ElectromagnetismCalc.EffectiveCurrent(
                                rotateMotorInfo.RatedTorque,
                                rotateMotorInfo.RatedCurrent,
                                rotateMotorInfo.MaxCurrent,
                                detail.InterlinkageFlux,
                                detail.Resistance,
                                detail.DqAxisInductance,
                                detail.VoltageLimit,
                                detail.PolePairs,
                                totalTime,
                                times,
                                motorSide.BeginningVelocities,
                                motorSide.EndVelocities,
                                motorSide.AverageVelocities,
                                motorSide.OutputTorquesOrThrusts);
                            break;
                        // Any other calculation type leaves the effective current at zero, which
                        // is still rated and judged, unlike the missing-detail case.
                        default:
                            effectiveCurrent = CalcValue<V, VA>.Zero;
                            break;
                    }

                    // 電流実効負荷率 を計算する
                    var currentEffectiveLoadRate = ElectromagnetismCalc.CurrentEffectiveLoadRate(
                        servo.MotorRatedCurrent,
                        effectiveCurrent);

                    // 結果表示種別を作成する
                    return CalcValueWithResultHelper
                        .AddResult(
                            currentEffectiveLoadRate,
                            threshold.Judge(effectiveCurrent.ToDecimal(), rotateMotorInfo.RatedCurrent, restrictionSetting),
                            100m)
                        .AsOption();
                // Linear motors qualify only with the Table calculation type. The series supplies
                // the rated values and the lookup functions, passed as delegates. The result is
                // already a rate, so it is judged against 100 rather than against a rated current.
                case MModel.LinearMotorInfo linearMotorInfo
                    when linearMotorInfo.CurrentCalculationType == MModel.CurrentCalculationType.Table:
                    var LmSeries = candidate.MotorSeries as MModel.LinearMotorSeries;

                    // 最大トルク10％以内の有効電流 値算出
                    var tmp = ElectromagnetismCalc.EffectiveCurrentLoadRate(
                        linearMotorInfo.RatedCurrent,
                        LmSeries.IMratedM1,
                        LmSeries.RatedThrustM1,
                        linearMotorInfo.ConnectionNumber,
                        LmSeries.KRI,
                        LmSeries.GetIqRateM1,
                        LmSeries.GetVelocityCross,
                        LmSeries.CalculateIdRateM1,
                        totalTime,
                        times,
                        motorSide.BeginningVelocities,
                        motorSide.EndVelocities,
                        motorSide.AverageVelocities,
                        motorSide.OutputTorquesOrThrusts);

                    // 結果表示種別を作成する
                    return CalcValueWithResultHelper
                        .AddResult(
                            tmp,
                            threshold.Judge(tmp.ToDecimal(), 100m, restrictionSetting),
                            100m)
                        .AsOption();
                // Rotary motors without torque maximization, and linear motors using other
                // calculation types, produce no current result.
                default:
                    return Option<CalcValueWithResult<V, VA>>.None;
            }
        }
    }
}
