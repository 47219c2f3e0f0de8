using SyneRia;

namespace Calculation.History
{
    /// <summary>
    /// An entry of the calculation history: a value, an array or a matrix, with its identity and
    /// the expressions it was computed from.
    /// </summary>
    public interface IHistoricalElement
    {
        /// <summary>The symbol, e.g. ωM; empty for an unnamed intermediate.</summary>
        MString Symbol { get; }

        /// <summary>The caption's resource key; also the item name of the headline definitions.</summary>
        string Caption { get; }

        string Unit { get; }

        /// <summary>The expression in symbols, e.g. (1 - ηG) * TR.</summary>
        MString Expression { get; }

        /// <summary>The expression with the operands' values put in.</summary>
        MString AssignedExpression { get; }
    }
}
