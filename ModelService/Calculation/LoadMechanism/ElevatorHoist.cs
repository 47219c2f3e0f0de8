using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Elevator (hoist): a cage with its load and a counterweight hanging on a chain or rope over
    /// a sprocket (sheave) of diameter DS; a positive speed lifts the cage. Elements: WH cage
    /// mass, WCW counterweight, WCh chain (rope) mass, DS sprocket diameter, JS sprocket inertia,
    /// ηL efficiency; WL and FC per segment from the motion pattern.
    /// </summary>
    public static class ElevatorHoist
    {
        /// <summary>One sprocket circumference per revolution: π·DS times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, SyneRia.Math.MathEx.PI * MechanismCalc.Value(args, "DS"));

        /// <summary>
        /// All masses move together and the counterweight offsets the cage's weight:
        /// F = m·a + (WH + WL − WCW)·g + FC with m = WH + WL + WCW + WCh, at the sprocket by
        /// r = DS / 2: J = m·r² + JS, T = JS·α + F·r / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var cageMass = MechanismCalc.Input<V, VA>(mech, "WH");
            var counterweight = MechanismCalc.Input<V, VA>(mech, "WCW");
            var chainMass = MechanismCalc.Input<V, VA>(mech, "WCh");
            return MechanismCalc.Linear(mech, values, history,
                MechanismCalc.Input<V, VA>(mech, "DS") / 2,
                MechanismCalc.Input<V, VA>(mech, "JS").AsOption(),
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => cageMass + values.Loads[i] + counterweight + chainMass,
                (i, mass) => mass * values.Accelerations[i] + (cageMass + values.Loads[i] - counterweight) * FormulaHelper.Gravity<V, VA>() + values.Thrusts[i],
                "WH", "WCW", "WCh", "DS", "JS", "ηL");
        }
    }
}
