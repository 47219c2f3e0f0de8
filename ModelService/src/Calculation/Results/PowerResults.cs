/*
 * Computes per-segment output power from motor-side average velocity and output torque or thrust,
 * then per-segment driving energy from the segment times. For candidates that are not linear
 * servos, it also derives average power over totalTime and an output rate against rated output.
 * For ServoData drives, it judges the average power with a restriction setting built from
 * reduceRating. EntireResult comes from that judged rate, which stays None in the other cases.
 */
using Calculation;
using Calculation.History;
using ModelService.Component;
using ModelService.Component.Result;
using SyneRia.Extensions;
using SyneRia.Core;
using System.Collections.Generic;

namespace ModelService.Calculation.Results
{
    internal class PowerResults<V, VA, A, AA> : IResults
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        internal PowerResults(MotorizeAxisKeyAbs candidate, IDriveData<V, VA> drive, CalcArray<V, VA, A, AA> times, CalcValue<V, VA> totalTime
            , MotorSideResults<V, VA, A, AA> motorSide, ThresholdSetting threshold, Option<CalcHistory> calcHistory
            , Option<ReduceRatingValues> reduceRating)
        {
            OutputPowersOfSegment = ElectromagnetismCalc.OutputPowersOfSegment<V, VA, A, AA>(motorSide.AverageVelocities, motorSide.OutputTorquesOrThrusts);
            DrivingEnergies = ElectromagnetismCalc.DrivingEnergies<V, VA, A, AA>(times, OutputPowersOfSegment);

            if (!candidate.IsLinearSv())
            {
                AveragePower = ElectromagnetismCalc.MotorOutput<V, VA, A, AA>(totalTime, DrivingEnergies).AsOption();

                MotorOutputRates = AveragePower.Select(averagePower =>
                    ElectromagnetismCalc.MotorOutputRate<V, VA>(drive.MotorRatedOutput, averagePower));

                if (drive is ServoData<V, VA> servo)
                {
                    // With no restriction setting, IsValidNgThreshold is true. It stays false
                    // whenever this block does not run.
                    var restrictionSetting = threshold.CreateRestrictionSetting(reduceRating.GetLoadTrqJudgeVal(candidate));
                    IsValidNgThreshold = restrictionSetting.Match(()=>true, v =>v.IsValidNgThreshold);
                    // SelectMany yields a value only when both the rate and the average power
                    // exist. The judgment compares raw average power with rated output and
                    // attaches the constant 100.
                    MotorOutputRateWithResult = MotorOutputRates.SelectMany(rate => AveragePower,
                        (rate, averagePower) => rate.AddResult(threshold.Judge(averagePower.ToDecimal(), drive.MotorRatedOutput.ToDecimal(), restrictionSetting), new decimal(100)));
                }
            }

            calcHistory.Do(history =>
            {
                if (!candidate.IsLinearSv())
                {
                    history.AddSymbols(drive.MotorRatedOutput);
                }
                history.AddCalcs(
                    OutputPowersOfSegment
                    , DrivingEnergies);
                history.AddCalcs(AveragePower);
                // Servo drives record the judged rate, and other drives record the plain rate. For
                // linear servos both are None.
                if(drive is ServoData<V,VA>){
                    history.AddCalcs(MotorOutputRateWithResult);
                }else{
                    history.AddCalcs(MotorOutputRates);
                }
            });
        }

        public Result EntireResult => MotorOutputRateWithResult.GetResult();

        internal CalcArray<V, VA, A, AA> OutputPowersOfSegment { get; }
        internal CalcArray<V, VA, A, AA> DrivingEnergies { get; }
        internal Option<CalcValue<V, VA>> AveragePower { get; }
        Option<CalcValue<V, VA>> MotorOutputRates { get; }
        internal Option<CalcValueWithResult<V, VA>> MotorOutputRateWithResult { get; }
        internal bool IsValidNgThreshold { get; }
    }
}
