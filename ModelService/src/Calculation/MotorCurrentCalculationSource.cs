/*
 * Holds one motor's per-section times, torque or thrust values and velocities, together with its
 * motor and amplifier data, and turns them into motor currents. Create builds an instance from
 * generic calculation results by converting each element to decimal.
 * AlignMotorCurrentCalculationSource resamples the sequences onto a new list of time points and
 * returns a fresh instance. CalculateMotorCurrents then picks a current formula from the motor's
 * type and settings. Instances are not modified after construction, so aligning always yields a
 * new object. The sequences are paired by index with Zip, which stops at the shortest sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calculation;
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component;
using ModelService.Component.MModel;

namespace ModelService.Calculation
{
    public class MotorCurrentCalculationSource
    {
        /// <summary>
        /// Stores the sequences as given, without materializing them; sequences built by Create are
        /// deferred Select queries, so they are evaluated again on every enumeration.
        /// </summary>
        public MotorCurrentCalculationSource(MotorInfoAbs motorInfo, AmpInfo ampInfo, IEnumerable<decimal> times, IEnumerable<decimal> outputTorquesOrThrusts, IEnumerable<decimal> averageVelocities, IEnumerable<decimal> beginningVelocities, IEnumerable<decimal> endVelocities)
        {
            MotorInfo = motorInfo;
            AmpInfo = ampInfo;
            Times = times;
            OutputTorquesOrThrusts = outputTorquesOrThrusts;
            AverageVelocities = averageVelocities;
            BeginningVelocities = beginningVelocities;
            EndVelocities = endVelocities;
        }

        public MotorInfoAbs MotorInfo { get; }

        public AmpInfo AmpInfo { get; }

        public IEnumerable<decimal> Times { get; }

        /// <summary>
        /// Recomputed from Times on every access, and never stored; both alignment helpers use it
        /// as the time coordinate, paired index by index with each value sequence.
        /// </summary>
        public IEnumerable<decimal> AbsTime { get { return Times.SeqSum(); } }

        public IEnumerable<decimal> OutputTorquesOrThrusts { get; private set; }

        public IEnumerable<decimal> AverageVelocities { get; private set; }

        public IEnumerable<decimal> BeginningVelocities { get; private set; }

        public IEnumerable<decimal> EndVelocities { get; private set; }

        /// <summary>
        /// The returned instance takes its Times from SeqDiff over the supplied time points, so it
        /// is keyed to times rather than to this instance's Times. Torques and average velocities
        /// go through AlignPower, while beginning and end velocities go through AlignVelocity.
        /// </summary>
        public MotorCurrentCalculationSource AlignMotorCurrentCalculationSource(StandardValue cycleTime, IList<StandardValue> times)
        {
            // Called first because it yields three sequences at once, unpacked below as average
            // (Item1), beginning (Item2) and end (Item3).
            var velocities = AlignVelocities(cycleTime, times);
            return new MotorCurrentCalculationSource(
                MotorInfo,
                AmpInfo,
                times.Select(time => time.Value).SeqDiff(),
                AlignTorquesOrThrusts(cycleTime, times),
                velocities.Item1,
                velocities.Item2,
                velocities.Item3);
        }

        private IEnumerable<decimal> AlignTorquesOrThrusts(StandardValue cycleTime, IList<StandardValue> times)
        {
            // Each torque or thrust is paired with the AbsTime entry at the same index. The result
            // goes through ToProperArray with times.Count, so its length follows the requested
            // time points.
            var aligned = MultiAxisCalculationSourceHelper.AlignPower(
                AbsTime.Zip(OutputTorquesOrThrusts, (time, trq) => new StandardValuePoint(new StandardValue(time), new StandardValue(trq))),
                cycleTime,
                times);
            return aligned.ToProperArray(times.Count);
        }

        private Tuple<IEnumerable<decimal>, IEnumerable<decimal>, IEnumerable<decimal>> AlignVelocities(StandardValue cycleTime, IList<StandardValue> times)
        {
            // Beginning velocities are paired with a zero joined to AbsTime by Cons, and end
            // velocities with AbsTime itself, so each segment's start and end carry different time
            // stamps.
            var beginning = BeginningVelocities.Zip(decimal.Zero.Cons(AbsTime), (velo, time) => new StandardValuePoint(new StandardValue(time), new StandardValue(velo)));
            var end = EndVelocities.Zip(AbsTime, (velo, time) => new StandardValuePoint(new StandardValue(time), new StandardValue(velo)));
            var alignedBeginningVelocities = Enumerable.Empty<decimal>();
            var alignedEndVelocities = Enumerable.Empty<decimal>();
            int i = 0;
            // Segments are built by zipping start and end points index by index, and
            // AlignVelocity's output is read in a single pass.
            foreach (var aligned in MultiAxisCalculationSourceHelper.AlignVelocity(beginning.Zip(end, (beginning2, end2) => new Segment(beginning2, end2)), cycleTime, times))
            {
                // Results alternate between the two lists: for outputs r0, r1, r2 and r3, r0 and
                // r2 go to the beginning list, while r1 and r3 go to the end list.
                if (i%2 == 0)
                    alignedBeginningVelocities = alignedBeginningVelocities.Cons(aligned.Y.Value);
                else
                    alignedEndVelocities = alignedEndVelocities.Cons(aligned.Y.Value);

                ++i;
            }
            // Average velocities are aligned like torques, through AlignPower rather than
            // AlignVelocity. All three lists pass through ToProperArray with times.Count.
            var result = new Tuple<IEnumerable<decimal>, IEnumerable<decimal>, IEnumerable<decimal>>(
                MultiAxisCalculationSourceHelper.AlignPower(
                    AbsTime.Zip(AverageVelocities, (time, ave) => new StandardValuePoint(new StandardValue(time), new StandardValue(ave))), cycleTime, times).ToProperArray(times.Count),
                alignedBeginningVelocities.ToProperArray(times.Count),
                alignedEndVelocities.ToProperArray(times.Count));
            return result;
        }

        /// <summary>
        /// Converts each element of the generic time array and of the motor-side results to decimal
        /// with deferred Select calls, so the source arrays are read only when the sequences are
        /// enumerated.
        /// </summary>
        internal static MotorCurrentCalculationSource Create<V, VA, A, AA>(MotorInfoAbs motorInfo, AmpInfo ampInfo, CalcArray<V, VA, A, AA> times, ModelService.Calculation.Results.MotorSideResults<V, VA, A, AA> motorSide)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            return new MotorCurrentCalculationSource(
                motorInfo,
                ampInfo,
                times.Select(time => time.ToDecimal()),
                motorSide.OutputTorquesOrThrusts.Select(trq => trq.ToDecimal()),
                motorSide.AverageVelocities.Select(spd => spd.ToDecimal()),
                motorSide.BeginningVelocities.Select(spd => spd.ToDecimal()),
                motorSide.EndVelocities.Select(spd => spd.ToDecimal()));
        }

        /// <summary>
        /// Section times given to the formulas come from SeqDiff over the supplied times, not from
        /// this instance's Times; the final formula ignores times entirely.
        /// </summary>
        public CalcArray<V, VA, A, AA> CalculateMotorCurrents<V, VA, A, AA>(IList<StandardValue> times)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {

            var rotateMotorInfo = MotorInfo as RotateMotorInfo;
            // Rotary motors with torque maximization use the detailed electromagnetic formula when
            // current calculation data is present.
            if (rotateMotorInfo != null && rotateMotorInfo.IsTorqueMaximization)
            {
                // When Match takes its parameterless branch, a new array sized by Times.Count() is
                // returned instead of computed currents.
                return rotateMotorInfo.CurrentCalculationInfo.Match(
                    () => new CalcArray<V, VA, A, AA>(Times.Count()),
                    currentInfo =>
                    {
                        var result = ElectromagnetismCalc.MotorCurrents<V, VA, A, AA>(
                            rotateMotorInfo.RatedTorque,
                            rotateMotorInfo.RatedCurrent,
                            rotateMotorInfo.MaxCurrent,
                            currentInfo.InterlinkageFlux,
                            currentInfo.Resistance,
                            currentInfo.DqAxisInductance,
                            currentInfo.VoltageLimit,
                            currentInfo.PolePairs,
                            times.Select(time => time.Value).SeqDiff().ToCalcArray(CalcItemProperties.SectionTime),
                            OutputTorquesOrThrusts.ToCalcArray(CalcItemProperties.MotorOutputTorque),
                            AverageVelocities.ToCalcArray(CalcItemProperties.MotorSideAverageVelocity),
                            BeginningVelocities.ToCalcArray(CalcItemProperties.MotorSideBeginningVelocity),
                            EndVelocities.ToCalcArray(CalcItemProperties.MotorSideEndVelocity)
                            );
                        return result;
                    });
            }

            var linearMotorInfo = MotorInfo as LinearMotorInfo;
            if (linearMotorInfo != null && linearMotorInfo.IsTorqueMaximization)
            {
                // Table mode looks up the motor's series to supply its table values and lookup
                // functions.
                if (linearMotorInfo.CurrentCalculationType == CurrentCalculationType.Table)
                {
                    // Uses the first series in ApplicationInfo.MotorCollection that lists this
                    // motor; First throws InvalidOperationException when no series lists it.
                    var motorSeries = ApplicationInfo.MotorCollection
                        .SelectMany(product => product.SeriesList).First(series => series.MotorList.Contains(MotorInfo)) as LinearMotorSeries;
                    return ElectromagnetismCalc.MotorCurrents<V, VA, A, AA>(
                        linearMotorInfo.RatedCurrent,
                        motorSeries.IMratedM1,
                        motorSeries.RatedThrustM1,
                        linearMotorInfo.ConnectionNumber,
                        motorSeries.KRI,
                        motorSeries.GetIqRateM1,
                        motorSeries.GetVelocityCross,
                        motorSeries.CalculateIdRateM1,
                        times.Select(time => time.Value).SeqDiff().ToCalcArray(CalcItemProperties.SectionTime),
                        BeginningVelocities.ToCalcArray(CalcItemProperties.MotorSideBeginningVelocity),
                        EndVelocities.ToCalcArray(CalcItemProperties.MotorSideEndVelocity),
                        AverageVelocities.ToCalcArray(CalcItemProperties.MotorSideAverageVelocity),
                        OutputTorquesOrThrusts.ToCalcArray(CalcItemProperties.MotorOutputTorque)
                        );
                }
                // Detail mode, like any other linear mode, yields an empty array.
                if (linearMotorInfo.CurrentCalculationType == CurrentCalculationType.Detail)
                {
                    return CalcArray<V, VA, A, AA>.Empty;
                }
                return CalcArray<V, VA, A, AA>.Empty;
            }

            // Every other motor, including any without torque maximization, uses rated torque or
            // thrust and rated current with output torques and average velocities only.
            return ElectromagnetismCalc.MotorCurrents<V, VA, A, AA>(
                MotorInfoHelper.GetRatedTorqueOrThrust(MotorInfo),
                MotorInfo.RatedCurrent,
                OutputTorquesOrThrusts.ToCalcArray(CalcItemProperties.MotorOutputTorque),
                AverageVelocities.ToCalcArray(CalcItemProperties.MotorSideAverageVelocity));
        }
    }
}
