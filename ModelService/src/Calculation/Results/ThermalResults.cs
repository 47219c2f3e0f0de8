/*
 * Evaluates thermal checks for an inverter-driven motor candidate over a sequence of motion rows.
 * The constructor first cuts any row whose speed crosses the candidate's thermal split speed into
 * two segments. It then runs every calculation on those segments in sequence: torque load rate,
 * motor current, cooling coefficient, equivalent current, electronic thermal time and inverter
 * current load rate. The equivalent current, electronic thermal rate and transistor protection
 * rate each get a threshold judgement. EntireResult combines those three. When a history is
 * supplied, the intermediate arrays and judged values are recorded into it.
 */
using System.Collections.Generic;
using System.Linq;
using Calculation;
using Calculation.History;
using MModel = ModelService.Component.MModel;
using SyneRia.Core;
using SyneRia.Math;
using ModelService.Component;
using ModelService.Calculation;
using ModelService.Component.Result;
using SyneRia.Drawing;

namespace ModelService.Calculation.Results
{
    /// <summary>
    /// All properties are set in the constructor and read-only afterwards.
    /// </summary>
    internal class ThermalResults<V, VA, A, AA> : IResults
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        internal ThermalResults(
            MotorizeKeyInverter candidate,
            InverterData<V, VA> inverter,
            CalcArray<V, VA, A, AA> times,
            IReadOnlyList<bool> isConstant,
            MotorSideResults<V, VA, A, AA> motorSide,
            ThresholdSettings thresholdSettings,
            Option<CalcHistory> calcHistory)
        {
            var split = candidate.ThermalSplitSpeed;
            // The split result is a lazy sequence, so each Select below re-runs the split. Each
            // run yields segments in the same order, so index i of every split array describes the
            // same segment.
            var split2 = SplitCalcArray(
                times,
                motorSide.BeginningVelocities,
                motorSide.EndVelocities,
                motorSide.AverageVelocities,
                motorSide.OutputTorquesOrThrusts,
                isConstant, split);
            var splitTimes = new CalcArray<V, VA, A, AA>(split2.Select(s => s.Time));
            var splitBegins = new CalcArray<V, VA, A, AA>(split2.Select(s => s.Begin));
            var splitEnds = new CalcArray<V, VA, A, AA>(split2.Select(s => s.End));
            var splitAves = new CalcArray<V, VA, A, AA>(split2.Select(s => s.Ave));
            var splitTrqs = new CalcArray<V, VA, A, AA>(split2.Select(s => s.Trq));
            var splitIsConstant = split2.Select(s => s.IsConstant).ToList();

            //トルク負荷率の表示機能
            TorqueLoadRate = ElectromagnetismCalc.TorqueLoadRate(splitTrqs, splitIsConstant, splitAves, inverter.MotorRatedTorque, inverter.MotorRatedSpeed);

            //モータ電流値の表示機能
            MotorCurrentValues = ElectromagnetismCalc.MotorCurrentValue(
                TorqueLoadRate,
                splitBegins,
                splitEnds,
                splitAves,
                inverter.MotorRatedSpeed,
                candidate.GetMotorCurrentFeature);

            //冷却係数の表示機能
            var coolCoefs = ElectromagnetismCalc.MotorCoolCoef(splitAves, candidate.GetCoolCoef);
            //モータ平均損失相当電流実効値
            var equivTmp = ElectromagnetismCalc.MotorEquivalentCurrent(MotorCurrentValues, coolCoefs, splitTimes);
            // The equivalent current combines per-segment motor currents, cooling coefficients and
            // segment times.
            MotorEquivalentCurrentWithResult = CalcValueWithResultHelper.AddResult(equivTmp, thresholdSettings.MotorEquivalentCurrentRate, 100m, 100m);

            //電子サーマル時間の表示機能
            var aveSpeeds = splitAves.Select(aveSpeed => candidate.GetElectThermalFeature(aveSpeed.ToDecimal()));
            // Each segment's thermal time comes from its current and the candidate's thermal
            // feature at that segment's average speed.
            ElectricThermalTimes = ElectromagnetismCalc.ElectricThermalTime(MotorCurrentValues, aveSpeeds);
            // For each segment the rate is its time as a percentage of its thermal time, and the
            // worst segment is kept. A segment with a non-positive thermal time counts as 0. For
            // example, 2 s against a 40 s thermal time gives 5.
            var electricThermal = CalcValueExtensions.ToCalcValue(
                ElectricThermalTimes.Zip(splitTimes, (thermalTime, time) => thermalTime <= 0 ? 0 : time / thermalTime * 100).Max(),
                CalcItemProperties.ElectricRate);
            ElectricThermalWithResult = CalcValueWithResultHelper.AddResult(electricThermal, thresholdSettings.ElectronicThermalRate, 100m, 100m);

            //インバータ定格電流負荷率と表示機能
            TransistorProtectedThermals = ElectromagnetismCalc.InvRatedCurrentLoadRate(
                MotorCurrentValues,
                inverter.MotorRatedCurrent.ToDecimal(),
                inverter.DriveRatedCurrent.ToDecimal());
            // The highest inverter load rate over all segments is the one compared with the
            // candidate's transistor protection value.
            var invCurValue = TransistorProtectedThermals.Max();
            var tpc = candidate.TransistorProtectedValue.ToCalcValue<V, VA>(CalcItemProperties.TransistorProtectionThermal);
            TransistorProtectedThermalWithResult = CalcValueWithResultHelper.AddResult(
                ElectromagnetismCalc.TransistorRate(invCurValue, tpc),
                thresholdSettings.InvCurrentLoadRate,
                100m, 100m);

            // Recording happens only when a history is supplied and does not change any computed
            // value.
            Option.Do(calcHistory, history =>
            {
                // トルク負荷率の履歴追加
                history.AddCalcs(TorqueLoadRate, MotorCurrentValues, coolCoefs, MotorEquivalentCurrentWithResult);
                history.AddCalcs(ElectricThermalTimes, ElectricThermalWithResult);
                history.AddCalcs(TransistorProtectedThermals, TransistorProtectedThermalWithResult);
            });
        }
        public Result EntireResult
        {
            get
            {
                // The three judged values feed a single overall result.
                Result?[] results = { MotorEquivalentCurrentWithResult.Result, ElectricThermalWithResult.Result, TransistorProtectedThermalWithResult.Result };
                return ResultHelper.JudgeResult(results);
            }
        }

