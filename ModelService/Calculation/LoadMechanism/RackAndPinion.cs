using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Rack and pinion: a carriage with its load moved by a pinion of pitch diameter DP, on a
    /// slope θ. Elements: WR moving mass of rack or carriage, DP pinion diameter, JP pinion
    /// inertia, μ friction coefficient, θ slope (optional), ηL efficiency; WL and FC per segment
    /// from the motion pattern.
    /// </summary>
    public static class RackAndPinion
    {
        /// <summary>One pinion circumference per revolution: π·DP times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, SyneRia.Math.MathEx.PI * MechanismCalc.Value(args, "DP"));

        /// <summary>
        /// F = m·a + m·g·sin θ + sgn(v)·μ·m·g·cos θ + FC with m = WR + WL, at the pinion by
        /// r = DP / 2: J = m·r² + JP, T = JP·α + F·r / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var rackMass = MechanismCalc.Input<V, VA>(mech, "WR");
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var angle = MechanismCalc.InputOrZero<V, VA>(mech, "θ");
            return MechanismCalc.Linear(mech, values, history,
                MechanismCalc.Input<V, VA>(mech, "DP") / 2,
                MechanismCalc.Input<V, VA>(mech, "JP").AsOption(),
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => rackMass + values.Loads[i],
                (i, mass) => FormulaHelper.Terms(mass * values.Accelerations[i], MechanismCalc.Slope(mass, angle),
                    MechanismCalc.Friction(values.AverageSpeeds[i], coefficient, mass, angle), values.Thrusts[i]),
                "WR", "DP", "JP", "μ", "θ", "ηL");
        }
    }
}
