/*
 * Attaches values to any object without adding fields to it. SharedProperty keys a
 * ConditionalWeakTable by its ticket object, with one dictionary per ticket, so the values go away
 * once the ticket is collected. The key delegate is called on every access. The value factory
 * runs, through GetValueOr, only when that key has no entry yet.
 */
namespace SyneRia.CustomProperties
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public static class SharedPropertyExtensions
    {
        public static TVal GetValueOr<TKey, TVal>(this IDictionary<TKey, TVal> self, TKey key, Func<TVal> func)
        {
            TVal tmp;
            // A missing key gets the factory result stored as well as returned, so later reads
            // give the same value without calling func again.
            return (self.TryGetValue(key, out tmp)) ? tmp : (self[key] = func());
        }
    }

    public class SharedProperty<TKey, TVal>
    {
        readonly object _ticket;
        readonly Func<TKey> _key;
        readonly Func<TVal> _value;

        public SharedProperty(object ticket, Func<TKey> key, Func<TVal> value)
        {
            _ticket = ticket;
            _key = key;
            _value = value;
        }

        /// <summary>
        /// The table is static per closed generic type, so SharedProperty&lt;string,int&gt; and
        /// SharedProperty&lt;string,bool&gt; keep separate tables for the same ticket.
        /// </summary>
        static readonly ConditionalWeakTable<object, Dictionary<TKey, TVal>> ConditionTable = new ConditionalWeakTable<object, Dictionary<TKey, TVal>>();
        public TKey Key { get { return _key(); } }
        public TVal Value
        {
            get { return ConditionTable.GetOrCreateValue(_ticket).GetValueOr(_key(), () => _value()); }
            set { ConditionTable.GetOrCreateValue(_ticket)[_key()] = value; }
        }
    }
}
