using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Generic linear load: a load moving ΔSL per revolution of the mechanism's input shaft, on a
    /// slope θ. Elements: ΔSL travel per revolution, μ friction coefficient, θ slope (optional),
    /// ηL efficiency, TCM motor-side counter torque; WL and FC per segment from the motion
    /// pattern.
    /// </summary>
    public static class GenericLinear
    {
        /// <summary>ΔSL per revolution times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, MechanismCalc.Value(args, "ΔSL"));

        /// <summary>
        /// F = WL·a + WL·g·sin θ + sgn(v)·μ·WL·g·cos θ + FC, at the shaft by r = ΔSL / 2π:
        /// J = WL·r², T = F·r / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var angle = MechanismCalc.InputOrZero<V, VA>(mech, "θ");
            return MechanismCalc.Linear(mech, values, history,
                MechanismCalc.Input<V, VA>(mech, "ΔSL") / (2 * FormulaHelper.Pi<V, VA>()),
                Option<CalcValue<V, VA>>.None,
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => values.Loads[i],
                (i, mass) => FormulaHelper.Terms(mass * values.Accelerations[i], MechanismCalc.Slope(mass, angle),
                    MechanismCalc.Friction(values.AverageSpeeds[i], coefficient, mass, angle), values.Thrusts[i]),
                "ΔSL", "μ", "θ", "ηL");
        }
    }
}
