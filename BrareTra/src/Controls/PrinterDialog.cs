/*
 * Opens the printer driver's document properties for a print queue and can store the result as the
 * queue's default print ticket. The current default ticket is converted to a device-mode block in
 * unmanaged memory and passed to DocumentProperties as input. The block it fills is converted back
 * to a PrintTicket. The finally block frees both unmanaged buffers and closes the printer on every
 * exit, including early returns.
 */
using System;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace BrareTra.Controls
{
    public static class PrinterDialog
    {
        public static void ShowProperties(Window window, PrintQueue printQueue)
        {
            var hPrinter = IntPtr.Zero;
            var hDevmode = IntPtr.Zero;
            var pDevModeOutput = IntPtr.Zero;
            try
            {
                var printerName = printQueue.FullName;
                if (!NativeMethods.OpenPrinter(printerName, out hPrinter, IntPtr.Zero))
                    return;
                hDevmode = printQueue.ToHdevmode();
                if (hDevmode == IntPtr.Zero)
                    return;
                var handle = new WindowInteropHelper(window).Handle;
                // Called with no buffers and mode 0, DocumentProperties returns the size the
                // device-mode buffer needs; a negative value means failure.
                var dmSize = NativeMethods.DocumentProperties(handle, hPrinter, printerName, IntPtr.Zero, IntPtr.Zero, 0);
                if (dmSize < 0)
                    return;
                pDevModeOutput = Marshal.AllocHGlobal(dmSize);
                // The second call passes hDevmode as input and fills pDevModeOutput; only a result
                // of 1 updates the default ticket.
                var result = NativeMethods.DocumentProperties(handle, hPrinter, printerName, pDevModeOutput, hDevmode, 14);
                if (result == 1)
                    printQueue.DefaultPrintTicket = pDevModeOutput.ToPrintTicket(dmSize, printQueue);
            }
            finally
            {
                // FreeHGlobal ignores IntPtr.Zero, so freeing a buffer that was never allocated
                // does nothing.
                Marshal.FreeHGlobal(pDevModeOutput);
                Marshal.FreeHGlobal(hDevmode);
                NativeMethods.ClosePrinter(hPrinter);
            }
        }
    }

    static class PrintTicketExt
    {
        internal static PrintTicket ToPrintTicket(this IntPtr pDevModeOutput, int size, PrintQueue printQueue)
        {
            using (var converter = new System.Printing.Interop.PrintTicketConverter(printQueue.FullName, printQueue.ClientPrintSchemaVersion))
            {
                var output = new byte[size];
                Marshal.Copy(pDevModeOutput, output, 0, size);
                return converter.ConvertDevModeToPrintTicket(output);
            }
        }

        internal static IntPtr ToHdevmode(this PrintQueue printQueue)
        {
            using (var converter = new System.Printing.Interop.PrintTicketConverter(printQueue.FullName, printQueue.ClientPrintSchemaVersion))
            {
                var devMode = converter.ConvertPrintTicketToDevMode(printQueue.DefaultPrintTicket, System.Printing.Interop.BaseDevModeType.UserDefault);
                // The caller owns the returned memory and must free it with FreeHGlobal, as
                // ShowProperties does.
                var hDevMode = Marshal.AllocHGlobal(devMode.Length);
                Marshal.Copy(devMode, 0, hDevMode, devMode.Length);
                return hDevMode;
            }
        }
    }
}
