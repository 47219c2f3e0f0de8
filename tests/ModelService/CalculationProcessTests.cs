namespace Tests.ModelService
{
    using System.Linq;

    using global::Calculation.History;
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
            // The ball screw of MechanismCalculationTests with a 0.001 kg·m² screw. Braking:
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

            Assert.Equal(numbers.Torques.Select(t => t.ToDecimal()), explained.Torques.Select(t => t.ToDecimal()));
            Assert.Equal(numbers.TotalInertias.Select(t => t.ToDecimal()), explained.TotalInertias.Select(t => t.ToDecimal()));
            Assert.Equal(-1.614322m, explained.Torques[2].ToDecimal(), 6);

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
        }
    }
}
