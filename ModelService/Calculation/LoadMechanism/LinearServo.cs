using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Linear servo: a table with its load carried by the linear motor's mover on a guide.
    /// Elements: WT table mass, FF other friction force, μ friction coefficient of the guide
    /// (also given on as the motor's friction coefficient); WL and FC per segment from the
    /// motion pattern. The load side stays linear: speeds in m/s, masses in kg, thrusts in N.
    /// </summary>
    public static class LinearServo
    {
        /// <summary>The mover travels with the load, so the motor speed is the load speed: 1.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => 1m;

        /// <summary>F = m·a + sgn(v)·(μ·m·g + FF) + FC with m = WT + WL.</summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var tableMass = MechanismCalc.Input<V, VA>(mech, "WT");
            var otherFriction = MechanismCalc.Input<V, VA>(mech, "FF");
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var masses = FormulaHelper.Build<V, VA, A, AA>(values.Count, i => tableMass + values.Loads[i], CalcItemProperties.MovingMass);
            var thrusts = FormulaHelper.Build<V, VA, A, AA>(values.Count,
                i => FormulaHelper.Terms(
                    masses[i] * values.Accelerations[i],
                    MechanismCalc.Friction(values.AverageSpeeds[i], coefficient, masses[i], CalcValue<V, VA>.Zero),
                    MechanismCalc.AgainstMotion(values.AverageSpeeds[i], otherFriction),
                    values.Thrusts[i]),
                CalcItemProperties.LoadForce);
            return MechanismCalc.Result(mech, values, history, values.BeginningSpeeds, values.EndSpeeds, values.AverageSpeeds, values.Accelerations,
                masses, thrusts, new[] { "WT", "FF", "μ" }, MechanismCalc.Optional(mech, "μ"));
        }
    }
}
