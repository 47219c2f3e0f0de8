/*
 * Gives list editing (add, remove, copy, paste) one shape. Editable<T> forwards the object-typed
 * IEditable calls to typed abstract methods by casting, and EditDefault<T> carries them out on a
 * wrapped IList<T>. Copy only remembers the item, and Paste later clones it into the target item's
 * slot.
 */
namespace SyneRia.ComponentModel
{
    using System.Collections.Generic;

    using SyneRia.Extensions.Object;

    public abstract class Editable<T> : IEditable
    {
        public abstract void Add(T item);
        public abstract void Remove(T item);
        public abstract void Copy(T item);
        public abstract void Paste(T item);
        /// <summary>
        /// An argument that is not a T makes the cast throw InvalidCastException.
        /// </summary>
        public void Add(object item) => this.Add((T)item);
        public void Remove(object item) => this.Remove((T)item);
        public void Copy(object item) => this.Copy((T)item);
        public void Paste(object item) => this.Paste((T)item);
    }

    public class EditDefault<T> : Editable<T>
    {
        IList<T> list;
        T copied = default(T);

        public EditDefault(IList<T> list)
        {
            this.list = list;
        }

        public override void Add(T item) { this.list.Add(item); }
        public override void Remove(T item) { this.list.Remove(item); }
        public override void Copy(T item) { this.copied = item; }
        public override void Paste(T item)
        {
            // Nothing copied yet means nothing to paste. For a value type T, a copied value equal
            // to default, such as 0 for int, also counts as nothing copied.
            if (object.Equals(this.copied, default(T))) return;

            var index = this.list.IndexOf(item);
            if (index < 0) return;

            // ICloneableでない場合はやむをえず
            var cloned = ((object)this.copied as System.ICloneable)?.Clone();
            var ene = cloned != null ? (T)cloned : this.copied.Copy();
            // The clone replaces the target at its own index, so the list length stays the same.
            this.list[index] = ene;
        }
    }
}
