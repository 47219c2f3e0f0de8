using System;
using System.Windows;
using System.Windows.Interop;

namespace BrareTra
{
    /// <summary>
    /// Window base of the application's main and tool windows.
    /// </summary>
    public class WindowEx : Window
    {
        /// <summary>
        /// The Win32 handle of the window; IntPtr.Zero before the window's source is initialized.
        /// </summary>
        public IntPtr GetHandle() => new WindowInteropHelper(this).Handle;
    }
}
