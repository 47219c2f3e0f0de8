using System.Collections.Generic;
using Calculation.History;

namespace Calculation
{
    /// <summary>
    /// The decimal mode used to select: values are plain numbers and keep no history.
    /// </summary>
    public sealed class DecimalAdapter : IValueAdapter<decimal>
    {
        public decimal FromDecimal(decimal value) => value;

        public decimal Create(decimal value, CalcItemProperty property) => value;

        public decimal Rename(decimal value, CalcItemProperty property) => value;

        public decimal FromHistorical(HistoricalValue value) => value.ToDecimal();

        public decimal ToDecimal(decimal value) => value;

        public decimal Unary(decimal result, CalcOperation operation, decimal operand) => result;

        public decimal Binary(decimal result, CalcOperation operation, decimal left, decimal right) => result;

        public decimal Nary(decimal result, CalcOperation operation, IReadOnlyList<decimal> operands) => result;

        public IHistoricalValue AsHistorical(decimal value) => null;
    }

    /// <summary>
    /// The storage of a decimal-mode array. It keeps the property that named it, so that a named
    /// decimal array can be taken into history mode.
    /// </summary>
    public class DecimalArray : List<CalcValue<decimal, DecimalAdapter>>
    {
        public DecimalArray(IEnumerable<CalcValue<decimal, DecimalAdapter>> values, CalcItemProperty property)
            : base(values)
        {
            this.Property = property;
        }

        public CalcItemProperty Property { get; }
    }

    public sealed class DecimalArrayAdapter : IArrayAdapter<decimal, DecimalAdapter, DecimalArray>
    {
        public DecimalArray Create(IEnumerable<CalcValue<decimal, DecimalAdapter>> values, CalcItemProperty property)
            => new DecimalArray(values, property);

        public CalcItemProperty GetProperty(DecimalArray array) => array.Property;

        public IHistoricalElement AsHistorical(DecimalArray array) => null;
    }

    /// <summary>
    /// The storage of a decimal-mode matrix.
    /// </summary>
    public class DecimalMatrix : List<CalcArray<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>>
    {
        public DecimalMatrix(IEnumerable<CalcArray<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>> rows)
            : base(rows)
        {
        }
    }

    public sealed class DecimalMatrixAdapter : IMatrixAdapter<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter, DecimalMatrix>
    {
        public DecimalMatrix Create(IEnumerable<CalcArray<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter>> rows, CalcItemProperty property)
            => new DecimalMatrix(rows);

        public IHistoricalElement AsHistorical(DecimalMatrix matrix) => null;
    }
}
