namespace SyneRia.Collections
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A dictionary that keeps several values under one key, in the order they were added.
    /// </summary>
    public class MultiDictionary<K, V>
    {
        private readonly Dictionary<K, List<V>> items = new Dictionary<K, List<V>>();

        public IEnumerable<K> Keys => this.items.Keys;

        public void Add(K key, V value)
        {
            if (!this.items.TryGetValue(key, out var values))
            {
                values = new List<V>();
                this.items.Add(key, values);
            }
            values.Add(value);
        }

        /// <summary>
        /// The values under the key; empty when there are none.
        /// </summary>
        public IEnumerable<V> GetValues(K key)
        {
            return this.items.TryGetValue(key, out var values) ? values.ToArray() : Enumerable.Empty<V>();
        }

        public void Clear()
        {
            this.items.Clear();
        }
    }
}
