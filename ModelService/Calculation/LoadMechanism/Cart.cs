using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Cart: a cart with its load driven by its wheels of diameter DWh, on a slope θ. Elements:
    /// WCart cart mass, DWh wheel diameter, JWh inertia of the driven wheels, μ rolling friction
    /// coefficient, θ slope (optional), ηL efficiency; WL and FC per segment from the motion
    /// pattern.
    /// </summary>
    public static class Cart
    {
        /// <summary>One wheel circumference per revolution: π·DWh times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, SyneRia.Math.MathEx.PI * MechanismCalc.Value(args, "DWh"));

        /// <summary>
        /// F = m·a + m·g·sin θ + sgn(v)·μ·m·g·cos θ + FC with m = WCart + WL, at the wheels by
        /// r = DWh / 2: J = m·r² + JWh, T = JWh·α + F·r / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var cartMass = MechanismCalc.Input<V, VA>(mech, "WCart");
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var angle = MechanismCalc.InputOrZero<V, VA>(mech, "θ");
            return MechanismCalc.Linear(mech, values, history,
                MechanismCalc.Input<V, VA>(mech, "DWh") / 2,
                MechanismCalc.Input<V, VA>(mech, "JWh").AsOption(),
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => cartMass + values.Loads[i],
                (i, mass) => FormulaHelper.Terms(mass * values.Accelerations[i], MechanismCalc.Slope(mass, angle),
                    MechanismCalc.Friction(values.AverageSpeeds[i], coefficient, mass, angle), values.Thrusts[i]),
                "WCart", "DWh", "JWh", "μ", "θ", "ηL");
        }
    }
}
