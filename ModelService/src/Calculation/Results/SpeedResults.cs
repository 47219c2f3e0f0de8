/*
 * Computes a drive's peak motor speed from the motor-side beginning and end velocities, then its
 * rate against the drive's MotorMaxSpeed, judged against a maximum threshold. The five-argument
 * constructor also computes the minimum speed and its rate, judged against a minimum threshold,
 * but only when the drive has a MotorMinSpeed. Inputs and results are recorded in the calculation
 * history when one is given. EntireResult combines the max and min judgements.
 */
using System.Collections.Generic;

using ModelService.Component.Result;
using SyneRia.Core;
using Calculation;
using Calculation.History;

namespace ModelService.Calculation.Results
{
    internal class SpeedResults<V, VA, A, AA> : IResults where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
    {
        internal CalcValue<V, VA> MaxSpeed { get; }
        internal CalcValueWithResult<V, VA> MaxSpeedRateWithResult { get; }
        internal Option<CalcValue<V, VA>> MinSpeed { get; }
        /// <summary>
        /// Falls back to a zero value when no minimum speed was computed.
        /// </summary>
        internal CalcValue<V, VA> MinSpeedResult => MinSpeed.GetOr(() => (CalcValue<V, VA>)0);
        internal Option<CalcValueWithResult<V, VA>> MinSpeedRateWithResult { get; }

        internal SpeedResults(IDriveData<V, VA> drive, MotorSideResults<V, VA, A, AA> motorSide, ThresholdSetting thresholdMax, Option<CalcHistory> calcHistory)
        {
            // Min results start as None, so the max-only constructor leaves them empty; the
            // chained constructor overwrites them afterwards.
            this.MinSpeed = Option<CalcValue<V, VA>>.None;
            this.MinSpeedRateWithResult = Option<CalcValueWithResult<V, VA>>.None;

            // 最大回転数
            this.MaxSpeed
                = MachineryDynamicsCalc.MaxMotorSpeed<V, VA, A, AA>(motorSide.BeginningVelocities, motorSide.EndVelocities, drive.IsLinear);

            // 最大回転数の定格回転数に対する比
            var maxSpeedRate = MachineryDynamicsCalc.MaxSpeedRate<V, VA>(drive.MotorMaxSpeed, this.MaxSpeed, drive.IsLinear);
            // maxSpeedRate depends on MaxSpeed, so MaxSpeed must be assigned first.
            this.MaxSpeedRateWithResult = CalcValueWithResultHelper.AddResult(maxSpeedRate, thresholdMax);

            calcHistory.Do(history =>
            {
                history.AddSymbols(drive.MotorMaxSpeed);
                history.AddCalcs(this.MaxSpeed, this.MaxSpeedRateWithResult);
            });
        }

        /// <summary>
        /// Runs the max-speed constructor first, so MaxSpeed and its history entries exist before
        /// the min values are added.
        /// </summary>
        internal SpeedResults(IDriveData<V, VA> drive, MotorSideResults<V, VA, A, AA> motorSide, ThresholdSetting thresholdMax, ThresholdSetting thresholdMin, Option<CalcHistory> calcHistory)
            : this(drive, motorSide, thresholdMax, calcHistory)
        {
            // MinSpeed stays None when the drive has no MotorMinSpeed.
            this.MinSpeed = drive.MotorMinSpeed.Match(() => Option<CalcValue<V, VA>>.None, v =>
                MachineryDynamicsCalc.MinMotorSpeed<V, VA, A, AA>(motorSide.BeginningVelocities, motorSide.EndVelocities));

            // 最小回転数の定格回転数に対する比
            this.MinSpeedRateWithResult = drive.MotorMinSpeed.Match(() => Option<CalcValueWithResult<V, VA>>.None, v =>
                this.BuildMinSpeedRateWithResult(v, thresholdMin));

            drive.MotorMinSpeed.Match(() => { }, v =>
                calcHistory.Do(history =>
                {
                    history.AddSymbols(v);
                    history.AddCalcs(this.MinSpeed);
                    history.AddCalcs(this.MinSpeedRateWithResult);
                    // Requires drive to be an InverterData here; the cast throws otherwise.
                    history.AddSymbols(((InverterData<V, VA>)drive).MotorRatedSpeed);
                }));
        }

        /// <summary>
        /// The min judgement comes from the optional min rate, so a drive without a minimum is
        /// judged on its max rate alongside that option's result.
        /// </summary>
        public Component.Result.Result EntireResult
            => ResultHelper.JudgeResult(
                MaxSpeedRateWithResult.Result,
                this.MinSpeedRateWithResult.GetResult());

        /// <summary>
        /// Reads this.MinSpeed, so it must run after MinSpeed is assigned, as the constructor does.
        /// </summary>
        private Option<CalcValueWithResult<V, VA>> BuildMinSpeedRateWithResult(CalcValue<V, VA> speed, ThresholdSetting thresholdMin)
        {
            var rate = MachineryDynamicsCalc.MinSpeedRate<V, VA>(speed, this.MinSpeed);
            var result = CalcValueWithResultHelper.AddResult(rate, thresholdMin).AsOption();

            return result;
        }
    }
}
