using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Calculation.History;
using SyneRia;

namespace Calculation
{
    /// <summary>
    /// Rows of arrays (one row per axis or per transmission stage), stored in
    /// <typeparamref name="M"/> (a <see cref="HistoricalMatrix"/> in history mode, which is what
    /// <see cref="CalcHistory"/> records).
    /// </summary>
    public class CalcMatrix<V, VA, A, AA, M, MA> : IReadOnlyList<CalcArray<V, VA, A, AA>>, IHistoricalElement, IHistoricalSource
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
        where M : IList<CalcArray<V, VA, A, AA>>
        where MA : IMatrixAdapter<V, VA, A, AA, M>, new()
    {
        private static readonly MA Adapter = new MA();

        private readonly M rows;

        /// <summary>
        /// The rows named by <paramref name="property"/>: row r is named with index r and its
        /// element c with indices r,c (counting from 1).
        /// </summary>
        public CalcMatrix(IEnumerable<CalcArray<V, VA, A, AA>> rows, CalcItemProperty property)
        {
            this.rows = Adapter.Create(
                rows.Select((row, r) => new CalcArray<V, VA, A, AA>(
                    row.Select((value, c) => value.Rename(property.Indexed(r + 1, c + 1))),
                    property.Indexed(r + 1))),
                property);
        }

        public int Count => this.rows.Count;

        public CalcArray<V, VA, A, AA> this[int index] => this.rows[index];

        public IEnumerator<CalcArray<V, VA, A, AA>> GetEnumerator() => this.rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        #region IHistoricalElement
        public MString Symbol => Adapter.AsHistorical(this.rows)?.Symbol;
        public string Caption => Adapter.AsHistorical(this.rows)?.Caption;
        public string Unit => Adapter.AsHistorical(this.rows)?.Unit;
        public MString Expression => Adapter.AsHistorical(this.rows)?.Expression;
        public MString AssignedExpression => Adapter.AsHistorical(this.rows)?.AssignedExpression;
        #endregion

        IHistoricalElement IHistoricalSource.ToHistoricalElement() => Adapter.AsHistorical(this.rows) ?? this;
    }
}
