using System.Collections.Generic;
using SyneRia.Core;

namespace Calculation.History
{
    /// <summary>
    /// The calculation process of one result: the symbols it used (inputs) and its calculation
    /// steps, each in the order recorded. A value is recorded as its <see cref="HistoricalValue"/>,
    /// an array as its <see cref="HistoricalArray"/>, a matrix as its
    /// <see cref="HistoricalMatrix"/>; any other element (a value with a judgement) as it is.
    /// </summary>
    public class CalcHistory
    {
        private readonly List<IHistoricalElement> symbols = new List<IHistoricalElement>();

        private readonly List<IHistoricalElement> calcs = new List<IHistoricalElement>();

        /// <param name="outOfMemory">True for the history of a calculation that ran out of memory.</param>
        public CalcHistory(bool outOfMemory = false)
        {
            this.HasBeenOutOfMemory = outOfMemory;
        }

        public bool HasBeenOutOfMemory { get; }

        /// <summary>The symbols used, in the order recorded.</summary>
        public IEnumerable<IHistoricalElement> Symbols => this.symbols;

        /// <summary>The calculation steps, in the order recorded.</summary>
        public IEnumerable<IHistoricalElement> Calc => this.calcs;

        public void AddSymbols(params IHistoricalElement[] elements) => Add(this.symbols, elements);

        /// <summary>Records the value if there is one.</summary>
        public void AddSymbols<T>(Option<T> element) where T : IHistoricalElement => element.Do(e => this.AddSymbols(e));

        public void AddCalcs(params IHistoricalElement[] elements) => Add(this.calcs, elements);

        /// <summary>Records the value if there is one.</summary>
        public void AddCalcs<T>(Option<T> element) where T : IHistoricalElement => element.Do(e => this.AddCalcs(e));

        public void Clear()
        {
            this.symbols.Clear();
            this.calcs.Clear();
        }

        /// <summary>A copy that records on its own; the elements themselves are shared (they do not change).</summary>
        public CalcHistory Clone()
        {
            var clone = new CalcHistory(this.HasBeenOutOfMemory);
            clone.symbols.AddRange(this.symbols);
            clone.calcs.AddRange(this.calcs);
            return clone;
        }

        private static void Add(List<IHistoricalElement> list, IHistoricalElement[] elements)
        {
            foreach (var element in elements)
            {
                list.Add((element is IHistoricalSource source) ? source.ToHistoricalElement() : element);
            }
        }
    }
}
