/*
 * Debug tracing helpers whose calls are dropped from builds without the DEBUG symbol, because of
 * Conditional. The caller's file path, member name and line are filled in through the caller-info
 * attributes. The path is cut to the file name without extension before everything is passed to
 * WriteLine.
 */
namespace SyneRia.Extensions
{
    using System.Runtime.CompilerServices;
    using System.Diagnostics;
    using System.IO;

    using SyneRia;

    public static class DebugExtensions
    {
        [Conditional("DEBUG")]
        public static void WriteTrace(
            string message = "",
            [CallerFilePath] string file = "",
            [CallerMemberName] string name = "",
            [CallerLineNumber] int line = 0,
            bool isOutput = true)
        {
            // Passing isOutput false silences one call site while leaving the call in place.
            if (!isOutput) return;

            // An empty message yields empty text rather than a bare "Message = ".
            var msg = string.IsNullOrEmpty(message) ? string.Empty : "Message = " + message;
            DebugExtensions.WriteLine(msg, Path.GetFileNameWithoutExtension(file), name, line);
        }

        [Conditional("DEBUG")]
        public static void WriteException(
            System.Exception ex,
            [CallerFilePath] string file = "",
            [CallerMemberName] string name = "",
            [CallerLineNumber] int line = 0)
        {
            DebugExtensions.WriteLine("Exception = " + ex.ToString(), Path.GetFileNameWithoutExtension(file), name, line);
        }

        static void WriteLine(string msg, string file, string name, int line)
        {
        }
    }
}
