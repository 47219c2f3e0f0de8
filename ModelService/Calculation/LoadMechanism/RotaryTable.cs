using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Rotary table: a disk table turning on its support, its load placed at the radius R.
    /// Elements: WT table mass, DT table diameter, R radius of the load's position, JOL other load
    /// inertia, DSP diameter of the table's support (where the friction acts), μ friction
    /// coefficient, ηL efficiency; the load mass WL and an external torque TC per segment from the
    /// motion pattern. The table turns with the mechanism's input shaft.
    /// </summary>
    public static class RotaryTable
    {
        /// <summary>One table revolution per revolution: 2π times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, 2 * SyneRia.Math.MathEx.PI);

        /// <summary>
        /// J = WT·DT² / 8 + WL·R² + JOL, the friction torque of the table and load on the support
        /// sgn(ω)·μ·(WT + WL)·g·DSP / 2; T = J·α + (friction + TC) / ηL.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var values = new MotionValues<V, VA, A, AA>(motion, false);
            var tableMass = MechanismCalc.Input<V, VA>(mech, "WT");
            var tableDiameter = MechanismCalc.Input<V, VA>(mech, "DT");
            var radius = MechanismCalc.Input<V, VA>(mech, "R");
            var otherInertia = MechanismCalc.Input<V, VA>(mech, "JOL");
            var supportRadius = MechanismCalc.Input<V, VA>(mech, "DSP") / 2;
            var coefficient = MechanismCalc.Input<V, VA>(mech, "μ");
            var tableInertia = tableMass * tableDiameter * tableDiameter / 8;
            return MechanismCalc.Rotary(mech, values, history,
                Option<CalcValue<V, VA>>.None,
                Option<CalcValue<V, VA>>.None,
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => tableInertia + values.Loads[i] * radius * radius + otherInertia,
                i =>
                {
                    var friction = MechanismCalc.Friction(values.AverageSpeeds[i], coefficient, tableMass + values.Loads[i], CalcValue<V, VA>.Zero);
                    return FormulaHelper.Terms(ReferenceEquals(friction, CalcValue<V, VA>.Zero) ? friction : friction * supportRadius, values.Thrusts[i]);
                },
                "WT", "DT", "R", "JOL", "DSP", "μ", "ηL");
        }
    }
}
