namespace SyneRia.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The failures of one operation; empty when it was cancelled without a failure.
    /// </summary>
    public class WrongCollection : IEnumerable<Wrong>
    {
        private readonly List<Wrong> wrongs;

        public WrongCollection(params Wrong[] wrongs)
            : this((IEnumerable<Wrong>)wrongs)
        {
        }

        public WrongCollection(IEnumerable<Wrong> wrongs)
        {
            this.wrongs = wrongs.ToList();
        }

        /// <summary>
        /// True when it holds at least one failure.
        /// </summary>
        public bool HasWrong => this.wrongs.Any();

        /// <summary>
        /// The failures as one exception, to carry them as the inner exception of another; wrongs
        /// without an exception contribute none.
        /// </summary>
        public Exception ToException() => new AggregateException(this.wrongs.Where(w => w.Exception != null).Select(w => w.Exception));

        public IEnumerator<Wrong> GetEnumerator() => this.wrongs.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}
