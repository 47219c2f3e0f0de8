/*
 * Holds a copy of the given items and a current position that starts at the first item. MoveBack
 * and MoveNext step one place only when allowed, then raise change notifications so that bound
 * views update. Later changes to the source sequence are not seen.
 */
namespace SyneRia.Collections
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Pages that are shown one at a time, moving back and next between them.
    /// </summary>
    public class MoveBackAndNextList<T> : IEnumerable<T>, INotifyPropertyChanged
    {
        private readonly List<T> items;

        private int index;

        public MoveBackAndNextList(IEnumerable<T> items)
        {
            this.items = items.ToList();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The page shown now.
        /// </summary>
        public T Current => this.items.Count == 0 ? default(T) : this.items[this.index];

        public bool CanMoveBack => this.index > 0;

        /// <summary>
        /// For an empty list this is 0 &lt; -1, which is false, and CanMoveBack is false as well,
        /// so neither move does anything.
        /// </summary>
        public bool CanMoveNext => this.index < this.items.Count - 1;

        public void MoveBack()
        {
            if (this.CanMoveBack)
            {
                this.MoveTo(this.index - 1);
            }
        }

        public void MoveNext()
        {
            if (this.CanMoveNext)
            {
                this.MoveTo(this.index + 1);
            }
        }

        public IEnumerator<T> GetEnumerator() => this.items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        private void MoveTo(int newIndex)
        {
            this.index = newIndex;
            // All three are notified because a single move can change each of them.
            foreach (var name in new[] { nameof(this.Current), nameof(this.CanMoveBack), nameof(this.CanMoveNext) })
            {
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
