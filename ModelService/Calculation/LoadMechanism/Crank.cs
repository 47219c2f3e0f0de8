using System;
using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Crank: a crank of radius LCrk turning with the mechanism's input shaft drives a slider
    /// through a connecting rod of length LRod (0 for a crank without rod, a scotch yoke). The
    /// motion pattern gives the crank's angular speed and its angle. Elements: LCrk crank radius,
    /// LRod rod length, JCrk inertia turning with the crank, μ friction coefficient of the slider,
    /// θ slope of the slider's guide (optional), ηL efficiency; the slider's load WL and the force
    /// FC on it per segment from the motion pattern.
    /// </summary>
    public static class Crank
    {
        /// <summary>One crank revolution per revolution: 2π times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, 2 * SyneRia.Math.MathEx.PI);

        /// <summary>
        /// The slider moves k = dx/dθ per crank angle, x = a·cos θ + b·√(1 − (a/b)²·sin²θ), so
        /// k = −a·sin θ − a²·sin θ·cos θ / (b·√(1 − (a/b)²·sin²θ)) (k = −a·sin θ without rod). Its
        /// speed is k·ω, its acceleration aS = (kE·ωE − kB·ωB) / t over the segment, which holds the
        /// centripetal part of the rod. F = WL·aS + WL·g·sin φ + sgn(vS)·μ·WL·g·cos φ + FC; by virtual
        /// work the crank needs T = JCrk·α + F·k / ηL, k taken at the segment's middle angle, and
        /// the slider weighs like an inertia J = JCrk + WL·k².
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, false);
            var crank = MechanismCalc.Input<V, VA>(mech, "LCrk");
            var rod = MechanismCalc.Input<V, VA>(mech, "LRod");
            var crankInertia = MechanismCalc.Input<V, VA>(mech, "JCrk");
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var slope = MechanismCalc.InputOrZero<V, VA>(mech, "θ");
            var efficiency = MechanismCalc.Input<V, VA>(mech, "ηL");
            Func<CalcValue<V, VA>, CalcValue<V, VA>> ratio = angle =>
            {
                var sin = CalcValue<V, VA>.Sin(angle);
                if (rod.ToDecimal() == 0)
                {
                    return -crank * sin;
                }
                var root = CalcValue<V, VA>.Sqrt(1 - crank * crank / (rod * rod) * sin * sin);
                return -crank * sin - crank * crank * sin * CalcValue<V, VA>.Cos(angle) / (rod * root);
            };
            var angles = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => MotionValues<V, VA, A, AA>.At(motion.CrankPosition, i), CalcItemProperties.CrankAngle);
            var ratios = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => ratio(angles[i] + values.AverageSpeeds[i] * values.Times[i] / 2), CalcItemProperties.CrankSpeedRatio);
            var forces = FormulaHelper.Build<V, VA, A, AA>(values.Count, i =>
            {
                var mass = values.Loads[i];
                var sliderAcceleration = FormulaHelper.DivideOrZero(
                    ratio(angles[i] + values.AverageSpeeds[i] * values.Times[i]) * values.EndSpeeds[i] - ratio(angles[i]) * values.BeginningSpeeds[i],
                    values.Times[i]);
                return FormulaHelper.Terms(mass * sliderAcceleration, MechanismCalc.Slope(mass, slope),
                    MechanismCalc.Friction(ratios[i] * values.AverageSpeeds[i], coefficient, mass, slope), values.Thrusts[i]);
            }, CalcItemProperties.LoadForce);
            var inertias = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => crankInertia + values.Loads[i] * ratios[i] * ratios[i], CalcItemProperties.LoadSideInertia);
            var torques = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => crankInertia * values.Accelerations[i] + FormulaHelper.WithEfficiency(forces[i] * ratios[i], values.AverageSpeeds[i], efficiency),
                CalcItemProperties.LoadSideTorque);
            history?.AddSymbols(angles);
            return MechanismCalc.Result(mech, values, history, values.BeginningSpeeds, values.EndSpeeds, values.AverageSpeeds, values.Accelerations,
                inertias, torques, new[] { "LCrk", "LRod", "JCrk", "μ", "θ", "ηL" }, Option<CalcValue<HistoricalValue, HistoricalValueAdapter>>.None, ratios, forces);
        }
    }
}
