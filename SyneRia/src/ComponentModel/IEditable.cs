namespace SyneRia.ComponentModel
{
    /// <summary>
    /// List editing operations with object-typed items.
    /// </summary>
    public interface IEditable
    {
        void Add(object item);
        void Remove(object item);
        void Copy(object item);
        void Paste(object item);
    }
}
