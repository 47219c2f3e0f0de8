/*
 * Extends the framework's PropertyChangingEventArgs so that a handler sees the value before and
 * after the change, alongside the property name.
 */
namespace SyneRia.ComponentModel
{
    using System.ComponentModel;

    public class PropertyChangingEventArgs<T> : PropertyChangingEventArgs
    {
        public PropertyChangingEventArgs(string propertyName, T originalVal, T newVal)
            : base(propertyName)
        {
            this.OriginalValue = originalVal;
            this.NewValue = newVal;
        }

        public T OriginalValue { get; }
        public T NewValue { get; }
    }
}
