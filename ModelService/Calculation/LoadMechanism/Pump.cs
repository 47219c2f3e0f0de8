using System.Collections.Generic;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Pump: a square-law load that delivers the flow Q of a liquid of density ρ against the head
    /// H at the highest speed of the motion pattern. Elements: Q flow (m³/s), H total head (m),
    /// ρ liquid density, JP pump inertia, JOL other load inertia, ηL efficiency (pump and drive),
    /// TSU starting torque. The pump turns with the mechanism's input shaft.
    /// </summary>
    public static class Pump
    {
        /// <summary>One pump revolution per revolution: 2π times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, 2 * SyneRia.Math.MathEx.PI);

        /// <summary>
        /// The shaft power at the highest speed is PF = ρ·g·Q·H, see <see cref="FluidLoad.CalcForMotorSizing"/>.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FluidLoad.CalcForMotorSizing(mech, new MotionValues<V, VA, A, AA>(motion, false), history,
                MechanismCalc.Input<V, VA>(mech, "ρ") * FormulaHelper.Gravity<V, VA>() * MechanismCalc.Input<V, VA>(mech, "Q") * MechanismCalc.Input<V, VA>(mech, "H"),
                MechanismCalc.Input<V, VA>(mech, "JP") + MechanismCalc.Input<V, VA>(mech, "JOL"),
                "Q", "H", "ρ", "JP", "JOL", "ηL");
    }
}
