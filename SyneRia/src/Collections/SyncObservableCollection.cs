/*
 * An ObservableCollection whose item changes each run under one lock. Its CollectionChanged and
 * PropertyChanged notifications are sent to the synchronization context captured when the
 * collection was built, so handlers run on the creating thread.
 */
namespace SyneRia.Collections
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// An observable collection that may be changed from worker threads: changes are made under a
    /// lock, and their notifications are raised on the thread that created the collection.
    /// </summary>
    public class SyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object gate = new object();

        /// <summary>
        /// Captured by the field initializer on the constructing thread. It is null when that
        /// thread has no context, and then notifications are raised on whichever thread made the
        /// change.
        /// </summary>
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        protected override void InsertItem(int index, T item)
        {
            lock (this.gate)
            {
                // The base class raises its notifications inside this call, so they also run while
                // the lock is held.
                base.InsertItem(index, item);
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (this.gate)
            {
                base.RemoveItem(index);
            }
        }

        protected override void SetItem(int index, T item)
        {
            lock (this.gate)
            {
                base.SetItem(index, item);
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            lock (this.gate)
            {
                base.MoveItem(oldIndex, newIndex);
            }
        }

        protected override void ClearItems()
        {
            lock (this.gate)
            {
                base.ClearItems();
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            this.Raise(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            this.Raise(() => base.OnPropertyChanged(e));
        }

        /// <summary>
        /// Runs the notification directly when already on the captured context. Otherwise Send
        /// blocks the calling thread, which still holds the lock, until the handlers finish on the
        /// context's thread.
        /// </summary>
        private void Raise(System.Action raise)
        {
            if (this.context == null || this.context == SynchronizationContext.Current)
            {
                raise();
            }
            else
            {
                this.context.Send(_ => raise(), null);
            }
        }
    }
}
