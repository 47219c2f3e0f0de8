/*
 * Stores a history-mode matrix as a list of rows, each a CalcArray over HistoricalValue, and lets
 * the whole matrix be recorded as one CalcHistory entry. HistoricalMatrixAdapter is the factory
 * that generic matrix code calls to build this storage from rows and an optional naming property,
 * and to get the matrix's history entry.
 */
using System.Collections.Generic;
using SyneRia;

namespace Calculation.History
{
    /// <summary>
    /// The storage of a history-mode matrix and the matrix entry of <see cref="CalcHistory"/>.
    /// </summary>
    public class HistoricalMatrix : List<CalcArray<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>>, IHistoricalElement
    {
        /// <summary>
        /// Internal, so code outside the assembly builds a matrix through the adapter's Create;
        /// property may be null.
        /// </summary>
        internal HistoricalMatrix(IEnumerable<CalcArray<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>> rows, CalcItemProperty property)
            : base(rows)
        {
            this.Property = property;
        }

        internal CalcItemProperty Property { get; }

        /// <summary>
        /// With a null property the symbol is empty, so the matrix reads as an unnamed entry, and
        /// Caption and Unit are null.
        /// </summary>
        public MString Symbol => this.Property?.Symbol ?? MString.Empty;
        public string Caption => this.Property?.Caption;
        public string Unit => this.Property?.Unit;
        /// <summary>
        /// The matrix reads as its own symbol, and its assigned expression is always empty.
        /// </summary>
        public MString Expression => this.Symbol;
        public MString AssignedExpression => MString.Empty;
    }

    public sealed class HistoricalMatrixAdapter : IMatrixAdapter<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter, HistoricalMatrix>
    {
        public HistoricalMatrix Create(IEnumerable<CalcArray<HistoricalValue, HistoricalValueAdapter, HistoricalArray, HistoricalArrayAdapter>> rows, CalcItemProperty property)
            => new HistoricalMatrix(rows, property);

        /// <summary>
        /// The matrix itself is the history entry.
        /// </summary>
        public IHistoricalElement AsHistorical(HistoricalMatrix matrix) => matrix;
    }
}
