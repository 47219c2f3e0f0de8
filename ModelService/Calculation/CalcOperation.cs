namespace Calculation
{
    /// <summary>
    /// How an operation is written in a calculation-process expression.
    /// </summary>
    public enum CalcOperationKind
    {
        /// <summary>Between its operands, e.g. <c>a + b</c>.</summary>
        Infix,
        /// <summary>Before its single operand, e.g. <c>-a</c>.</summary>
        Prefix,
        /// <summary>A function call, e.g. <c>max(a, b)</c>.</summary>
        Function,
        /// <summary>Between bars, e.g. <c>|a|</c>.</summary>
        Absolute,
    }

    /// <summary>
    /// An operation of the calculation and the way it reads in the calculation process.
    /// Precedences: 1 = addition, 2 = multiplication, 3 = sign, 10 = atom.
    /// </summary>
    public sealed class CalcOperation
    {
        /// <summary>Precedence of a symbol, a non-negative number, a function call.</summary>
        public const int AtomPrecedence = 10;

        /// <summary>Precedence of a negative number or a negated operand.</summary>
        public const int SignPrecedence = 3;

        private CalcOperation(string text, CalcOperationKind kind, int precedence, int leftMinimum, int rightMinimum)
        {
            this.Text = text;
            this.Kind = kind;
            this.Precedence = precedence;
            this.LeftMinimum = leftMinimum;
            this.RightMinimum = rightMinimum;
        }

        /// <summary>The operator text (with its spaces) or the function name.</summary>
        public string Text { get; }

        public CalcOperationKind Kind { get; }

        /// <summary>Precedence of the result.</summary>
        public int Precedence { get; }

        /// <summary>Lowest precedence the left (or only) operand may have without parentheses.</summary>
        public int LeftMinimum { get; }

        /// <summary>Lowest precedence the right operands may have without parentheses.</summary>
        public int RightMinimum { get; }

        public static readonly CalcOperation Add = new CalcOperation(" + ", CalcOperationKind.Infix, 1, 1, 1);
        public static readonly CalcOperation Subtract = new CalcOperation(" - ", CalcOperationKind.Infix, 1, 1, 2);
        public static readonly CalcOperation Multiply = new CalcOperation(" * ", CalcOperationKind.Infix, 2, 2, 2);
        public static readonly CalcOperation Divide = new CalcOperation(" / ", CalcOperationKind.Infix, 2, 2, 3);
        public static readonly CalcOperation Negate = new CalcOperation("-", CalcOperationKind.Prefix, SignPrecedence, SignPrecedence + 1, 0);
        public static readonly CalcOperation Abs = new CalcOperation("|", CalcOperationKind.Absolute, AtomPrecedence, 0, 0);
        public static readonly CalcOperation Sum = new CalcOperation(" + ", CalcOperationKind.Infix, 1, 1, 1);

        /// <summary>A function call written as <c>name(arguments)</c>.</summary>
        public static CalcOperation Function(string name) => new CalcOperation(name, CalcOperationKind.Function, AtomPrecedence, 0, 0);
    }
}
