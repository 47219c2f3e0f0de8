using System.Collections.Generic;
using SyneRia;

namespace Calculation.History
{
    /// <summary>
    /// The history mode: every operation gives a <see cref="HistoricalValue"/> whose expression is
    /// built from its operands' symbols and whose assigned expression from their values.
    /// </summary>
    public sealed class HistoricalValueAdapter : IValueAdapter<HistoricalValue>
    {
        public HistoricalValue FromDecimal(decimal value) => new HistoricalValue(value);

        /// <summary>
        /// A named input reads as its symbol, with no assigned expression (as element values do);
        /// a property without a symbol (<see cref="CalcItemProperties.None"/>) gives a constant.
        /// </summary>
        public HistoricalValue Create(decimal value, CalcItemProperty property)
            => MString.IsNullOrEmpty(property.Symbol)
                ? new HistoricalValue(value)
                : new HistoricalValue(value, property.Symbol, property.Caption, property.Symbol, MString.Empty, property.DecimalScale, property.Unit);

        /// <summary>
        /// The value under the property's name; its expression is the expression of
        /// <paramref name="value"/> (or its symbol when it is named). A property without a symbol
        /// leaves the value as it is.
        /// </summary>
        public HistoricalValue Rename(HistoricalValue value, CalcItemProperty property)
            => MString.IsNullOrEmpty(property.Symbol)
                ? value
                : new HistoricalValue(value.Number, property.Symbol, property.Caption, value.SymbolicText(0, false), value.NumericText(0, false), property.DecimalScale, property.Unit);

        public HistoricalValue FromHistorical(HistoricalValue value) => value;

        public decimal ToDecimal(HistoricalValue value) => value.Number;

        public IHistoricalValue AsHistorical(HistoricalValue value) => value;

        public HistoricalValue Unary(decimal result, CalcOperation operation, HistoricalValue operand)
        {
            switch (operation.Kind)
            {
                case CalcOperationKind.Prefix:
                    return new HistoricalValue(
                        result,
                        new MString(operation.Text, operand.SymbolicText(operation.LeftMinimum, false)),
                        new MString(operation.Text, operand.NumericText(operation.LeftMinimum, false)),
                        operation.Precedence);
                case CalcOperationKind.Absolute:
                    return new HistoricalValue(
                        result,
                        new MString(operation.Text, operand.SymbolicText(0, false), operation.Text),
                        new MString(operation.Text, operand.NumericText(0, false), operation.Text),
                        operation.Precedence);
                default:
                    return this.Nary(result, operation, new[] { operand });
            }
        }

        public HistoricalValue Binary(decimal result, CalcOperation operation, HistoricalValue left, HistoricalValue right)
            => this.Nary(result, operation, new[] { left, right });

        public HistoricalValue Nary(decimal result, CalcOperation operation, IReadOnlyList<HistoricalValue> operands)
        {
            var symbolic = new List<MString>();
            var numeric = new List<MString>();
            if (operation.Kind == CalcOperationKind.Infix)
            {
                for (var i = 0; i < operands.Count; i++)
                {
                    if (i > 0)
                    {
                        symbolic.Add(operation.Text);
                        numeric.Add(operation.Text);
                    }
                    var isRight = (i > 0);
                    var minimum = isRight ? operation.RightMinimum : operation.LeftMinimum;
                    symbolic.Add(operands[i].SymbolicText(minimum, isRight));
                    numeric.Add(operands[i].NumericText(minimum, isRight));
                }
            }
            else
            {
                // A function call: name(a, b, ...).
                symbolic.Add(operation.Text + "(");
                numeric.Add(operation.Text + "(");
                for (var i = 0; i < operands.Count; i++)
                {
                    if (i > 0)
                    {
                        symbolic.Add(", ");
                        numeric.Add(", ");
                    }
                    symbolic.Add(operands[i].SymbolicText(0, false));
                    numeric.Add(operands[i].NumericText(0, false));
                }
                symbolic.Add(")");
                numeric.Add(")");
            }
            return new HistoricalValue(result, new MString(symbolic.ToArray()), new MString(numeric.ToArray()), operation.Precedence);
        }
    }
}
