using System;
using System.Collections.Generic;
using System.Linq;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// The motion pattern of one calculation taken into values: per segment the duration, the
    /// load speeds at start and end, the average speed, the acceleration, and the load (mass or
    /// inertia) and thrust (force or torque) the pattern gives, which already hold the
    /// mechanism's own load (WL/JL) and external force (FC/TC).
    /// </summary>
    internal sealed class MotionValues<V, VA, A, AA>
        where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
    {
        internal MotionValues(Segments motion, bool isLinear)
        {
            this.Motion = motion;
            this.Count = motion.Count;
            this.IsLinear = isLinear;
            this.Times = motion.Duration.Take(this.Count).ToCalcArray<V, VA, A, AA>(CalcItemProperties.SectionTime);
            this.TotalTime = motion.CycleEndTime.ToCalcValue<V, VA>(CalcItemProperties.CycleTime);
            this.BeginningSpeeds = motion.StartSpeed.Take(this.Count)
                .ToCalcArray<V, VA, A, AA>(isLinear ? CalcItemProperties.LoadBeginningSpeed : CalcItemProperties.LoadBeginningAngularVelocity);
            this.EndSpeeds = motion.EndSpeed.Take(this.Count)
                .ToCalcArray<V, VA, A, AA>(isLinear ? CalcItemProperties.LoadEndSpeed : CalcItemProperties.LoadEndAngularVelocity);
            this.AverageSpeeds = FormulaHelper.Build<V, VA, A, AA>(this.Count, i => (this.BeginningSpeeds[i] + this.EndSpeeds[i]) / 2,
                isLinear ? CalcItemProperties.LoadAverageSpeed : CalcItemProperties.LoadAverageAngularVelocity);
            // a = (vE − vB) / t; a segment without duration has none.
            this.Accelerations = FormulaHelper.Build<V, VA, A, AA>(this.Count, i => FormulaHelper.DivideOrZero(this.EndSpeeds[i] - this.BeginningSpeeds[i], this.Times[i]),
                isLinear ? CalcItemProperties.LoadAcceleration : CalcItemProperties.LoadAngularAcceleration);
            this.Loads = Enumerable.Range(0, this.Count).Select(i => At(motion.TotalLoad, i))
                .ToCalcArray<V, VA, A, AA>(isLinear ? CalcItemProperties.LoadMassOfSegment : CalcItemProperties.LoadInertiaOfSegment);
            this.Thrusts = Enumerable.Range(0, this.Count).Select(i => At(motion.TotalThrust, i))
                .ToCalcArray<V, VA, A, AA>(isLinear ? CalcItemProperties.ExternalForceOfSegment : CalcItemProperties.ExternalTorqueOfSegment);
            this.IsConstant = Enumerable.Range(0, this.Count).Select(i => motion.StartSpeed[i] == motion.EndSpeed[i]).ToArray();
        }

        internal Segments Motion { get; }

        internal int Count { get; }

        internal bool IsLinear { get; }

        internal CalcArray<V, VA, A, AA> Times { get; }

        internal CalcValue<V, VA> TotalTime { get; }

        internal CalcArray<V, VA, A, AA> BeginningSpeeds { get; }

        internal CalcArray<V, VA, A, AA> EndSpeeds { get; }

        internal CalcArray<V, VA, A, AA> AverageSpeeds { get; }

        internal CalcArray<V, VA, A, AA> Accelerations { get; }

        internal CalcArray<V, VA, A, AA> Loads { get; }

        internal CalcArray<V, VA, A, AA> Thrusts { get; }

        internal IReadOnlyList<bool> IsConstant { get; }

        /// <summary>
        /// The value of a per-segment series at a segment; the last one where the series is
        /// shorter than the speed segments (it drops vertical steps), 0 where it is empty.
        /// </summary>
        internal static decimal At(IReadOnlyList<decimal> values, int index)
            => (values.Count == 0) ? 0m : values[Math.Min(index, values.Count - 1)];

        /// <summary>Records the motion inputs and the values derived from them.</summary>
        internal void Record(CalcHistory history)
        {
            history.AddSymbols(this.Times, this.BeginningSpeeds, this.EndSpeeds, this.Loads, this.Thrusts);
            history.AddCalcs(this.AverageSpeeds, this.Accelerations);
        }
    }

    /// <summary>
    /// What the mechanism calculators share: reading the mechanism's element values, the
    /// transmission factor of the distance per revolution, and the two common kinds of load, a
    /// load moving in a line driven through a shaft and a rotating load.
    /// </summary>
    internal static class MechanismCalc
    {
        /// <summary>The element value with the symbol, taken into the mode of V; throws when there is none.</summary>
        internal static CalcValue<V, VA> Input<V, VA>(HistoricalArray mech, string symbol) where VA : IValueAdapter<V>, new()
            => FormulaHelper.FromInput<V, VA>(mech[symbol]);

        /// <summary>The element value with the symbol, or 0 when the mechanism has no such element.</summary>
        internal static CalcValue<V, VA> InputOrZero<V, VA>(HistoricalArray mech, string symbol) where VA : IValueAdapter<V>, new()
            => Optional(mech, symbol).Match(() => CalcValue<V, VA>.Zero, FormulaHelper.FromInput<V, VA>);

        /// <summary>The element value with the symbol, if the mechanism has such an element.</summary>
        internal static Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> Optional(HistoricalArray mech, string symbol)
            => mech.FirstOrDefault(v => v.Symbol != null && v.Symbol.ToString() == symbol).AsOption();

        /// <summary>
        /// Distance per motor revolution: the mechanism's distance per revolution of its input
        /// shaft times the ratios of the transmission stages and of the selected gear.
        /// </summary>
        internal static decimal DistancePerRev(ScriptGlobalsForDistancePerRev args, decimal distancePerShaftRevolution)
            => args.Transmissions.ReductionRatios.Aggregate(distancePerShaftRevolution * args.SelectedGearRatio, (product, ratio) => product * ratio.ToDecimal());

        /// <summary>The element's value as a decimal, for the distance per revolution.</summary>
        internal static decimal Value(ScriptGlobalsForDistancePerRev args, string symbol)
            => args.Mech[symbol].ToDecimal();

        /// <summary>
        /// A load moving in a line, driven through a shaft that turns by the radius r (m/rad: the
        /// lead / 2π of a screw, the radius of a pinion, wheel, sprocket or roller). Per segment:
        /// ωL = v / r, αL = a / r, the inertia at the shaft JL = m·r² + Js, and the torque at the
        /// shaft TL = Js·αL + FL·r through the efficiency (divided while driving, multiplied while
        /// the load drives back). The force FL on the load holds its acceleration force m·a.
        /// </summary>
        /// <param name="movingMass">Mass moved in a segment.</param>
        /// <param name="loadForce">Force on the load in a segment, from the segment and its moving mass.</param>
        /// <param name="shaftInertia">Inertia turning with the shaft (screw, pinion, wheels), if any.</param>
        /// <param name="symbols">Symbols of the elements used, recorded as inputs (those the mechanism has).</param>
        internal static ScriptResult<V, VA, A, AA> Linear<V, VA, A, AA>(HistoricalArray mech, MotionValues<V, VA, A, AA> motion, CalcHistory history,
            CalcValue<V, VA> radius, Option<CalcValue<V, VA>> shaftInertia, CalcValue<V, VA> efficiency,
            Func<int, CalcValue<V, VA>> movingMass, Func<int, CalcValue<V, VA>, CalcValue<V, VA>> loadForce, params string[] symbols)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            radius = radius.ToCalcValue(CalcItemProperties.TravelPerRadian);
            var masses = FormulaHelper.Build<V, VA, A, AA>(motion.Count, movingMass, CalcItemProperties.MovingMass);
            var forces = FormulaHelper.Build<V, VA, A, AA>(motion.Count, i => loadForce(i, masses[i]), CalcItemProperties.LoadForce);
            var beginning = motion.BeginningSpeeds.Select(v => v / radius).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideBeginningVelocity);
            var end = motion.EndSpeeds.Select(v => v / radius).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideEndVelocity);
            var average = motion.AverageSpeeds.Select(v => v / radius).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideAverageVelocity);
            var accelerations = motion.Accelerations.Select(a => a / radius).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideAcceleration);
            var inertias = FormulaHelper.Build<V, VA, A, AA>(motion.Count,
                i => shaftInertia.Match(() => masses[i] * radius * radius, j => masses[i] * radius * radius + j),
                CalcItemProperties.LoadSideInertia);
            var torques = FormulaHelper.Build<V, VA, A, AA>(motion.Count,
                i => shaftInertia.Match(
                    () => FormulaHelper.WithEfficiency(forces[i] * radius, average[i], efficiency),
                    j => j * accelerations[i] + FormulaHelper.WithEfficiency(forces[i] * radius, average[i], efficiency)),
                CalcItemProperties.LoadSideTorque);
            history?.AddCalcs(radius);
            return Result(mech, motion, history, beginning, end, average, accelerations, inertias, torques, symbols,
                Option<CalcValue<HistoricalValue, HistoricalValueAdapter>>.None, masses, forces);
        }

        /// <summary>
        /// A rotating load whose shaft turns n times per load revolution (n = 1 for a load on the
        /// shaft). Per segment: ωL = n·ω, αL = n·α, the inertia at the shaft JL = J / n² + Js, and
        /// the torque at the shaft TL = Js·αL + (J·α + T) / n through the efficiency, T being the
        /// load torque without acceleration.
        /// </summary>
        /// <param name="turnsPerLoadRevolution">n; None for a load on the shaft.</param>
        /// <param name="loadInertia">Inertia of the load in a segment.</param>
        /// <param name="loadTorque">Load torque of a segment without acceleration.</param>
        internal static ScriptResult<V, VA, A, AA> Rotary<V, VA, A, AA>(HistoricalArray mech, MotionValues<V, VA, A, AA> motion, CalcHistory history,
            Option<CalcValue<V, VA>> turnsPerLoadRevolution, Option<CalcValue<V, VA>> shaftInertia, CalcValue<V, VA> efficiency,
            Func<int, CalcValue<V, VA>> loadInertia, Func<int, CalcValue<V, VA>> loadTorque, params string[] symbols)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            turnsPerLoadRevolution = turnsPerLoadRevolution.Select(n => n.ToCalcValue(CalcItemProperties.TurnsPerLoadRevolution));
            turnsPerLoadRevolution.Do(n => history?.AddCalcs(n));
            var beginning = turnsPerLoadRevolution.Match(() => motion.BeginningSpeeds,
                n => motion.BeginningSpeeds.Select(v => v * n).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideBeginningVelocity));
            var end = turnsPerLoadRevolution.Match(() => motion.EndSpeeds,
                n => motion.EndSpeeds.Select(v => v * n).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideEndVelocity));
            var average = turnsPerLoadRevolution.Match(() => motion.AverageSpeeds,
                n => motion.AverageSpeeds.Select(v => v * n).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideAverageVelocity));
            var accelerations = turnsPerLoadRevolution.Match(() => motion.Accelerations,
                n => motion.Accelerations.Select(a => a * n).ToCalcArray<V, VA, A, AA>(CalcItemProperties.LoadSideAcceleration));
            Func<CalcValue<V, VA>, CalcValue<V, VA>> toShaftInertia = j => turnsPerLoadRevolution.Match(() => j, n => j / (n * n));
            Func<CalcValue<V, VA>, CalcValue<V, VA>> toShaftTorque = t => turnsPerLoadRevolution.Match(() => t, n => t / n);
            var inertias = FormulaHelper.Build<V, VA, A, AA>(motion.Count,
                i => shaftInertia.Match(() => toShaftInertia(loadInertia(i)), j => toShaftInertia(loadInertia(i)) + j),
                CalcItemProperties.LoadSideInertia);
            var torques = FormulaHelper.Build<V, VA, A, AA>(motion.Count, i =>
            {
                var load = FormulaHelper.WithEfficiency(toShaftTorque(loadInertia(i) * motion.Accelerations[i] + loadTorque(i)), average[i], efficiency);
                return shaftInertia.Match(() => load, j => j * accelerations[i] + load);
            }, CalcItemProperties.LoadSideTorque);
            return Result(mech, motion, history, beginning, end, average, accelerations, inertias, torques, symbols,
                Option<CalcValue<HistoricalValue, HistoricalValueAdapter>>.None);
        }

        /// <summary>
        /// The load side of a mechanism with the motor-side extras the mechanism's elements give
        /// (JOM other inertia, TCM counter torque, TSU starting torque) and, for a linear motor,
        /// the friction coefficient; recorded in the history when there is one.
        /// </summary>
        internal static ScriptResult<V, VA, A, AA> Result<V, VA, A, AA>(HistoricalArray mech, MotionValues<V, VA, A, AA> motion, CalcHistory history,
            CalcArray<V, VA, A, AA> beginning, CalcArray<V, VA, A, AA> end, CalcArray<V, VA, A, AA> average, CalcArray<V, VA, A, AA> accelerations,
            CalcArray<V, VA, A, AA> inertias, CalcArray<V, VA, A, AA> torques, string[] symbols,
            Option<CalcValue<HistoricalValue, HistoricalValueAdapter>> frictionCoefficient, params CalcArray<V, VA, A, AA>[] steps)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var beginningTorque = Optional(mech, "TSU");
            var otherInertia = Optional(mech, "JOM");
            var counterTorque = Optional(mech, "TCM");
            if (history != null)
            {
                history.AddSymbols(symbols.Select(symbol => Optional(mech, symbol)).Where(value => value.HasValue).Select(value => (IHistoricalElement)value.Value).ToArray());
                history.AddSymbols(otherInertia);
                history.AddSymbols(counterTorque);
                history.AddSymbols(beginningTorque);
                motion.Record(history);
                history.AddCalcs(steps);
                // A load on the shaft gives the motion's own arrays, recorded above.
                history.AddCalcs(new[] { beginning, end, average, accelerations }
                    .Where(array => !ReferenceEquals(array, motion.BeginningSpeeds) && !ReferenceEquals(array, motion.EndSpeeds)
                        && !ReferenceEquals(array, motion.AverageSpeeds) && !ReferenceEquals(array, motion.Accelerations))
                    .ToArray());
                history.AddCalcs(inertias, torques);
            }
            return new ScriptResult<V, VA, A, AA>(motion.Times, motion.TotalTime, beginning, end, average, accelerations, inertias, torques, motion.IsConstant,
                beginningTorque, otherInertia, counterTorque, frictionCoefficient);
        }

        /// <summary>A force that always acts against the motion: sgn(v)·F; none while standing or when F is 0.</summary>
        internal static CalcValue<V, VA> AgainstMotion<V, VA>(CalcValue<V, VA> velocity, CalcValue<V, VA> force) where VA : IValueAdapter<V>, new()
            => (velocity.ToDecimal() == 0 || force.ToDecimal() == 0) ? CalcValue<V, VA>.Zero : velocity.Sign() * force;

        /// <summary>The force of gravity along a slope: W·g·sin θ.</summary>
        internal static CalcValue<V, VA> Slope<V, VA>(CalcValue<V, VA> mass, CalcValue<V, VA> angle) where VA : IValueAdapter<V>, new()
            => (angle.ToDecimal() == 0) ? CalcValue<V, VA>.Zero : mass * FormulaHelper.Gravity<V, VA>() * CalcValue<V, VA>.Sin(angle);

        /// <summary>
        /// The friction force of a load sliding (rolling) on a slope, against the motion:
        /// sgn(v)·μ·W·g·cos θ.
        /// </summary>
        internal static CalcValue<V, VA> Friction<V, VA>(CalcValue<V, VA> velocity, CalcValue<V, VA> coefficient, CalcValue<V, VA> mass, CalcValue<V, VA> angle) where VA : IValueAdapter<V>, new()
        {
            var normal = (angle.ToDecimal() == 0) ? mass * FormulaHelper.Gravity<V, VA>() : mass * FormulaHelper.Gravity<V, VA>() * CalcValue<V, VA>.Cos(angle);
            return (coefficient.ToDecimal() == 0) ? CalcValue<V, VA>.Zero : AgainstMotion(velocity, coefficient * normal);
        }
    }
}
