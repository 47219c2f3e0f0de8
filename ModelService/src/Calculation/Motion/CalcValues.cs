/*
 * Keeps the symbol-to-StandardValue table that flows through the motion solvers, tagged with the
 * section type, plus a helper that adds a whole map at once. The solver clones the input, adds the
 * computed symbols to the clone and returns it. EndSpeed then reads the v1 entry that those
 * formulas produce.
 */
namespace ModelService.Calculation.Motion
{
    using System.Collections.Generic;
    using M = ModelService.Component;
    using S = ModelService.Component.Motion.CalcSymbol;

    public class CalcValues : IMotionCalcValue, IEnumerable<KeyValuePair<S, M.StandardValue>>
    {
        private IDictionary<S, M.StandardValue> _values = new Dictionary<S, M.StandardValue>();

        public CalcValues(M.Motion.SectionType sectionType)
        {
            SectionType = sectionType;
        }

        public M.Motion.SectionType SectionType { get; private set; }
        public M.StandardValue EndSpeed => _values[S.v1];
        /// <summary>
        /// Missing symbols are not defaulted; the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public M.StandardValue this[S item] => _values[item];

        public IEnumerable<S> Keys => _values.Keys;

        public void Add(S item, M.StandardValue value)
        {
            // If the symbol is already present, Dictionary.Add throws ArgumentException, so Add
            // cannot overwrite a value.
            _values.Add(item, value);
        }

        public void Remove(S item)
        {
            _values.Remove(item);
        }

        public bool Contains(S item)
        {
            return _values.ContainsKey(item);
        }

        public CalcValues Clone()
        {
            var c = new CalcValues(SectionType);
            foreach (var key in _values.Keys)
            {
                c.Add(key, _values[key]);
            }
            return c;
        }

        public void ChangeToAbs(S item)
        {
            if (Contains(item))
            {
                _values[item] = _values[item].Abs();
            }
        }

        public void ChangeSign(S item, System.Func<bool> isInvert)
        {
            if (Contains(item))
            {
                var newValue = isInvert()
                    ? -1.0M
                    : 1.0M;
                // Example: a stored 3 with isInvert returning true becomes -3. isInvert is called
                // only when the symbol is present.
                _values[item] = newValue * _values[item];
            }
        }

        public System.Collections.Generic.IEnumerator<KeyValuePair<S, M.StandardValue>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class CalcValuesHelper
    {
        public static CalcValues AddMap(this CalcValues args, IDictionary<S, M.StandardValue> map)
        {
            foreach (var arg in map)
            {
                args.Add(arg.Key, arg.Value);
            }
            // Returns the same instance so that calls can be chained; a key already present makes
            // Add throw partway through the map.
            return args;
        }
    }
}
