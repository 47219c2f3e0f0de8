using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Belt conveyor: a belt carrying its load, driven by a roller of diameter DR, on a slope θ.
    /// Elements: WB belt mass, DR drive roller diameter, JR inertia of the rollers, μ friction
    /// coefficient, θ slope (optional), ηL efficiency; WL and FC per segment from the motion
    /// pattern.
    /// </summary>
    public static class Conveyor
    {
        /// <summary>One roller circumference per revolution: π·DR times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, SyneRia.Math.MathEx.PI * MechanismCalc.Value(args, "DR"));

        /// <summary>
        /// The belt runs round, so only the load is lifted: F = m·a + WL·g·sin θ +
        /// sgn(v)·μ·m·g·cos θ + FC with m = WB + WL, at the roller by r = DR / 2: J = m·r² + JR,
        /// T = JR·α + F·r / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var beltMass = MechanismCalc.Input<V, VA>(mech, "WB");
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var angle = MechanismCalc.InputOrZero<V, VA>(mech, "θ");
            return MechanismCalc.Linear(mech, values, history,
                MechanismCalc.Input<V, VA>(mech, "DR") / 2,
                MechanismCalc.Input<V, VA>(mech, "JR").AsOption(),
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => beltMass + values.Loads[i],
                (i, mass) => FormulaHelper.Terms(mass * values.Accelerations[i], MechanismCalc.Slope(values.Loads[i], angle),
                    MechanismCalc.Friction(values.AverageSpeeds[i], coefficient, mass, angle), values.Thrusts[i]),
                "WB", "DR", "JR", "μ", "θ", "ηL");
        }
    }
}
