namespace Tests.ModelService
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Calculation;
    using global::Calculation.Scripting;
    using global::ModelService.Component.Mechanism;
    using global::SyneRia.Math;

    using Xunit;

    using static ModelData;

    /// <summary>
    /// The load side of each mechanism group, entered as SingleAxisCalculation and SizeCalculator
    /// enter it: LoadMechanism.CalculateDistancePerRev and CalculateForMotorSizing over the element
    /// values and the motion segments (the ball screw's in CalculationProcessTests).
    /// g = 9.80665 m/s².
    /// </summary>
    [Collection("ModelService")]
    public class MechanismCalculationTests
    {
        static decimal[] Of<V, VA>(IEnumerable<CalcValue<V, VA>> values) where VA : IValueAdapter<V>, new()
            => values.Select(v => v.ToDecimal()).ToArray();

        static void Near(decimal[] expected, decimal[] actual, int digits)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (var i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], actual[i], digits);
            }
        }

        [Fact]
        public void RotaryTableAddsDiskLoadAndSupportFriction()
        {
            // Disk 10 kg of 0.4 m, load 2 kg at 0.15 m: J = 10·0.4²/8 + 2·0.15² = 0.245 kg·m².
            // 0 to 2π rad/s in 0.2 s: α = 31.4159 rad/s². Friction on the 0.1 m support:
            // 0.05·12·g·0.05 = 0.294200 N·m. η 0.8: (J·α + 0.2942)/0.8 = 9.988877, 0.2942/0.8 = 0.367749,
            // braking (−J·α + 0.2942)·0.8 = −5.922162.
            var table = Mechanism("RotaryTable", ("WT", 10m), ("DT", 0.4m), ("R", 0.15m), ("JOL", 0m), ("DSP", 0.1m), ("μ", 0.05m), ("ηL", 0.8m));
            var speed = 2 * MathEx.PI;

            var load = table.CalculateForMotorSizing(Values(table), Motion(new[] { 0.2m, 0.6m, 0.2m }, new[] { 0m, speed, speed, 0m }, load: 2m));

            Near(new[] { 0.245m, 0.245m, 0.245m }, Of(load.TotalInertias), 9);
            Near(new[] { 9.988877m, 0.367749m, -5.922162m }, Of(load.Torques), 6);
            // One table turn per shaft turn, through a 1:10 stage: 2π/10 rad per motor revolution.
            Assert.Equal(0.6283185m, table.CalculateDistancePerRev(new ScriptGlobalsForDistancePerRev(Values(table), Stages(1m, 0.1m), 1m)), 7);
        }

        [Fact]
        public void WinderRollGrowsAndUnwinderRollShrinks()
        {
            // Bobbin 0.1 m, full roll 0.3 m, material 1 mm thick, 0.5 m wide, 1000 kg/m³, tension
            // 50 N, bobbin 0.01 kg·m². 10 m are done: holding 1 s, then 0 to 1 m/s in 1 s (0.5 m more).
            // Winding, D = √(Dmin² + 4·h·L/π): 0.150773 m at 10 m; holding T = FT·D/2 = 3.769317 N·m,
            // J = ρ·b·π/32·(D⁴ − Dmin⁴) + JBob = 0.030458 kg·m²; at 10.5 m ω = 2v/D = 13.083074 rad/s.
            // Unwinding, D = √(Dmax² − 4·h·L/π): 0.277971 m; the tension drives: T = −6.949263 N·m,
            // J = 0.298157 kg·m²; at 10.5 m ω = 7.224833 rad/s.
            var motion = Motion(new[] { 1m, 1m }, new[] { 0m, 0m, 1m }, positions: new[] { 10m, 10m });
            var values = new[] { ("Dmin", 0.1m), ("Dmax", 0.3m), ("hMatl", 0.001m), ("bMatl", 0.5m), ("ρMatl", 1000m), ("FT", 50m), ("JBob", 0.01m), ("ηL", 1m) };
            LoadMechanism Roll(WinderType type) => new WinderLoadMechanism("WinderUnwinder", 1, "", LoadMechanismType.Linear, Elements(values), false, null, InclinationType.None, type);
            var winder = Roll(WinderType.Winder);
            var unwinder = Roll(WinderType.Unwinder);

            var wound = winder.CalculateForMotorSizing(Values(winder), motion);
            var unwound = unwinder.CalculateForMotorSizing(Values(unwinder), motion);

            Assert.Equal(3.769317m, wound.Torques[0].ToDecimal(), 6);
            Assert.Equal(0.030458m, wound.TotalInertias[0].ToDecimal(), 6);
            Assert.Equal(13.083074m, wound.EndRotationVelocities[1].ToDecimal(), 6);
            Assert.Equal(-6.949263m, unwound.Torques[0].ToDecimal(), 6);
            Assert.Equal(0.298157m, unwound.TotalInertias[0].ToDecimal(), 6);
            Assert.Equal(7.224833m, unwound.EndRotationVelocities[1].ToDecimal(), 6);
            // One bobbin circumference per revolution: π·0.1 m.
            Assert.Equal(0.3141593m, winder.CalculateDistancePerRev(new ScriptGlobalsForDistancePerRev(Values(winder), Stages(1m), 1m)), 7);
        }

        [Fact]
        public void FanAndPumpTorqueGrowsWithTheSquareOfTheSpeed()
        {
            // Fan 0.5 m³/s against 1000 Pa at 100 rad/s: 500 W, TF = 5 N·m at full speed, ∝ ω².
            // η 0.8, fan 0.1 kg·m², 0 to 100 rad/s in 1 s: accelerating (0.1·100 + 5/3)/0.8 = 14.583333
            // (mean of ω² over the ramp is ωmax²/3); full speed 5/0.8 = 6.25.
            // Pump 0.01 m³/s, 10 m head, 1000 kg/m³: ρ·g·Q·H = 980.665 W, 9.80665 N·m/0.8 = 12.2583125.
            var motion = Motion(new[] { 1m, 2m, 1m }, new[] { 0m, 100m, 100m, 0m });
            var fan = Mechanism("Fan", ("Q", 0.5m), ("Pa", 1000m), ("JF", 0.1m), ("JOL", 0m), ("ηL", 0.8m));
            var pump = Mechanism("Pump", ("Q", 0.01m), ("H", 10m), ("ρ", 1000m), ("JP", 0.1m), ("JOL", 0m), ("ηL", 0.8m));

            var blown = fan.CalculateForMotorSizing(Values(fan), motion);
            var pumped = pump.CalculateForMotorSizing(Values(pump), motion);

            Near(new[] { 14.583333m, 6.25m }, Of(blown.Torques).Take(2).ToArray(), 6);
            Assert.Equal(0.1m, blown.TotalInertias[0].ToDecimal(), 9);
            Assert.Equal(12.2583125m, pumped.Torques[1].ToDecimal(), 7);
        }

        [Fact]
        public void CrankWeighsTheSliderByItsSpeedRatio()
        {
            // Crank 0.1 m, rod 0.3 m, crank inertia 0.01 kg·m², slider 5 kg, μ 0.2. The slider moves
            // k = dx/dθ = −a·sin θ − a²·sin θ·cos θ / (b·√(1 − (a/b)²·sin²θ)) per radian.
            // 0 to π at π rad/s: at the middle, π/2, k = −0.1: J = 0.01 + 5·0.1² = 0.06, friction
            // torque μ·W·g·|k| = 0.980665 N·m. 0 to π/2 at π/4 rad/s: at π/4, k = −0.0878605:
            // J = 0.01 + 5·0.0878605² = 0.0485974.
            var crank = Mechanism("Crank", ("LCrk", 0.1m), ("LRod", 0.3m), ("JCrk", 0.01m), ("μ", 0.2m), ("ηL", 1m));
            var pi = MathEx.PI;

            var halfTurn = crank.CalculateForMotorSizing(Values(crank), Motion(new[] { 1m }, new[] { pi, pi }, load: 5m, crankAngles: new[] { 0m }));
            var quarterTurn = crank.CalculateForMotorSizing(Values(crank), Motion(new[] { 2m }, new[] { pi / 4, pi / 4 }, load: 5m, crankAngles: new[] { 0m }));

            Assert.Equal(0.06m, halfTurn.TotalInertias[0].ToDecimal(), 6);
            Assert.Equal(0.980665m, halfTurn.Torques[0].ToDecimal(), 6);
            Assert.Equal(0.0485974m, quarterTurn.TotalInertias[0].ToDecimal(), 7);
        }
    }
}
