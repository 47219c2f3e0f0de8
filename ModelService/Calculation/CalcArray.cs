using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Calculation.History;
using SyneRia;

namespace Calculation
{
    /// <summary>
    /// A vector of values, one per segment, per axis or per stage, stored in
    /// <typeparamref name="A"/> (a <see cref="HistoricalArray"/> in history mode, which is what
    /// <see cref="CalcHistory"/> records).
    /// </summary>
    public class CalcArray<V, VA, A, AA> : IReadOnlyList<CalcValue<V, VA>>, IHistoricalElement, IHistoricalSource
        where VA : IValueAdapter<V>, new()
        where A : IList<CalcValue<V, VA>>
        where AA : IArrayAdapter<V, VA, A>, new()
    {
        private static readonly AA Adapter = new AA();

        private readonly A items;

        /// <summary>The values as they are (each keeps its own name).</summary>
        public CalcArray(IEnumerable<CalcValue<V, VA>> values)
            : this(values, null)
        {
        }

        /// <summary><paramref name="count"/> zeros.</summary>
        public CalcArray(int count)
            : this(Enumerable.Repeat(CalcValue<V, VA>.Zero, count), null)
        {
        }

        /// <summary>
        /// The values as they are, the array named by <paramref name="property"/> (may be null);
        /// <see cref="CalcArrayExtensions.ToCalcArray{V, VA, A, AA}(IEnumerable{CalcValue{V, VA}}, CalcItemProperty)"/>
        /// also names the elements.
        /// </summary>
        public CalcArray(IEnumerable<CalcValue<V, VA>> values, CalcItemProperty property)
        {
            this.items = Adapter.Create(values, property);
        }

        public static CalcArray<V, VA, A, AA> Empty { get; } = new CalcArray<V, VA, A, AA>(Enumerable.Empty<CalcValue<V, VA>>());

        /// <summary>The storage.</summary>
        internal A Items => this.items;

        /// <summary>The property that named the array, or null.</summary>
        internal CalcItemProperty Property => Adapter.GetProperty(this.items);

        public int Count => this.items.Count;

        public CalcValue<V, VA> this[int index] => this.items[index];

        /// <summary>The sum of the elements; an empty array gives zero.</summary>
        public CalcValue<V, VA> Sum() => CalcValue<V, VA>.Sum(this.items);

        public IEnumerator<CalcValue<V, VA>> GetEnumerator() => this.items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        #region IHistoricalElement
        public MString Symbol => Adapter.AsHistorical(this.items)?.Symbol;
        public string Caption => Adapter.AsHistorical(this.items)?.Caption;
        public string Unit => Adapter.AsHistorical(this.items)?.Unit;
        public MString Expression => Adapter.AsHistorical(this.items)?.Expression;
        public MString AssignedExpression => Adapter.AsHistorical(this.items)?.AssignedExpression;
        #endregion

        IHistoricalElement IHistoricalSource.ToHistoricalElement() => Adapter.AsHistorical(this.items) ?? this;

        /// <summary>
        /// A named decimal array (from <see cref="CalcArrayExtensions.ToCalcArray(IEnumerable{decimal}, CalcItemProperty)"/>)
        /// taken into the mode of <typeparamref name="V"/>: each element becomes a named input.
        /// </summary>
        public static implicit operator CalcArray<V, VA, A, AA>(CalcArray<decimal, DecimalAdapter, DecimalArray, DecimalArrayAdapter> values)
        {
            if (values == null)
            {
                return null;
            }
            if ((object)values is CalcArray<V, VA, A, AA> same)
            {
                return same;
            }
            var property = values.Property;
            return new CalcArray<V, VA, A, AA>(
                values.Select((v, i) => (property == null) ? (CalcValue<V, VA>)v.ToDecimal() : CalcValue<V, VA>.Named(v.ToDecimal(), property.Indexed(i + 1))),
                property);
        }
    }
}
