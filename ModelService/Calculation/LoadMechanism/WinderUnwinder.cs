using System;
using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Winder or unwinder: a roll on a bobbin of diameter Dmin winds (unwinds) a material of
    /// thickness hMatl, so its diameter grows from Dmin (shrinks from Dmax) with the length
    /// wound; the motion pattern gives the line speed and the length. Elements: Dmin bobbin
    /// diameter, Dmax largest roll diameter, hMatl thickness, bMatl width and ρMatl density of the
    /// material, FT tension, JBob bobbin inertia, ηL efficiency; an external force FC per segment
    /// from the motion pattern adds to the tension.
    /// </summary>
    public static class WinderUnwinder
    {
        /// <summary>One circumference of the bare bobbin per revolution: π·Dmin times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, SyneRia.Math.MathEx.PI * MechanismCalc.Value(args, "Dmin"));

        /// <summary>
        /// The roll's diameter after the length L is D = √(Dmin² + 4·h·L / π) when winding,
        /// √(Dmax² − 4·h·L / π) when unwinding, within Dmin and Dmax. The roll turns at ω = 2·v / D;
        /// α = (ωE − ωB) / t. With D the segment's middle diameter, the roll weighs
        /// J = ρ·b·π / 32·(D⁴ − Dmin⁴) + JBob and the tension gives TT = (FT + FC)·D / 2, against
        /// the winder and with the unwinder; T = J·α + TT / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history, bool isWinder)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var minDiameter = MechanismCalc.Input<V, VA>(mech, "Dmin");
            var maxDiameter = MechanismCalc.Input<V, VA>(mech, "Dmax");
            var thickness = MechanismCalc.Input<V, VA>(mech, "hMatl");
            var width = MechanismCalc.Input<V, VA>(mech, "bMatl");
            var density = MechanismCalc.Input<V, VA>(mech, "ρMatl");
            var tension = MechanismCalc.Input<V, VA>(mech, "FT");
            var bobbinInertia = MechanismCalc.Input<V, VA>(mech, "JBob");
            var efficiency = MechanismCalc.Input<V, VA>(mech, "ηL");
            var pi = FormulaHelper.Pi<V, VA>();
            Func<CalcValue<V, VA>, CalcValue<V, VA>> diameter = length => isWinder
                ? CalcValue<V, VA>.Sqrt(CalcValue<V, VA>.Min(minDiameter * minDiameter + 4 * thickness * length / pi, maxDiameter * maxDiameter))
                : CalcValue<V, VA>.Sqrt(CalcValue<V, VA>.Max(maxDiameter * maxDiameter - 4 * thickness * length / pi, minDiameter * minDiameter));
            var lengths = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => MotionValues<V, VA, A, AA>.At(motion.Position, i), CalcItemProperties.WoundLength);
            var beginningDiameters = FormulaHelper.Build<V, VA, A, AA>(values.Count, i => diameter(lengths[i]), CalcItemProperties.WindingBeginningDiameter);
            var endDiameters = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => diameter(lengths[i] + values.AverageSpeeds[i] * values.Times[i]), CalcItemProperties.WindingEndDiameter);
            var beginning = FormulaHelper.Build<V, VA, A, AA>(values.Count, i => 2 * values.BeginningSpeeds[i] / beginningDiameters[i], CalcItemProperties.LoadSideBeginningVelocity);
            var end = FormulaHelper.Build<V, VA, A, AA>(values.Count, i => 2 * values.EndSpeeds[i] / endDiameters[i], CalcItemProperties.LoadSideEndVelocity);
            var average = FormulaHelper.Build<V, VA, A, AA>(values.Count, i => (beginning[i] + end[i]) / 2, CalcItemProperties.LoadSideAverageVelocity);
            var accelerations = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => FormulaHelper.DivideOrZero(end[i] - beginning[i], values.Times[i]), CalcItemProperties.LoadSideAcceleration);
            var inertias = FormulaHelper.Build<V, VA, A, AA>(values.Count, i =>
            {
                var middle = (beginningDiameters[i] + endDiameters[i]) / 2;
                return density * width * pi / 32 * (middle * middle * middle * middle - minDiameter * minDiameter * minDiameter * minDiameter) + bobbinInertia;
            }, CalcItemProperties.LoadSideInertia);
            var torques = FormulaHelper.Build<V, VA, A, AA>(values.Count, i =>
            {
                var tensionTorque = (tension + values.Thrusts[i]) * (beginningDiameters[i] + endDiameters[i]) / 4;
                return inertias[i] * accelerations[i] + FormulaHelper.WithEfficiency(isWinder ? tensionTorque : -tensionTorque, average[i], efficiency);
            }, CalcItemProperties.LoadSideTorque);
            history?.AddSymbols(lengths);
            return MechanismCalc.Result(mech, values, history, beginning, end, average, accelerations, inertias, torques,
                new[] { "Dmin", "Dmax", "hMatl", "bMatl", "ρMatl", "FT", "JBob", "ηL" }, Option<CalcValue<HistoricalValue, HistoricalValueAdapter>>.None, beginningDiameters, endDiameters);
        }
    }
}
