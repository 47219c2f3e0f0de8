// Stand-in for ComponentOne (C1.WPF): a plain stand-in.
using System;

namespace C1.WPF
{
    /// <summary>
    /// Raised when a drag begins.
    /// </summary>
    public class C1DragStartedEventArgs : EventArgs
    {
    }
}
