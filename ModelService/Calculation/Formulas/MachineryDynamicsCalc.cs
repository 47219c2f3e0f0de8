using System;
using System.Collections.Generic;
using System.Linq;
using Calculation.History;
using SyneRia.Core;

namespace Calculation
{
    /// <summary>
    /// Mechanics of the drive train: velocities, accelerations, inertias and torques carried from
    /// the load through the transmission stages and the reducer to the motor, and the speed,
    /// inertia and torque figures the motor is judged by. A reduction ratio is output speed over
    /// input speed (1/10 is 0.1), so a velocity is divided by it and an inertia multiplied by its
    /// square on the way to the motor. Rates are percentages.
    /// </summary>
    public static class MachineryDynamicsCalc
    {
        #region Transmission side

        /// <summary>
        /// Velocity at the input of each transmission stage at the start of each segment. Row 0 is
        /// the stage next to the motor; each row is the row toward the load divided by its ratio.
        /// </summary>
        public static CalcMatrix<V, VA, A, AA, M, MA> TransmissionSideBeginningVelocities<V, VA, A, AA, M, MA>(HistoricalArray reductionRatios, CalcArray<V, VA, A, AA> velocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => ThroughStages<V, VA, A, AA, M, MA>(reductionRatios, velocities, CalcItemProperties.TransmissionSideBeginningVelocity);

        /// <summary>Velocity at the input of each transmission stage at the end of each segment.</summary>
        public static CalcMatrix<V, VA, A, AA, M, MA> TransmissionSideEndVelocities<V, VA, A, AA, M, MA>(HistoricalArray reductionRatios, CalcArray<V, VA, A, AA> velocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => ThroughStages<V, VA, A, AA, M, MA>(reductionRatios, velocities, CalcItemProperties.TransmissionSideEndVelocity);

        /// <summary>Average velocity at the input of each transmission stage in each segment.</summary>
        public static CalcMatrix<V, VA, A, AA, M, MA> TransmissionSideAverageVelocities<V, VA, A, AA, M, MA>(HistoricalArray reductionRatios, CalcArray<V, VA, A, AA> velocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => ThroughStages<V, VA, A, AA, M, MA>(reductionRatios, velocities, CalcItemProperties.TransmissionSideAverageVelocity);

        /// <summary>Angular acceleration at the input of each transmission stage in each segment.</summary>
        public static CalcMatrix<V, VA, A, AA, M, MA> TransmissionSideAccelerations<V, VA, A, AA, M, MA>(HistoricalArray reductionRatios, CalcArray<V, VA, A, AA> accelerations)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
            => ThroughStages<V, VA, A, AA, M, MA>(reductionRatios, accelerations, CalcItemProperties.TransmissionSideAcceleration);

        /// <summary>
        /// Load inertia at the input of each transmission stage: the inertia toward the load times
        /// the square of the stage ratio, plus the stage's own inertia (JT = J·i² + Jk).
        /// </summary>
        public static CalcMatrix<V, VA, A, AA, M, MA> TransmissionSideLoadInertias<V, VA, A, AA, M, MA>(HistoricalArray inertias, HistoricalArray reductionRatios, CalcArray<V, VA, A, AA> loadInertias)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            var rows = new List<CalcArray<V, VA, A, AA>>();
            var outer = loadInertias;
            for (var k = reductionRatios.Count - 1; k >= 0; k--)
            {
                var ratio = FormulaHelper.FromInput<V, VA>(reductionRatios[k]);
                var inertia = FormulaHelper.FromInput<V, VA>(inertias[k]);
                outer = new CalcArray<V, VA, A, AA>(outer.Select(j => j * ratio * ratio + inertia).ToArray());
                rows.Insert(0, outer);
            }
            return new CalcMatrix<V, VA, A, AA, M, MA>(rows, CalcItemProperties.TransmissionSideLoadInertia);
        }

        /// <summary>
        /// Torque at the input of each transmission stage. Item1 is the torque before the stage's
        /// efficiency: the torque toward the load times the ratio, plus the stage inertia's
        /// acceleration torque and the loss torque against the motion
        /// (T = T'·i + Jk·α + sgn(ω)·TLk). Item2 is that torque through the efficiency (divided
        /// while driving, multiplied while regenerating), which the next stage takes as T'.
        /// </summary>
        public static Tuple<CalcMatrix<V, VA, A, AA, M, MA>, CalcMatrix<V, VA, A, AA, M, MA>> TransmissionSideTorques<V, VA, A, AA, M, MA>(
            HistoricalArray inertias, HistoricalArray reductionRatios, HistoricalArray lossTorques, HistoricalArray efficiencies,
            CalcArray<V, VA, A, AA> torques, CalcMatrix<V, VA, A, AA, M, MA> averageVelocities, CalcMatrix<V, VA, A, AA, M, MA> accelerations)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            var before = new List<CalcArray<V, VA, A, AA>>();
            var after = new List<CalcArray<V, VA, A, AA>>();
            var outer = torques;
            for (var k = reductionRatios.Count - 1; k >= 0; k--)
            {
                var ratio = FormulaHelper.FromInput<V, VA>(reductionRatios[k]);
                var inertia = FormulaHelper.FromInput<V, VA>(inertias[k]);
                var loss = FormulaHelper.FromInput<V, VA>(lossTorques[k]);
                var efficiency = FormulaHelper.FromInput<V, VA>(efficiencies[k]);
                var velocities = averageVelocities[k];
                var stageAccelerations = accelerations[k];
                var toward = outer;
                var stage = new CalcArray<V, VA, A, AA>(Enumerable.Range(0, toward.Count)
                    .Select(i => toward[i] * ratio + inertia * stageAccelerations[i] + velocities[i].Sign() * loss).ToArray());
                outer = new CalcArray<V, VA, A, AA>(Enumerable.Range(0, stage.Count)
                    .Select(i => FormulaHelper.WithEfficiency(stage[i], velocities[i], efficiency)).ToArray());
                before.Insert(0, stage);
                after.Insert(0, outer);
            }
            return Tuple.Create(
                new CalcMatrix<V, VA, A, AA, M, MA>(before, CalcItemProperties.TransmissionSideTorque),
                new CalcMatrix<V, VA, A, AA, M, MA>(after, CalcItemProperties.TransmissionSideTorqueWithEfficiency));
        }

        #endregion

        #region Motor side (rotary)

        /// <summary>Motor velocity at the start of each segment: ωMB = ω / i.</summary>
        public static CalcArray<V, VA, A, AA> MotorSideBeginningVelocities<V, VA, A, AA>(CalcValue<V, VA> reducerRatio, CalcArray<V, VA, A, AA> velocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => velocities.Select(v => v / reducerRatio).ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorSideBeginningVelocity);

        /// <summary>Motor velocity at the end of each segment: ωME = ω / i.</summary>
        public static CalcArray<V, VA, A, AA> MotorSideEndVelocities<V, VA, A, AA>(CalcValue<V, VA> reducerRatio, CalcArray<V, VA, A, AA> velocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => velocities.Select(v => v / reducerRatio).ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorSideEndVelocity);

        /// <summary>Average motor velocity of each segment: ωMA = ω / i.</summary>
        public static CalcArray<V, VA, A, AA> MotorSideAverageVelocities<V, VA, A, AA>(CalcValue<V, VA> reducerRatio, CalcArray<V, VA, A, AA> velocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => velocities.Select(v => v / reducerRatio).ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorSideAverageVelocity);

        /// <summary>Motor angular acceleration of each segment: αM = α / i.</summary>
        public static CalcArray<V, VA, A, AA> MotorSideAccelerations<V, VA, A, AA>(CalcValue<V, VA> reducerRatio, CalcArray<V, VA, A, AA> accelerations)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => accelerations.Select(a => a / reducerRatio).ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorSideAcceleration);

