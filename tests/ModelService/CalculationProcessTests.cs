namespace Tests.ModelService
{
    using System;
    using System.Linq;

    using global::Calculation.History;
    using global::Calculation.Scripting;
    using global::ModelService.Component;
    using global::ModelService.Component.Mechanism;
    using global::ModelService.Component.Result;

    using Xunit;

    using static ModelData;

    /// <summary>
    /// The calculation in history mode, as the calculation process screen is built from it: the
    /// same numbers as the decimal mode, each step read as its formula and with the values put in.
    /// </summary>
    [Collection("ModelService")]
    public class CalculationProcessTests
    {
        [Fact]
        public void HistoryGivesTheSameNumbersAndReadsAsTheProcessScreen()
        {
            // Lead 10 mm, table 20 kg, horizontal, μ 0.1, ηL 0.9, screw 0.001 kg·m²; 100 mm in 0.5 s
            // with 0.1 s ramps: v = 0.25 m/s, r = PB/2π = 1.59155e-3 m/rad, ω = v/r = 157.080 rad/s,
            // α = 2.5/r = 1570.796 rad/s², J = m·r² + JB = 1.05066e-3 kg·m². Friction μ·m·g = 19.6133 N.
            // Accelerating: JB·α + (m·a + 19.6133)·r/ηL = 1.693900; constant: 19.6133·r/ηL = 0.034684;
            // braking, the load drives back through ηL:
            // TL3 = JB·αL3 + FL3·r·ηL = 0.001·(−1570.796) + (−30.3867·1.59155e-3·0.9) = −1.614322 N·m.
            var screw = new LoadMechanism("BallScrew", new[] { new ElementGroup(new IElementType[]
            {
                Element("PB", 0.01m, "Length", "mm"), Element("JB", 0.001m, "InertiaMoment", "kg・m²"), Element("WT", 20m, "Mass", "kg"),
                Element("FF", 0m, "Force", "N"), Element("μ", 0.1m), Element("ηL", 0.9m),
            }) });
            var motion = Motion(new[] { 0.1m, 0.3m, 0.1m }, new[] { 0m, 0.25m, 0.25m, 0m });
            var history = new CalcHistory();

            var numbers = screw.CalculateForMotorSizing(Values(screw), motion);
            var explained = screw.CalculateForCalcHistory(Values(screw), motion, history);

            Assert.Equal(new[] { 0m, 157.080m, 157.080m }, numbers.BeginningRotationVelocities.Select(v => Math.Round(v.ToDecimal(), 3)));
            Assert.Equal(new[] { 1570.796m, 0m, -1570.796m }, numbers.Accelerations.Select(a => Math.Round(a.ToDecimal(), 3)));
            Assert.Equal(new[] { 0.00105066m, 0.00105066m, 0.00105066m }, numbers.TotalInertias.Select(j => Math.Round(j.ToDecimal(), 8)));
            Assert.Equal(new[] { 1.693900m, 0.034684m, -1.614322m }, numbers.Torques.Select(t => Math.Round(t.ToDecimal(), 6)));
            Assert.Equal(numbers.Torques.Select(t => t.ToDecimal()), explained.Torques.Select(t => t.ToDecimal()));
            Assert.Equal(numbers.TotalInertias.Select(t => t.ToDecimal()), explained.TotalInertias.Select(t => t.ToDecimal()));

            var steps = CalculationItem.CreateCalculationItems(history.Calc).ToList();
            var braking = steps.Single(s => s.Caption == "LoadSideTorque").Expressions.Last();
            Assert.Equal("TL3", braking.Symbol.ToString());
            Assert.Equal("JB * αL3 + FL3 * r * ηL", braking.Expression.ToString());
            Assert.Equal("0.001 * (-1570.796) + (-30.39 * 0.00159155 * 0.900)", braking.AssignedExpression.ToString());
            Assert.Equal("-1.614", braking.Value);
            Assert.Equal("N・m", braking.Unit);
            // The lead is an input: shown by its symbol, in its standard unit.
            var lead = UsedSymbol.CreateSymbols(history.Symbols).First();
            Assert.Equal(new[] { "PB", "0.010", "m" }, new[] { lead.Symbol.ToString(), lead.Value, lead.Unit });
            // Through a 1:5 stage the motor turns 5 times per lead: 2 mm per motor revolution.
            Assert.Equal(0.002m, screw.CalculateDistancePerRev(new ScriptGlobalsForDistancePerRev(Values(screw), Stages(1m, 0.2m), 1m)), 10);
        }
    }
}
