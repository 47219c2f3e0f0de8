using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Roll feed: material fed between a driven roll A and a pressing roll B turned by it.
    /// Elements: FT feed resistance (back tension) of the material, DRA and DRB roll diameters,
    /// JRA and JRB roll inertias, FN pressing force, DBA and DBB bearing diameters of the rolls,
    /// μ bearing friction coefficient, ηL efficiency; the material mass WL and the external force
    /// FC per segment from the motion pattern.
    /// </summary>
    public static class RollFeed
    {
        /// <summary>One circumference of the driven roll per revolution: π·DRA times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, SyneRia.Math.MathEx.PI * MechanismCalc.Value(args, "DRA"));

        /// <summary>
        /// Roll B turns DRA / DRB times as fast as roll A. The pressing force loads both bearings;
        /// their friction torques, taken to the surface of roll A, give
        /// F = m·a + FT + FC + sgn(v)·μ·FN·(DBA + DBB·DRA / DRB) / DRA. At roll A by r = DRA / 2:
        /// J = m·r² + JRA + JRB·(DRA / DRB)², T = (JRA + JRB·(DRA / DRB)²)·α + F·r / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, true);
            var feedForce = MechanismCalc.Input<V, VA>(mech, "FT");
            var diameterA = MechanismCalc.Input<V, VA>(mech, "DRA");
            var diameterB = MechanismCalc.Input<V, VA>(mech, "DRB");
            var speedRatio = diameterA / diameterB;
            var bearingFriction = MechanismCalc.Input<V, VA>(mech, "μ") * MechanismCalc.Input<V, VA>(mech, "FN")
                * (MechanismCalc.Input<V, VA>(mech, "DBA") + MechanismCalc.Input<V, VA>(mech, "DBB") * speedRatio) / diameterA;
            return MechanismCalc.Linear(mech, values, history,
                diameterA / 2,
                (MechanismCalc.Input<V, VA>(mech, "JRA") + MechanismCalc.Input<V, VA>(mech, "JRB") * speedRatio * speedRatio).AsOption(),
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => values.Loads[i],
                (i, mass) => FormulaHelper.Terms(mass * values.Accelerations[i], feedForce, values.Thrusts[i],
                    MechanismCalc.AgainstMotion(values.AverageSpeeds[i], bearingFriction)),
                "FT", "DRA", "DRB", "JRA", "JRB", "FN", "DBA", "DBB", "μ", "ηL");
        }
    }
}