        /// <summary>
        /// Load inertia seen by the motor in each segment: the load inertia reflected through the
        /// reducer plus the brake, reducer and other motor-side inertias (JLM = JL·i² + JG + JB + JOM).
        /// </summary>
        public static CalcArray<V, VA, A, AA> MotorSideLoadInertias<V, VA, A, AA>(CalcValue<V, VA> brakeInertia, Option<CalcValue<V, VA>> reducerInertia,
            CalcValue<V, VA> reducerRatio, CalcValue<HistoricalValue, HistoricalValueAdapter> otherInertia, CalcArray<V, VA, A, AA> loadInertias)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var other = FormulaHelper.FromInput<V, VA>(otherInertia);
            return loadInertias
                .Select(j => reducerInertia.Match(
                    () => j * reducerRatio * reducerRatio + brakeInertia + other,
                    reducer => j * reducerRatio * reducerRatio + reducer + brakeInertia + other))
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorSideLoadInertia);
        }

        /// <summary>
        /// Torque the motor gives in each segment: the motor-side inertias times the motor
        /// acceleration, the load torque through the reducer, the reducer's loss torque against
        /// the motion and the motor-side counter torque:
        /// TM = (JM + JB + JG + JOM)·αM + TL·i + sgn(ωM)·TLG + TCM. The load torque already holds
        /// the acceleration torque of the load inertia.
        /// </summary>
        public static CalcArray<V, VA, A, AA> MotorOutputTorques<V, VA, A, AA>(CalcValue<V, VA> motorInertia, CalcValue<V, VA> brakeInertia, Option<CalcValue<V, VA>> reducerInertia,
            CalcValue<V, VA> reducerRatio, CalcValue<V, VA> reducerLossTorque, CalcValue<HistoricalValue, HistoricalValueAdapter> otherInertia,
            Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> counterTorque, CalcArray<V, VA, A, AA> averageVelocities,
            CalcArray<V, VA, A, AA> accelerations, CalcArray<V, VA, A, AA> torques)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var other = FormulaHelper.FromInput<V, VA>(otherInertia);
            var motorSideInertia = reducerInertia.Match(
                () => motorInertia + brakeInertia + other,
                reducer => motorInertia + brakeInertia + reducer + other);
            var counter = counterTorque.Select(FormulaHelper.FromInput<V, VA>);
            return Enumerable.Range(0, torques.Count)
                .Select(i =>
                {
                    var torque = motorSideInertia * accelerations[i] + torques[i] * reducerRatio + averageVelocities[i].Sign() * reducerLossTorque;
                    return counter.Match(() => torque, c => torque + c);
                })
                .ToArray()
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorOutputTorque);
        }

        #endregion

        #region Motor side (linear)

        /// <summary>
        /// Friction force of the linear motor's mover: the friction coefficient times the magnetic
        /// attraction plus the mover's weight (FfM = μ·(Fa + WM·g)).
        /// </summary>
        public static CalcValue<V, VA> MotorFrictionForce<V, VA>(CalcValue<HistoricalValue, HistoricalValueAdapter> frictionCoefficient, CalcValue<V, VA> magneticAttractiveForce, CalcValue<V, VA> motorMass)
            where VA : IValueAdapter<V>, new()
            => (FormulaHelper.FromInput<V, VA>(frictionCoefficient) * (magneticAttractiveForce + motorMass * FormulaHelper.Gravity<V, VA>()))
                .ToCalcValue(CalcItemProperties.MotorFrictionForce);

        /// <summary>The mover's friction force against the motion in each segment: FLM = sgn(v)·FfM.</summary>
        public static CalcArray<V, VA, A, AA> MotorLoadForces<V, VA, A, AA>(CalcValue<V, VA> motorFrictionForce, CalcArray<V, VA, A, AA> averageVelocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => averageVelocities.Select(v => v.Sign() * motorFrictionForce).ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorLoadForce);

        /// <summary>
        /// Thrust the linear motor gives in each segment: the mover's mass times the acceleration,
        /// its friction force and the load thrust (FM = WM·a + FLM + FL).
        /// </summary>
        public static CalcArray<V, VA, A, AA> MotorOutputThrusts<V, VA, A, AA>(CalcValue<V, VA> motorMass, CalcArray<V, VA, A, AA> accelerations, CalcArray<V, VA, A, AA> motorLoadForces, CalcArray<V, VA, A, AA> thrusts)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => Enumerable.Range(0, thrusts.Count)
                .Select(i => motorMass * accelerations[i] + motorLoadForces[i] + thrusts[i])
                .ToArray()
                .ToCalcArray<V, VA, A, AA>(CalcItemProperties.MotorOutputThrust);

        #endregion

        #region Speed

        /// <summary>The highest motor speed of the cycle: max(|ωMB|, |ωME|).</summary>
        public static CalcValue<V, VA> MaxMotorSpeed<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities, bool isLinear)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(beginningVelocities.Concat(endVelocities).Select(v => v.Abs()))
                .ToCalcValue(isLinear ? CalcItemProperties.MaxMotorLinearSpeed : CalcItemProperties.MaxMotorSpeed);

        /// <summary>
        /// The lowest motor speed the cycle runs at, stops left out: min(|ωM| ≠ 0); None when the
        /// motor never turns.
        /// </summary>
        public static Option<CalcValue<V, VA>> MinMotorSpeed<V, VA, A, AA>(CalcArray<V, VA, A, AA> beginningVelocities, CalcArray<V, VA, A, AA> endVelocities)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var moving = beginningVelocities.Concat(endVelocities).Where(v => v.ToDecimal() != 0).Select(v => v.Abs()).ToArray();
            return moving.Any().AsOption(() => FormulaHelper.MinOf(moving).ToCalcValue(CalcItemProperties.MinMotorSpeed));
        }

        /// <summary>The highest speed over the motor's maximum speed: αN = N / Nmax * 100.</summary>
        public static CalcValue<V, VA> MaxSpeedRate<V, VA>(CalcValue<V, VA> motorMaxSpeed, CalcValue<V, VA> maxSpeed, bool isLinear)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(maxSpeed, motorMaxSpeed, isLinear ? CalcItemProperties.MaxLinearSpeedRate : CalcItemProperties.MaxSpeedRate);

        /// <summary>
        /// The motor's lowest usable speed over the lowest speed of the cycle:
        /// αNmin = Nmin(motor) / Nmin * 100; above 100 the cycle runs slower than the motor allows.
        /// Zero when the motor never turns.
        /// </summary>
        public static CalcValue<V, VA> MinSpeedRate<V, VA>(CalcValue<V, VA> motorMinSpeed, Option<CalcValue<V, VA>> minSpeed)
            where VA : IValueAdapter<V>, new()
            => minSpeed.Match(
                () => 0m.ToCalcValue<V, VA>(CalcItemProperties.MinSpeedRate),
                speed => FormulaHelper.Rate(motorMinSpeed, speed, CalcItemProperties.MinSpeedRate));

        #endregion

        #region Inertia

        /// <summary>The largest load inertia (mass) the motor sees over the cycle.</summary>
        public static CalcValue<V, VA> MaxLoadInertiaOrWeight<V, VA, A, AA>(CalcArray<V, VA, A, AA> loadInertiasOrWeights, bool isLinear)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(loadInertiasOrWeights).ToCalcValue(isLinear ? CalcItemProperties.MaxLoadWeight : CalcItemProperties.MaxLoadInertia);

        /// <summary>Load inertia over motor inertia (load mass over mover mass): m = JL / JM.</summary>
        public static CalcValue<V, VA> InertiaOrWeightRatio<V, VA>(CalcValue<V, VA> motorInertiaOrWeight, CalcValue<V, VA> loadInertiaOrWeight, bool isLinear)
            where VA : IValueAdapter<V>, new()
            => (loadInertiaOrWeight / motorInertiaOrWeight).ToCalcValue(isLinear ? CalcItemProperties.WeightRatio : CalcItemProperties.InertiaRatio);

        #endregion

        #region Torque

        /// <summary>The largest torque (thrust) the motor gives: TP = max(|TM|).</summary>
        public static CalcValue<V, VA> PeakTorqueOrThrust<V, VA, A, AA>(CalcArray<V, VA, A, AA> torques, bool isLinear)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(torques.Select(t => t.Abs())).ToCalcValue(isLinear ? CalcItemProperties.PeakThrust : CalcItemProperties.PeakTorque);

        /// <summary>Peak torque over rated torque: αP = TP / TR * 100.</summary>
        public static CalcValue<V, VA> PeakLoadRate<V, VA>(CalcValue<V, VA> ratedTorqueOrThrust, CalcValue<V, VA> peakTorqueOrThrust, bool isLinear)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(peakTorqueOrThrust, ratedTorqueOrThrust, CalcItemProperties.PeakLoadRate);

        /// <summary>
        /// The motor torque over the short-time maximum torque the motor has at the start and at
        /// the end speed of the segment, the tighter of the two: max(TM / TB, TM / TE) * 100.
        /// </summary>
        public static CalcValue<V, VA> ShortTimeTorqueRates<V, VA>(CalcValue<V, VA> beginningTorque, CalcValue<V, VA> endTorque, CalcValue<V, VA> motorTorque)
            where VA : IValueAdapter<V>, new()
            => (CalcValue<V, VA>.Max(motorTorque / beginningTorque, motorTorque / endTorque) * 100).ToCalcValue(CalcItemProperties.ShortTimeTorqueRate);

        /// <summary>Root mean square torque (thrust) of the cycle: Trms = √(Σ TM²·t / tf).</summary>
        public static CalcValue<V, VA> EffectiveLoadTorqueOrThrust<V, VA, A, AA>(CalcValue<V, VA> totalTime, CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> torques, bool isLinear)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var sum = CalcValue<V, VA>.Sum(Enumerable.Range(0, torques.Count).Select(i => torques[i] * torques[i] * times[i]));
            return CalcValue<V, VA>.Sqrt(sum / totalTime).ToCalcValue(isLinear ? CalcItemProperties.EffectiveThrust : CalcItemProperties.EffectiveTorque);
        }

        /// <summary>Effective torque over rated torque: αrms = Trms / TR * 100.</summary>
        public static CalcValue<V, VA> TorqueOrThrustEffectiveLoadRate<V, VA>(CalcValue<V, VA> ratedTorqueOrThrust, CalcValue<V, VA> effectiveTorqueOrThrust, bool isLinear)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(effectiveTorqueOrThrust, ratedTorqueOrThrust, CalcItemProperties.EffectiveLoadRate);

        /// <summary>
        /// Root mean square torque (thrust) of each stop of the cycle, a stop being a run of
        /// segments without motion: TS = √(Σ TM²·t / Σ t). Empty when the motor never stops.
        /// </summary>
        public static CalcArray<V, VA, A, AA> EffectiveLoadTorquesAtStop<V, VA, A, AA>(CalcArray<V, VA, A, AA> times, CalcArray<V, VA, A, AA> averageVelocities, CalcArray<V, VA, A, AA> torques, bool isLinear)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var stops = new List<CalcValue<V, VA>>();
            var run = new List<int>();
            for (var i = 0; i <= torques.Count; i++)
            {
                if (i < torques.Count && averageVelocities[i].ToDecimal() == 0)
                {
                    run.Add(i);
                    continue;
                }
                var duration = CalcValue<V, VA>.Sum(run.Select(j => times[j]));
                if (run.Count > 0 && duration.ToDecimal() > 0)
                {
                    var sum = CalcValue<V, VA>.Sum(run.Select(j => torques[j] * torques[j] * times[j]));
                    stops.Add(CalcValue<V, VA>.Sqrt(sum / duration));
                }
                run.Clear();
            }
            return stops.ToCalcArray<V, VA, A, AA>(isLinear ? CalcItemProperties.EffectiveLoadThrustAtStop : CalcItemProperties.EffectiveLoadTorqueAtStop);
        }

        /// <summary>The largest of the stops' effective torques (zero when there is no stop).</summary>
        public static CalcValue<V, VA> MaxEffectiveLoadTorqueAtStop<V, VA, A, AA>(CalcArray<V, VA, A, AA> effectiveLoadTorquesAtStop, bool isLinear)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FormulaHelper.MaxOf(effectiveLoadTorquesAtStop)
                .ToCalcValue(isLinear ? CalcItemProperties.MaxEffectiveLoadThrustAtStop : CalcItemProperties.MaxEffectiveLoadTorqueAtStop);

        /// <summary>Effective torque at stop over rated torque: αS = TSmax / TR * 100.</summary>
        public static CalcValue<V, VA> EffectiveLoadTorqueRateAtStop<V, VA>(CalcValue<V, VA> ratedTorqueOrThrust, CalcValue<V, VA> effectiveLoadTorqueAtStop, bool isLinear)
            where VA : IValueAdapter<V>, new()
            => FormulaHelper.Rate(effectiveLoadTorqueAtStop, ratedTorqueOrThrust, CalcItemProperties.EffectiveLoadTorqueRateAtStop);

        #endregion

        /// <summary>
        /// Values at the input of every stage, from the load side toward the motor: each stage
        /// divides by its ratio. Row 0 is the stage next to the motor.
        /// </summary>
        private static CalcMatrix<V, VA, A, AA, M, MA> ThroughStages<V, VA, A, AA, M, MA>(HistoricalArray reductionRatios, CalcArray<V, VA, A, AA> values, CalcItemProperty property)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            where M : IList<CalcArray<V, VA, A, AA>> where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
        {
            var rows = new List<CalcArray<V, VA, A, AA>>();
            var outer = values;
            for (var k = reductionRatios.Count - 1; k >= 0; k--)
            {
                var ratio = FormulaHelper.FromInput<V, VA>(reductionRatios[k]);
                outer = new CalcArray<V, VA, A, AA>(outer.Select(v => v / ratio).ToArray());
                rows.Insert(0, outer);
            }
            return new CalcMatrix<V, VA, A, AA, M, MA>(rows, property);
        }
    }
}
