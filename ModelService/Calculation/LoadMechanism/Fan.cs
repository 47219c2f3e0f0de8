using System.Collections.Generic;
using System.Linq;
using Calculation.Data;
using Calculation.History;
using Calculation.Scripting;
using SyneRia.Core;

namespace Calculation.LoadMechanism
{
    /// <summary>
    /// Fan: a square-law load that blows the air flow Q against the pressure Pa at the highest
    /// speed of the motion pattern. Elements: Q air flow (m³/s), Pa pressure (Pa), JF fan
    /// inertia, JOL other load inertia, ηL efficiency (fan and drive), TSU starting torque. The
    /// fan turns with the mechanism's input shaft.
    /// </summary>
    public static class Fan
    {
        /// <summary>One fan revolution per revolution: 2π times the transmission ratios.</summary>
        public static decimal CalcDistancePerRev(ScriptGlobalsForDistancePerRev args)
            => MechanismCalc.DistancePerRev(args, 2 * SyneRia.Math.MathEx.PI);

        /// <summary>
        /// The shaft power at the highest speed is PF = Q·Pa, see <see cref="FluidLoad.CalcForMotorSizing"/>.
        /// </summary>
        public static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, Segments motion, CalcHistory history)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
            => FluidLoad.CalcForMotorSizing(mech, new MotionValues<V, VA, A, AA>(motion, false), history,
                MechanismCalc.Input<V, VA>(mech, "Q") * MechanismCalc.Input<V, VA>(mech, "Pa"),
                MechanismCalc.Input<V, VA>(mech, "JF") + MechanismCalc.Input<V, VA>(mech, "JOL"),
                "Q", "Pa", "JF", "JOL", "ηL");
    }

    /// <summary>
    /// Fan and pump: the load torque grows with the square of the speed and reaches the fluid
    /// power PF at the highest speed ωmax of the pattern, TF = PF / ωmax·ω² / ωmax² (the mean of
    /// ω² over a segment whose speed runs linearly); T = J·α + sgn(ω)·TF / ηL.
    /// </summary>
    internal static class FluidLoad
    {
        internal static ScriptResult<V, VA, A, AA> CalcForMotorSizing<V, VA, A, AA>(HistoricalArray mech, MotionValues<V, VA, A, AA> values, CalcHistory history,
            CalcValue<V, VA> fluidPower, CalcValue<V, VA> inertia, params string[] symbols)
            where VA : IValueAdapter<V>, new() where A : IList<CalcValue<V, VA>> where AA : IArrayAdapter<V, VA, A>, new()
        {
            var power = fluidPower.ToCalcValue(CalcItemProperties.FluidPower);
            var maxSpeed = FormulaHelper.MaxOf(values.BeginningSpeeds.Concat(values.EndSpeeds).Select(v => v.Abs()))
                .ToCalcValue(CalcItemProperties.LoadMaxAngularVelocity);
            history?.AddCalcs(power, maxSpeed);
            return MechanismCalc.Rotary(mech, values, history,
                Option<CalcValue<V, VA>>.None,
                Option<CalcValue<V, VA>>.None,
                MechanismCalc.Input<V, VA>(mech, "ηL"),
                i => inertia,
                i => (maxSpeed.ToDecimal() == 0 || values.AverageSpeeds[i].ToDecimal() == 0)
                    ? CalcValue<V, VA>.Zero
                    : values.AverageSpeeds[i].Sign() * power / maxSpeed * FormulaHelper.MeanSquare(values.BeginningSpeeds[i], values.EndSpeeds[i]) / (maxSpeed * maxSpeed),
                symbols);
        }
    }
}