        internal CalcArray<V, VA, A, AA> TorqueLoadRate { get; }
        internal CalcArray<V, VA, A, AA> MotorCurrentValues { get; }

        internal CalcValueWithResult<V, VA> MotorEquivalentCurrentWithResult { get; }
        internal CalcArray<V, VA, A, AA> ElectricThermalTimes { get; }
        internal CalcValueWithResult<V, VA> ElectricThermalWithResult { get; }
        internal CalcArray<V, VA, A, AA> TransistorProtectedThermals { get; }
        internal CalcValueWithResult<V, VA> TransistorProtectedThermalWithResult { get; }

        /// <summary>
        /// Walks the rows by position, so every array must have at least as many entries as
        /// isConstants. Rows not crossed by the split speed are yielded unchanged. A crossed row
        /// yields two segments that keep the row's torque and constant flag.
        /// </summary>
        static IEnumerable<SplitCalcValue>
            SplitCalcArray(CalcArray<V, VA, A, AA> times,
                           CalcArray<V, VA, A, AA> begins,
                           CalcArray<V, VA, A, AA> ends,
                           CalcArray<V, VA, A, AA> aves,
                           CalcArray<V, VA, A, AA> trqs,
                           IEnumerable<bool> isConstants,
                           decimal split = 0)
        {
            var i = 0;
            foreach (var isConstant in isConstants)
            {
                var begin = begins[i];
                var end = ends[i];
                var time = times[i];
                var ave = aves[i];
                var trq = trqs[i];
                // Taking the sign of the average speed mirrors the split speed for motion in the
                // negative direction. A zero average gives a split speed of 0.
                var splitSpeed = split * ave.Sign();
                // A row is split only when the split speed lies strictly between begin and end, in
                // either direction. It must also not be within calculation tolerance of either
                // end, which avoids near-zero-length segments.
                if (((begin < splitSpeed && splitSpeed < end) ||
                     (end < splitSpeed && splitSpeed < begin)) &&
                    !CalcTolerance.ToleranceValueOrNotForCalc(
                        begin.ToDecimal(),
                        splitSpeed.ToDecimal()) &&
                    !CalcTolerance.ToleranceValueOrNotForCalc(
                        end.ToDecimal(),
                        splitSpeed.ToDecimal()))
                {
                    // The first segment's time is read off the straight line from (begin, 0) to
                    // (end, time) at the split speed. For example, begin 0, end 1000, time 2 and
                    // split 500 give 1 s.
                    var lowerTime = FormulaOfStraightLine.CalculateY(
                        new PointM(begin.ToDecimal(), decimal.Zero),
                        new PointM(end.ToDecimal(), time.ToDecimal()),
                        splitSpeed.ToDecimal());
                    // The second segment takes the rest of the row's time, so the two segment
                    // times add up to the original time.
                    var upperTime = time - lowerTime;
                    // The first segment runs from begin to the split speed, with the midpoint as
                    // its average; in the example that is 250.
                    yield return new SplitCalcValue(
                        lowerTime,
                        begin,
                        splitSpeed,
                        (begin + splitSpeed) / 2,
                        trq,
                        isConstant);
                    // The second segment runs from the split speed to end; in the example its
                    // average is 750.
                    yield return new SplitCalcValue(
                        upperTime,
                        splitSpeed,
                        end,
                        (splitSpeed + end) / 2,
                        trq,
                        isConstant);
                }
                else
                {
                    yield return new SplitCalcValue(
                        time,
                        begin,
                        end,
                        ave,
                        trq,
                        isConstant);
                }
                i++;
            }
        }

        /// <summary>
        /// One motion segment after splitting: its duration, begin, end and average speeds, torque,
        /// and constant-speed flag.
        /// </summary>
        internal struct SplitCalcValue
        {
            public SplitCalcValue(
                CalcValue<V, VA> time,
                CalcValue<V, VA> begin,
                CalcValue<V, VA> end,
                CalcValue<V, VA> ave,
                CalcValue<V, VA> trq,
                bool isConstant)
            {
                Time = time;
                Begin = begin;
                End = end;
                Ave = ave;
                Trq = trq;
                IsConstant = isConstant;
            }

            public CalcValue<V, VA> Time { get; }
            public CalcValue<V, VA> Begin { get; }
            public CalcValue<V, VA> End { get; }
            public CalcValue<V, VA> Ave { get; }
            public CalcValue<V, VA> Trq { get; }
            public bool IsConstant { get; }
        }
    }
}
