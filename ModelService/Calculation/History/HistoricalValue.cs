using System.Globalization;
using SyneRia;

namespace Calculation.History
{
    /// <summary>
    /// A number that carries how it was computed: its symbol, caption and unit when it is named,
    /// the expression in symbols and the expression with the values put in. It is the value type
    /// of the history mode and is itself a <see cref="CalcValue{V, VA}"/>.
    /// </summary>
    public class HistoricalValue : CalcValue<HistoricalValue, HistoricalValueAdapter>
    {
        /// <summary>Decimal places shown for an unnamed intermediate result.</summary>
        internal const int DefaultDecimalScale = 6;

        private readonly MString symbol;
        private readonly string caption;
        private readonly string unit;
        private readonly MString expression;
        private readonly MString assignedExpression;

        /// <summary>An unnamed constant; it reads as its number.</summary>
        public HistoricalValue(decimal value)
        {
            var text = ConstantText(value);
            this.Number = value;
            this.symbol = MString.Empty;
            this.expression = text;
            this.assignedExpression = text;
            this.DecimalScale = ScaleOf(text);
            this.Precedence = (value < 0) ? CalcOperation.SignPrecedence : CalcOperation.AtomPrecedence;
        }

        public HistoricalValue(decimal value, MString symbol, string caption, MString expression, MString assignedExpression, int decimalScale, string unit)
        {
            this.Number = value;
            this.symbol = symbol ?? MString.Empty;
            this.caption = caption;
            this.expression = expression;
            this.assignedExpression = assignedExpression;
            this.DecimalScale = decimalScale;
            this.unit = unit;
            this.Precedence = CalcOperation.AtomPrecedence;
        }

        /// <summary>
        /// <paramref name="value"/> under a new name and unit; it keeps the number and the decimal
        /// scale, and its expression refers to <paramref name="value"/>.
        /// </summary>
        public HistoricalValue(HistoricalValue value, MString symbol, string caption, string unit)
            : this(value.Number, symbol, caption, value.SymbolicText(0, false), value.NumericText(0, false), value.DecimalScale, unit)
        {
        }

        /// <summary>An unnamed intermediate result.</summary>
        internal HistoricalValue(decimal value, MString expression, MString assignedExpression, int precedence)
        {
            this.Number = value;
            this.symbol = MString.Empty;
            this.expression = expression;
            this.assignedExpression = assignedExpression;
            this.DecimalScale = DefaultDecimalScale;
            this.Precedence = precedence;
        }

        internal decimal Number { get; }

        internal int DecimalScale { get; }

        /// <summary>Precedence of the expression (see <see cref="CalcOperation"/>).</summary>
        internal int Precedence { get; }

        internal bool IsNamed => !MString.IsNullOrEmpty(this.symbol);

        public override MString Symbol => this.symbol;
        public override string Caption => this.caption;
        public override string Unit => this.unit;
        public override MString Expression => this.expression;
        public override MString AssignedExpression => this.assignedExpression;
        public override string ValueForDisplay => this.Number.ToString("F" + this.DecimalScale);

        /// <summary>
        /// How this value reads as an operand in symbols: a named value by its symbol, any other by
        /// its expression, in parentheses when its precedence is below <paramref name="minimum"/>
        /// or when it starts with a minus sign and stands right of an operator.
        /// </summary>
        internal MString SymbolicText(int minimum, bool isRight)
            => this.IsNamed
                ? this.symbol
                : Parenthesize(this.expression, this.Precedence, minimum, isRight);

        /// <summary>How this value reads as an operand in the assigned expression.</summary>
        internal MString NumericText(int minimum, bool isRight)
            => this.IsNamed
                ? Parenthesize(this.ValueForDisplay, (this.Number < 0) ? CalcOperation.SignPrecedence : CalcOperation.AtomPrecedence, minimum, isRight)
                : Parenthesize(this.assignedExpression, this.Precedence, minimum, isRight);

        private static MString Parenthesize(MString text, int precedence, int minimum, bool isRight)
            => (precedence < minimum || (isRight && text.ToString().StartsWith("-")))
                ? new MString("(", text, ")")
                : text;

        /// <summary>The number without trailing zeros and without an exponent, e.g. 0.5, 100.</summary>
        private static string ConstantText(decimal value) => value.ToString("0.############################");

        private static int ScaleOf(string text)
        {
            var index = text.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            return (index < 0) ? 0 : text.Length - index - CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Length;
        }
    }
}
