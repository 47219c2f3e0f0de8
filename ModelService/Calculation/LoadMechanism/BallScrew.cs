using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Ball screw: a table with its load (and a counterweight) driven by a screw of lead PB, on a
    /// slope θ (90° for a vertical axis). Elements: PB lead, JB screw inertia, WT table mass,
    /// WCW counterweight (optional), FF other friction force, μ friction coefficient, θ slope
    /// (optional), ηL efficiency; the load WL and the external force FC come per segment from the
    /// motion pattern.
    /// </summary>
    public static class BallScrew
    {
        /// <summary>The lead per motor revolution: PB times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, MechanismCalc.Value(args, "PB"));

        /// <summary>
        /// F = m·a + (WT + WL − WCW)·g·sin θ + sgn(v)·(μ·(WT + WL)·g·cos θ + FF) + FC with
        /// m = WT + WL + WCW, turned into torque at the screw by r = PB / 2π, with the screw
        /// inertia JB: J = m·r² + JB, T = JB·α + F·r / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var lead = MechanismCalc.Input<V, VA>(mech, "PB");
            var tableMass = MechanismCalc.Input<V, VA>(mech, "WT");
            var counterweight = MechanismCalc.InputOrZero<V, VA>(mech, "WCW");
            var otherFriction = MechanismCalc.Input<V, VA>(mech, "FF");
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var angle = MechanismCalc.InputOrZero<V, VA>(mech, "θ");
            return MechanismCalc.Linear(mech, values, history,
                lead / (2 * FormulaHelper.Pi<V, VA>()),
                MechanismCalc.Input<V, VA>(mech, "JB").AsOption(),
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => (counterweight.ToDecimal() == 0) ? tableMass + values.Loads[i] : tableMass + values.Loads[i] + counterweight,
                (i, mass) => FormulaHelper.Terms(
                    mass * values.Accelerations[i],
                    MechanismCalc.Slope((counterweight.ToDecimal() == 0) ? tableMass + values.Loads[i] : tableMass + values.Loads[i] - counterweight, angle),
                    MechanismCalc.Friction(values.AverageSpeeds[i], coefficient, tableMass + values.Loads[i], angle),
                    MechanismCalc.AgainstMotion(values.AverageSpeeds[i], otherFriction),
                    values.Thrusts[i]),
                "PB", "JB", "WT", "WCW", "FF", "μ", "θ", "ηL");
        }
    }
}
