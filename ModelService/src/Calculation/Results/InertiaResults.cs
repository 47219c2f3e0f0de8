/*
 * Works out the largest motor-side load inertia or weight and, for servo drives, the ratio of load
 * to motor inertia or weight, then judges that ratio against a recommended ratio with a
 * ThresholdSetting. In the servo-calc mode, SectionInfoUsedForJudge picks the one segment whose
 * load, set against its speed-dependent recommended ratio, is highest. That segment supplies the
 * load, the recommended ratio and the peak speed used in the NG or warning message. Drives that
 * are not ServoData get no ratio, and EntireResult is read from that absent value.
 */
using Calculation;
using Calculation.History;
using ModelService.Component.Result;
using SyneRia.Core;
using SyneRia.Extensions;
using BrareTraService.Localization;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Calculation.Results
{
    class InertiaResults<V, VA, A, AA> : IResults
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        internal InertiaResults(IDriveData<V, VA> drive, MotorSideResults<V, VA, A, AA> motorSide, ThresholdSetting threshold
            , Option<CalcHistory> calcHistory)
        {
            // This is assigned first because CreateHistory, run through calcHistory.Do on the next
            // line, reads it, and the non-servo-calc branch divides by it.
            MaxLoadInertiaOrWeight = MachineryDynamicsCalc.MaxLoadInertiaOrWeight<V, VA, A, AA>(motorSide.LoadInertiasOrWeights, drive.IsLinear);

            calcHistory.Do(CreateHistory);

            if (drive is ServoData<V, VA> servo)
            {
                if (servo.IsServoCalc)
                {
                    var sectionInfo = new SectionInfoUsedForJudge(motorSide, servo);

                    // The ratio uses the load of the section SectionInfoUsedForJudge chose, not
                    // MaxLoadInertiaOrWeight, so a lighter section at high speed can set the
                    // judged ratio.
                    var inertiaOrWeightRatio = MachineryDynamicsCalc.InertiaOrWeightRatio<V, VA>(
                        drive.MotorInertia, sectionInfo.MotorSideLoadInertiaOrTotalLoadMassUsedForJudge.ToCalcValue<V, VA>(CalcItemProperties.None)
                        , drive.IsLinear);
                    InertiaOrWeightRatioWithResult = GetInertiaRatioResults(inertiaOrWeightRatio, threshold
                        , sectionInfo.InertiaOrMassRatioUsedForJudge, servo.UseReducer);

                    calcHistory.Do(history =>
                    {
                        history.AddSymbols(sectionInfo.InertiaOrMassRatioUsedForJudge.ToCalcValue<V, VA>(CalcItemProperties.RecommendedInertiaRatio(servo.IsLinear, servo.IsSelectedPartnerGear)));
                        history.AddCalcs(InertiaOrWeightRatioWithResult);
                    });

                    // InertiaOrWeightNgSpeed is assigned only in this branch and keeps its default
                    // elsewhere.
                    InertiaOrWeightNgSpeed = ToNgSpeed(sectionInfo.MaxSpeedOfSectionUsedForJudge, servo.IsLinear);
                }
                else
                {
                    // Without servo calc, the overall maximum load is set against the fixed
                    // RecommendedInertiaRatio of the servo.
                    var inertiaOrWeightRatio = MachineryDynamicsCalc
                        .InertiaOrWeightRatio<V, VA>(drive.MotorInertia, MaxLoadInertiaOrWeight, drive.IsLinear);
                    InertiaOrWeightRatioWithResult = GetInertiaRatioResults(inertiaOrWeightRatio, threshold
                        , servo.RecommendedInertiaRatio.ToDecimal(), servo.UseReducer);

                    calcHistory.Do(history =>
                    {
                        history.AddSymbols(servo.RecommendedInertiaRatio);
                        history.AddCalcs(InertiaOrWeightRatioWithResult);
                    });
                }
            }
            else
            {
                InertiaOrWeightRatioWithResult = Option<CalcValueWithResult<V, VA>>.None;
            }
        }

        public Result EntireResult => InertiaOrWeightRatioWithResult.GetResult();

        internal CalcValue<V, VA> MaxLoadInertiaOrWeight { get; }
        internal Option<CalcValueWithResult<V, VA>> InertiaOrWeightRatioWithResult { get; }
        internal string InertiaOrWeightNgSpeed { get; }

        /// <summary>
        /// Linear speeds are rounded and given an m/s suffix. Rotary speeds go through
        /// ConvertRadsToRpm before rounding and get an r/min suffix.
        /// </summary>
        private static string ToNgSpeed(decimal spd, bool isLinear)
        {
            if (isLinear)
            {
                return spd.Round() + "m/s";
            }
            return SyneRia.Math.UnitConvert.ConvertRadsToRpm(spd).Round() + "r/min";
        }

        /// <summary>
        /// The result is forced to Ok only when judgment is disabled and no reducer is used. With a
        /// reducer, threshold.Judge still runs. In both cases the recommended ratio is attached to
        /// the value.
        /// </summary>
        private static Option<CalcValueWithResult<V, VA>> GetInertiaRatioResults(CalcValue<V, VA> inertiaOrWeightRatio, ThresholdSetting threshold, decimal recommendedInertiaRatio, bool useReducer)
        {
            if (threshold.IsDisableJudgmentChecked && !useReducer)
            {
                return inertiaOrWeightRatio.AddResult(Result.Ok, recommendedInertiaRatio).AsOption();
            }

            return inertiaOrWeightRatio.AddResult(threshold.Judge(inertiaOrWeightRatio.ToDecimal(), recommendedInertiaRatio), recommendedInertiaRatio).AsOption() ;
        }
        
        /// <summary>
        /// Returns empty when there is no ratio or its result is neither Ng nor Warning. Otherwise
        /// it fills the localized cause text with InertiaOrWeightNgSpeed.
        /// </summary>
        public string GetInertiaRatioMessageOption()
        {
            var op = InertiaOrWeightRatioWithResult;
            return op.Match(
                () => string.Empty,
                v =>
                {
                    if (v.Result == Result.Ng)
                        return TranslateKeyFormter.ConvertArgumentFormat(
                            TranslateKeyFormter.ToTransOption("CauseVelocityNg"), InertiaOrWeightNgSpeed);
                    if (v.Result == Result.Warning)
                        return TranslateKeyFormter.ConvertArgumentFormat(
                            TranslateKeyFormter.ToTransOption("CauseVelocityWarning"), InertiaOrWeightNgSpeed);
                    return string.Empty;
                });
        }

        private void CreateHistory(CalcHistory history)
        {
            history.AddCalcs(MaxLoadInertiaOrWeight);
        }

        /// <summary>
        /// Scores each segment as load ÷ motor inertia ÷ recommended ratio for that segment's peak
        /// speed, and keeps the data of the highest-scoring segment.
        /// </summary>
        class SectionInfoUsedForJudge
        {
            public SectionInfoUsedForJudge(MotorSideResults<V, VA, A, AA> motorSide, ServoData<V, VA> servo)
            {
                var sectionMaxSpeeds = new List<decimal>();
                var recommendedInertiaRatios = new List<decimal>();
                var reflectedLoadInertiaOrReflectedWeights = new List<decimal>();
                // Starting at 0 means ties keep the earliest segment. The indexing after the loop
                // expects at least one segment.
                int maxIndex = 0;

                // EndVelocities and LoadInertiasOrWeights are indexed with the same i, so they
                // need at least as many entries as BeginningVelocities.
                for (var i = 0; i < motorSide.BeginningVelocities.Count; i++)
                {
                    // A segment's peak speed is the larger magnitude of its start and end
                    // velocity, so the direction of motion is ignored.
                    sectionMaxSpeeds.Add(CalcValue<V, VA>.Max(motorSide.BeginningVelocities[i].Abs()
                        , motorSide.EndVelocities[i].Abs()).ToDecimal());
                    recommendedInertiaRatios.Add(servo.GetRecommendedInertiaOrMassRatio(sectionMaxSpeeds[i]));
                    // Example: with motor inertia 10, load 30 at recommended ratio 5 scores 0.6,
                    // while load 20 at ratio 2 scores 1.0, so the lighter segment wins. A zero
                    // motor inertia or recommended ratio throws DivideByZeroException in decimal
                    // division.
                    reflectedLoadInertiaOrReflectedWeights.Add(motorSide.LoadInertiasOrWeights[i].ToDecimal() / servo.MotorInertia.ToDecimal() / recommendedInertiaRatios[i]);
                    // The strict less-than keeps the first segment on equal scores.
                    if (reflectedLoadInertiaOrReflectedWeights[maxIndex] < reflectedLoadInertiaOrReflectedWeights[i])
                        maxIndex = i;
                }

                MaxSpeedOfSectionUsedForJudge = sectionMaxSpeeds[maxIndex];
                InertiaOrMassRatioUsedForJudge = recommendedInertiaRatios[maxIndex];
                MotorSideLoadInertiaOrTotalLoadMassUsedForJudge = motorSide.LoadInertiasOrWeights[maxIndex].ToDecimal();
            }

            internal decimal MaxSpeedOfSectionUsedForJudge { get; }

            internal decimal InertiaOrMassRatioUsedForJudge { get; }

            internal decimal MotorSideLoadInertiaOrTotalLoadMassUsedForJudge { get; }
        }
    }
}
