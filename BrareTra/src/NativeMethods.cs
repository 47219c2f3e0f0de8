/*
 * Declares the Win32 imports for clipboard change notification and printer settings.
 * AddClipboardFormatListener makes a window receive WM_CLIPBOARDUPDATE until
 * RemoveClipboardFormatListener is called. OpenPrinter gives a handle that DocumentProperties uses
 * and ClosePrinter releases.
 */
using System;
using System.Runtime.InteropServices;

namespace BrareTra
{
    /// <summary>
    /// Win32 functions used by the clipboard notification and the printer dialog.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>Sent to a clipboard format listener when the clipboard content changes.</summary>
        internal const int WM_CLIPBOARDUPDATE = 0x031D;

        /// <summary>
        /// SetLastError lets the caller read the Win32 error with Marshal.GetLastWin32Error after a
        /// false return.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool AddClipboardFormatListener(IntPtr hwnd);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool RemoveClipboardFormatListener(IntPtr hwnd);

        /// <summary>
        /// CharSet.Unicode passes the printer name as UTF-16 to the wide-character entry point.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

        /// <summary>
        /// The int result is passed back unchanged, unlike the Bool-marshalled imports.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, string pDeviceName, IntPtr pDevModeOutput, IntPtr pDevModeInput, int fMode);

        [DllImport("winspool.drv", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ClosePrinter(IntPtr hPrinter);
    }
}
