/*
 * Reads tab-separated files lazily as string arrays, one per line, through a shared read-only
 * stream. Each public TsvReadLines overload wraps the call to a private iterator and converts any
 * exception it catches into a TsvReadException with no message. The two overloads differ only in
 * encoding: Encoding.Default or the caller's.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SyneRia.Extensions;

namespace SyneRia.IO
{
    [Serializable]
    public class TsvReadException : Exception
    {
        public TsvReadException()
            : base()
        {
        }

        public TsvReadException(String message)
            : base(message)
        {
        }

        public TsvReadException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public TsvReadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
    public static class TsvHelper
    {
        public static IEnumerable<string[]> TsvReadLines(this string path)
        {
            try
            {
                return TsvReadLinesInner(path);
            }
            catch
            {
                throw new TsvReadException();
            }
        }

        private static IEnumerable<string[]> TsvReadLinesInner(this string path)
        {
            // The file is opened on the first MoveNext and closed when enumeration ends or the
            // enumerator is disposed.
            using (var fs = path.ReadOnlyStream())
            using (var sr = new StreamReader(fs, Encoding.Default))
            {
                while (true)
                {
                    // ReadLine ends a line at \n, \r or \r\n, whatever quotes the line contains.
                    string line = sr.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    // Splits on every tab with no quote handling, so two tabs in a row give an
                    // empty middle field and an empty line gives one empty field.
                    yield return line.Split('\t');
                }
            }
        }

        public static IEnumerable<string[]> TsvReadLines(this string path, Encoding encoding)
        {
            try
            {
                return TsvReadLinesInner(path, encoding);
            }
            catch
            {
                throw new TsvReadException();
            }
        }

        private static IEnumerable<string[]> TsvReadLinesInner(this string path, Encoding encoding)
        {
            using (var fs = path.ReadOnlyStream())
            using (var sr = new StreamReader(fs, encoding))
            {
                while (true)
                {
                    var line = sr.ReadLine();
                    if (line == null)
                    {
                        break;
                    }
                    yield return line.Split('\t');
                }
            }
        }

    }
}
