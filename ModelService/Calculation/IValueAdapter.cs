using System.Collections.Generic;
using Calculation.History;

namespace Calculation
{
    /// <summary>
    /// The arithmetic and naming policy behind <see cref="CalcValue{V, VA}"/>. The calculation code
    /// is written once over <c>V</c>; the adapter decides whether a value is a plain number
    /// (<see cref="DecimalAdapter"/>) or a number that remembers how it was computed
    /// (<see cref="HistoricalValueAdapter"/>). The numbers themselves are always computed by
    /// <see cref="CalcValue{V, VA}"/> in decimal; the adapter only builds the representation.
    /// </summary>
    public interface IValueAdapter<V>
    {
        /// <summary>An unnamed constant.</summary>
        V FromDecimal(decimal value);

        /// <summary>A named input value (catalogue data, settings).</summary>
        V Create(decimal value, CalcItemProperty property);

        /// <summary>Gives a computed value its identity (symbol, caption, unit, scale).</summary>
        V Rename(V value, CalcItemProperty property);

        /// <summary>Takes over a value that is always kept in history form (user input).</summary>
        V FromHistorical(HistoricalValue value);

        decimal ToDecimal(V value);

        /// <summary>The result of <paramref name="operation"/> over one operand.</summary>
        V Unary(decimal result, CalcOperation operation, V operand);

        /// <summary>The result of <paramref name="operation"/> over two operands.</summary>
        V Binary(decimal result, CalcOperation operation, V left, V right);

        /// <summary>The result of <paramref name="operation"/> over any number of operands.</summary>
        V Nary(decimal result, CalcOperation operation, IReadOnlyList<V> operands);

        /// <summary>The history view of a value, or null when the value keeps none.</summary>
        IHistoricalValue AsHistorical(V value);
    }

    /// <summary>
    /// Builds the storage <typeparamref name="A"/> of a <see cref="CalcArray{V, VA, A, AA}"/>.
    /// </summary>
    public interface IArrayAdapter<V, VA, A>
        where VA : IValueAdapter<V>, new()
    {
        /// <summary>Stores the values; <paramref name="property"/> (may be null) names the array.</summary>
        A Create(IEnumerable<CalcValue<V, VA>> values, CalcItemProperty property);

        /// <summary>The property that named the array, or null.</summary>
        CalcItemProperty GetProperty(A array);

        /// <summary>What the history records for the array.</summary>
        IHistoricalElement AsHistorical(A array);
    }

    /// <summary>
    /// Builds the storage <typeparamref name="M"/> of a <see cref="CalcMatrix{V, VA, A, AA, M, MA}"/>.
    /// </summary>
    public interface IMatrixAdapter<V, VA, A, AA, M>
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        /// <summary>Stores the rows; <paramref name="property"/> (may be null) names the matrix.</summary>
        M Create(IEnumerable<CalcArray<V, VA, A, AA>> rows, CalcItemProperty property);

        /// <summary>What the history records for the matrix.</summary>
        IHistoricalElement AsHistorical(M matrix);
    }
}
