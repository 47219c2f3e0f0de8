using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Generic rotary load: a load turning ΔSL (rad) per revolution of the mechanism's input
    /// shaft. Elements: ΔSL angle per revolution, ηL efficiency, TCM motor-side counter torque;
    /// the load inertia JL and the load torque TC per segment from the motion pattern.
    /// </summary>
    public static class GenericRotary
    {
        /// <summary>ΔSL per revolution times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, MechanismCalc.Value(args, "ΔSL"));

        /// <summary>
        /// The shaft turns n = 2π / ΔSL times per load revolution: ωL = n·ω, J = JL / n²,
        /// T = (JL·α + TC) / n / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, false);
            return MechanismCalc.Rotary(mech, values, history,
                (2 * FormulaHelper.Pi<V, VA>() / MechanismCalc.Input<V, VA>(mech, "ΔSL")).AsOption(),
                Option<CalcValue<V, VA>>.None,
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => values.Loads[i],
                i => values.Thrusts[i],
                "ΔSL", "ηL");
        }
    }
}
