using System.Collections.Generic;
using System.Linq;
using SyneRia;

namespace Calculation.History
{
    /// <summary>
    /// The storage of a history-mode array and the array entry of <see cref="CalcHistory"/>. It
    /// also serves as the set of a mechanism's input values, looked up by element symbol.
    /// </summary>
    public class HistoricalArray : List<CalcValue<HistoricalValue, HistoricalValueAdapter>>, IHistoricalElement
    {
        public HistoricalArray(IEnumerable<CalcValue<HistoricalValue, HistoricalValueAdapter>> values)
            : this(values, null)
        {
        }

        internal HistoricalArray(IEnumerable<CalcValue<HistoricalValue, HistoricalValueAdapter>> values, CalcItemProperty property)
            : base(values)
        {
            this.Property = property;
        }

        internal CalcItemProperty Property { get; }

        /// <summary>The value whose symbol is <paramref name="symbol"/>; throws when there is none.</summary>
        public CalcValue<HistoricalValue, HistoricalValueAdapter> this[MString symbol] => this.First(v => v.Symbol == symbol);

        /// <summary>The value whose symbol reads <paramref name="symbol"/>; throws when there is none.</summary>
        public CalcValue<HistoricalValue, HistoricalValueAdapter> this[string symbol] => this.First(v => v.Symbol.ToString() == symbol);

        public MString Symbol => this.Property?.Symbol ?? MString.Empty;
        public string Caption => this.Property?.Caption;
        public string Unit => this.Property?.Unit;
        public MString Expression => this.Symbol;
        public MString AssignedExpression => MString.Empty;
    }

    public sealed class HistoricalArrayAdapter : IArrayAdapter<HistoricalValue, HistoricalValueAdapter, HistoricalArray>
    {
        public HistoricalArray Create(IEnumerable<CalcValue<HistoricalValue, HistoricalValueAdapter>> values, CalcItemProperty property)
            => new HistoricalArray(values, property);

        public CalcItemProperty GetProperty(HistoricalArray array) => array.Property;

        public IHistoricalElement AsHistorical(HistoricalArray array) => array;
    }
}
