/*
 * Holds the accepted sets of input symbols for one calculation and tests whether the keys of a
 * CalcValues match exactly one of those sets.
 */
using System.Collections.Generic;
using S = ModelService.Component.Motion.CalcSymbol;
using System.Linq;

namespace ModelService.Calculation.Motion
{
    public class ArgsCombinations : IEnumerable<IEnumerable<S>>
    {
        private IList<IEnumerable<S>> _argsCombinations = new List<IEnumerable<S>>();

        public void Add(S[] argSymbols)
        {
            // Stores a query that sorts the array, so both sides of the later SequenceEqual are in
            // enum order and the order of the input does not matter.
            _argsCombinations.Add(from k in argSymbols orderby k select k);
        }

        public bool ValidArgs(CalcValues args)
        {
            var sortedKeys = from k in args.Keys orderby k select k;
            return _argsCombinations.Any(c => sortedKeys.SequenceEqual(c));
        }

        public IEnumerator<IEnumerable<S>> GetEnumerator()
        {
            return _argsCombinations.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
