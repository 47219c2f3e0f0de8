// Stand-in for ComponentOne (C1.WPF): a plain stand-in.
using System;

namespace C1.WPF
{
    /// <summary>
    /// Carries the new value of a property that changed.
    /// </summary>
    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public PropertyChangedEventArgs(T newValue)
        {
            NewValue = newValue;
        }

        public T NewValue { get; }
    }
}
