/*
 * An observable list that tracks one selected position and keeps it on the same item as items are
 * added or removed. SelectedItemChanged and DeselectedItemChanged are called only when the
 * selection itself changes. Index shifts caused by inserts or removals elsewhere update the field
 * directly, without callbacks.
 */
namespace SyneRia.Collections
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    /// <summary>
    /// An observable list with one selected item. The first item added to an empty list is
    /// selected; removing the selected item selects the one before it.
    /// </summary>
    public class SelectableList<T> : ObservableCollection<T>
    {
        /// <summary>
        /// -1 means that no item is selected.
        /// </summary>
        private int selectedItemIndex = -1;

        /// <summary>Called with the item that became selected.</summary>
        public Action<T> SelectedItemChanged { get; set; }

        /// <summary>Called with the item that stopped being selected.</summary>
        public Action<T> DeselectedItemChanged { get; set; }

        /// <summary>Called with the new count after items were added or removed.</summary>
        public Action<int> IteｍCountChanged { get; set; }

        public T SelectedItem => this.InRange(this.selectedItemIndex) ? this[this.selectedItemIndex] : default(T);

        public int SelectedItemIndex
        {
            get
            {
                return this.selectedItemIndex;
            }
            set
            {
                if (value == this.selectedItemIndex)
                {
                    return;
                }
                // The deselect callback runs before the index changes and the select callback
                // after it, each only for an index inside the list.
                if (this.InRange(this.selectedItemIndex))
                {
                    this.DeselectedItemChanged?.Invoke(this[this.selectedItemIndex]);
                }
                this.selectedItemIndex = value;
                if (this.InRange(value))
                {
                    this.SelectedItemChanged?.Invoke(this[value]);
                }
            }
        }

        public bool InRange(int index) => 0 <= index && index < this.Count;

        public bool IsEmpty() => this.Count == 0;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Subscribers to CollectionChanged see the event before the selection is adjusted;
            // Count already reflects the change.
            base.OnCollectionChanged(e);
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // When nothing is selected, the first item added becomes the selection.
                    if (this.selectedItemIndex < 0)
                    {
                        this.SelectedItemIndex = e.NewStartingIndex;
                    }
                    else if (e.NewStartingIndex <= this.selectedItemIndex)
                    {
                        // An insert at or before the selection pushes the same item one place
                        // down.
                        this.selectedItemIndex++;
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldStartingIndex == this.selectedItemIndex)
                    {
                        // Cleared first so that the setter does not report the removed item's old
                        // position, which now holds another item, as deselected.
                        this.selectedItemIndex = -1;
                        // Selects the previous item. Removing index 1 of three selects 0, and
                        // removing index 0 of three selects the new item at 0. Removing the only
                        // item gives -1, so no callback runs.
                        this.SelectedItemIndex = Math.Min(Math.Max(e.OldStartingIndex - 1, 0), this.Count - 1);
                    }
                    else if (e.OldStartingIndex < this.selectedItemIndex)
                    {
                        this.selectedItemIndex--;
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A clear resets the selection without calling DeselectedItemChanged.
                    this.selectedItemIndex = -1;
                    break;
            }
            // Move and Replace leave the count as it was, so only the other actions report it.
            if (e.Action != NotifyCollectionChangedAction.Move && e.Action != NotifyCollectionChangedAction.Replace)
            {
                this.IteｍCountChanged?.Invoke(this.Count);
            }
        }
    }
}
