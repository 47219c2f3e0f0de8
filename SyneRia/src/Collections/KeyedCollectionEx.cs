/*
 * A keyed collection whose keys come from a selector passed to the constructor. Its comparer
 * treats keys that are sequences, other than strings, as equal when their elements are equal in
 * order, so two separate arrays with the same contents name the same item.
 */
namespace SyneRia.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// A keyed collection whose key is taken from each item by a selector. Keys that are
    /// sequences are compared by their elements.
    /// </summary>
    public class KeyedCollectionEx<K, T> : KeyedCollection<K, T>
    {
        private readonly Func<T, K> keySelector;

        public KeyedCollectionEx(Func<T, K> keySelector)
            : base(new KeyComparer())
        {
            this.keySelector = keySelector;
        }

        protected override K GetKeyForItem(T item) => this.keySelector(item);

        private class KeyComparer : IEqualityComparer<K>
        {
            public bool Equals(K x, K y)
            {
                // Only when both keys are sequences. Strings keep their own equality, and a
                // sequence compared with a non-sequence falls back to default equality.
                if (x is IEnumerable xs && y is IEnumerable ys && !(x is string))
                {
                    return xs.Cast<object>().SequenceEqual(ys.Cast<object>());
                }
                return EqualityComparer<K>.Default.Equals(x, y);
            }

            public int GetHashCode(K obj)
            {
                if (obj is IEnumerable xs && !(obj is string))
                {
                    // This hash agrees with element-wise equality: {1, 2} gives (17 * 31 + 1) * 31
                    // + 2 = 16370, and null elements count as 0.
                    return xs.Cast<object>().Aggregate(17, (h, x) => h * 31 + (x?.GetHashCode() ?? 0));
                }
                return obj == null ? 0 : EqualityComparer<K>.Default.GetHashCode(obj);
            }
        }
    }
}
