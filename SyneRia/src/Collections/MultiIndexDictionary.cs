namespace SyneRia.Collections
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;

    /// <summary>
    /// A thread-safe cache keyed by two keys.
    /// </summary>
    public class MultiIndexDictionary<K1, K2, V>
    {
        private readonly ConcurrentDictionary<Tuple<K1, K2>, V> items = new ConcurrentDictionary<Tuple<K1, K2>, V>();

        /// <summary>
        /// The value under the two keys; made by factory and kept when there is none yet.
        /// </summary>
        public V GetValue(K1 key1, K2 key2, Func<V> factory)
        {
            return this.items.GetOrAdd(Tuple.Create(key1, key2), _ => factory());
        }
    }

    /// <summary>
    /// A table of values indexed by a row key and a column key.
    /// </summary>
    public class MultiIndexDictionary<K, V>
    {
        private readonly Dictionary<Tuple<K, K>, V> items = new Dictionary<Tuple<K, K>, V>();

        public void Add(K row, K column, V value)
        {
            this.items.Add(Tuple.Create(row, column), value);
        }

        public bool TryGetValue(K row, K column, out V value)
        {
            return this.items.TryGetValue(Tuple.Create(row, column), out value);
        }
    }
}
