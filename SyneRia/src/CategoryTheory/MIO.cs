namespace SyneRia.CategoryTheory.MIO
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    using Microsoft.Win32.SafeHandles;

    /// <summary>
    /// An input/output action that is described first and run later by MProcessor.
    /// </summary>
    public sealed class IOAction
    {
        private readonly Action run;

        public IOAction(Action run)
        {
            this.run = run;
        }

        internal void Run() => this.run();
    }

    /// <summary>
    /// Runs input/output actions.
    /// </summary>
    public static class MProcessor
    {
        /// <summary>
        /// Runs the action now; a failure is handed to onError instead of being thrown.
        /// </summary>
        public static void Spawn(IOAction io, Action<Exception> onError)
        {
            try
            {
                io.Run();
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    /// <summary>
    /// Actions on text files.
    /// </summary>
    public static class FileIO
    {
        /// <summary>
        /// Writes the file anew with what writer writes, in UTF-8.
        /// </summary>
        public static IOAction Write(string path, Action<TextWriter> writer)
        {
            return new IOAction(() =>
            {
                using (var w = new StreamWriter(path, false, Encoding.UTF8))
                {
                    writer(w);
                }
            });
        }
    }

    /// <summary>
    /// Actions that write a memory dump of this process.
    /// </summary>
    public static class DumperIO
    {
        private const int MiniDumpWithFullMemory = 0x2;

        /// <summary>
        /// Writes a dump of this process to the file.
        /// </summary>
        public static IOAction Write(string path)
        {
            return new IOAction(() =>
            {
                using (var process = Process.GetCurrentProcess())
                using (var fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Write))
                {
                    if (!NativeMethods.MiniDumpWriteDump(process.Handle, (uint)process.Id, fs.SafeFileHandle, MiniDumpWithFullMemory, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
                    {
                        throw new IOException("MiniDumpWriteDump failed: " + Marshal.GetLastWin32Error());
                    }
                }
            });
        }

        private static class NativeMethods
        {
            [DllImport("dbghelp.dll", SetLastError = true)]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeFileHandle hFile, int dumpType, IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);
        }
    }
}
