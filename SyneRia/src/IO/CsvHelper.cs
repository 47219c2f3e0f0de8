/*
 * Parses CSV files lazily into string arrays, one per record, using CsvHelper's parser over a
 * shared read-only stream. Each public ReadLines variant wraps the call to a private iterator and
 * turns any exception it catches into a CsvReadException with no message. The iterators differ
 * only in their text encoding and, for ReadLinesFN, in putting the file name in front of each
 * record.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SyneRia.Extensions;
using CsvHelper;
using CsvHelper.Configuration;

namespace SyneRia.IO
{
    /// <summary>
    /// The four constructors follow the standard exception pattern, and the last one supports the
    /// [Serializable] attribute.
    /// </summary>
    [Serializable]
    public class CsvReadException : Exception
    {
        public CsvReadException()
            : base()
        {
        }

        public CsvReadException(String message)
            : base(message)
        {
        }

        public CsvReadException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        public CsvReadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// CSV readers; files are opened with sharing so a file held open by another process can still
    /// be read. Fields are separated by commas whatever the machine's culture (CsvHelper would
    /// otherwise take the culture's list separator, ";" under de-DE).
    /// </summary>
    public static class CsvHelperEx
    {
        /// <summary>
        /// CsvHelperの標準機能を使ったCSVのパーサです。
        /// ファイルが占有されている場合でも読み込み可能です。
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static IEnumerable<string[]> ReadLines(this string path)
        {
            try
            {
                return ReadLinesInner(path);
            }
            catch
            {
                // The caught exception is not kept as the inner exception.
                throw new CsvReadException();
            }
        }

        /// <summary>
        /// Decodes with Encoding.Default, which is the system ANSI code page on .NET Framework and
        /// UTF-8 on .NET Core and later.
        /// </summary>
        private static IEnumerable<string[]> ReadLinesInner(this string path)
        {
            // As an iterator, this opens nothing until the first MoveNext. The stream, reader and
            // parser are disposed when enumeration ends or the enumerator is disposed, and each
            // new enumeration reopens the file.
            using (var fs = path.ReadOnlyStream())
            using (var sr = new StreamReader(fs, Encoding.Default))
            using (var pr = new CsvParser(sr, new Configuration(CultureInfo.InvariantCulture)))
            {
                while (true)
                {
                    // Read returns null after the last record, which ends the loop.
                    var row = pr.Read();
                    if (row == null)
                    {
                        break;
                    }

                    yield return row;
                }
            }
        }

        /// <summary>
        /// Use this overload when the file's encoding is known, since the one-argument form depends
        /// on Encoding.Default.
        /// </summary>
        public static IEnumerable<string[]> ReadLines(this string path, Encoding encoding)
        {
            try
            {
                return ReadLinesInner(path, encoding);
            }
            catch
            {
                throw new CsvReadException();
            }
        }

        private static IEnumerable<string[]> ReadLinesInner(this string path, Encoding encoding)
        {
            using (var fs = path.ReadOnlyStream())
            using (var sr = new StreamReader(fs, encoding))
            using (var pr = new CsvParser(sr, new Configuration(CultureInfo.InvariantCulture)))
            {
                while (true)
                {
                    var row = pr.Read();
                    if (row == null)
                    {
                        break;
                    }

                    yield return row;
                }
            }
        }

        #region CSVファイル読み込み(パス情報を付属させる)
        public static IEnumerable<string[]> ReadLinesFN(this string path)
        {
            try
            {
                return ReadLinesFNInner(path);
            }
            catch
            {
                throw new CsvReadException();
            }
        }

        private static IEnumerable<string[]> ReadLinesFNInner(this string path)
        {
            // The file name is the last segment after splitting on both '\\' and '/', so
            // "C:\\data/in\\a.csv" gives "a.csv". It is recomputed for every record.
            using (var fs = path.ReadOnlyStream())
            using (var sr = new StreamReader(fs, Encoding.Default))
            using (var pr = new CsvParser(sr, new Configuration(CultureInfo.InvariantCulture)))
            {
                while (true)
                {
                    var row = pr.Read();
                    if (row == null)
                    {
                        break;
                    }

                    //ファイル名を行データの先頭につける
                    yield return path.Split('\\', '/').Last().Cons(row).ToArray();
                }
            }
        }
        #endregion
    }
}
