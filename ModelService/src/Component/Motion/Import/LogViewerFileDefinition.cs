/*
 * Describes the log viewer CSV layout: marker strings, the header cells that give the data type,
 * title and data start rows, per-type parsers, and the text encoding to use for a culture. Header
 * extensions read the first row by fixed cell positions. They throw
 * NotSupportedLogViewerFileException when a row-number cell is not an integer. Each parser in
 * DataTypeAction turns cell text into an optional decimal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SyneRia.Extensions;

namespace ModelService.Component.Motion.Import
{
    public static class LogViewerFileDefinition
    {
        public static readonly string IdentificationCharacter = "[LOGGING]";

        public static readonly string IntervalCharacter = "INTERVAL";

        public static readonly string IntervalUnit = "us";

        /// <summary>
        /// Keys are regexes over ModelInfo that choose which header cell holds the data start row:
        /// text without RCPU uses cell 4, and text containing RCPU_ uses cell 5.
        /// </summary>
        private static readonly IDictionary<string, int> StartRow = new Dictionary<string, int>
        {
            { @"^(?!.*RCPU).*$", 4 },
            { @"RCPU_.*", 5 }
        };

        /// <summary>
        /// Maps a data type label to a parser. Each parser returns None when the text doesn't parse
        /// as that type or the value can't become a decimal.
        /// </summary>
        public static readonly IDictionary<string, Func<string, SyneRia.Core.Option<decimal>>> DataTypeAction = new Dictionary
            <string, Func<string, SyneRia.Core.Option<decimal>>>
        {
            {
                "USHORT[DEC.0]",
                value =>
                {
                    // Integer types parse with the current culture and no thousands separators,
                    // then round-trip through text into a decimal.
                    if (ushort.TryParse(value, out var result))
                    {
                        return ToDecimal<ushort>(result.ToString());
                    }

                    return SyneRia.Core.Option<decimal>.None;
                }
            },
            {
                "SHORT[DEC.0]",
                value =>
                {
                    if (short.TryParse(value, out var result))
                    {
                        return ToDecimal<short>(result.ToString());
                    }

                    return SyneRia.Core.Option<decimal>.None;
                }
            },
            {
                "ULONG[DEC.0]",
                value =>
                {
                    if (ulong.TryParse(value, out var result))
                    {
                        return ToDecimal<ulong>(result.ToString());
                    }

                    return SyneRia.Core.Option<decimal>.None;
                }
            },
            {
                "LONG[DEC.0]",
                value =>
                {
                    if (long.TryParse(value, out var result))
                    {
                        return ToDecimal<long>(result.ToString());
                    }

                    return SyneRia.Core.Option<decimal>.None;
                }
            },
            {
                "FLOAT[DEC.7]",
                value =>
                {
                    // Floating types accept exponents and the thousands separators of
                    // CultureData.DefaultCulture; the parsed value is written back as text with
                    // that culture before conversion.
                    if (float.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, SyneRia.Globalization.CultureData.DefaultCulture, out var result))
                    {
                        return ToDecimal<float>(result.ToString(SyneRia.Globalization.CultureData.DefaultCulture));
                    }

                    return SyneRia.Core.Option<decimal>.None;
                }
            },
            {
                "DOUBLE[DEC.14]",
                value =>
                {
                    if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, SyneRia.Globalization.CultureData.DefaultCulture, out var result))
                    {
                        return ToDecimal<double>(result.ToString(SyneRia.Globalization.CultureData.DefaultCulture));
                    }

                    return SyneRia.Core.Option<decimal>.None;
                }
            }
        };

        /// <summary>
        /// Encoding is chosen by culture name; GetEncoding reads any other culture as ASCII.
        /// </summary>
        private static readonly IDictionary<string, Encoding> CsvLangType = new Dictionary<string, Encoding>
        {
            { "ja-JP", Encoding.GetEncoding("Shift_JIS") },
            { "en-US", Encoding.ASCII },
            { "zh-CN", Encoding.GetEncoding("GB2312") }
        };

        /// <summary>
        /// The header is the first row, and ElementAt throws on an empty sequence.
        /// </summary>
        public static string [] Header(this IEnumerable<string[]> datas) =>
            datas.ElementAt(0);

        public static string FileType(this string [] header) => header.ElementAt(0);

        public static string ModelInfo(this string [] header) => header.ElementAt(1);

        /// <summary>
        /// Cells 2 and 3 hold the row numbers of the data type and title rows, parsed through
        /// ParseInt.
        /// </summary>
        public static int DataTypeRow(this string [] header) =>
            header.ElementAt(2).ParseInt();

        public static int DataTitleRow(this string [] header) =>
            header.ElementAt(3).ParseInt();

        /// <summary>
        /// Exactly one StartRow pattern must match ModelInfo, or Single throws. For example,
        /// ABC_RCPU_1 matches only RCPU_.* and reads cell 5, while X1 matches only the first
        /// pattern and reads cell 4.
        /// </summary>
        public static int DataStartRow(this string [] header) =>
            header.ElementAt(StartRow[StartRow.Keys.Single(key => new Regex(key).IsMatch(header.ModelInfo()))]).ParseInt();


        /// <summary>
        /// 文字列をIntにパースする
        /// </summary>
        private static int ParseInt(this string self)
        {
            if (!int.TryParse(self, out var result))
            {
                // A non-integer cell ends the read with NotSupportedLogViewerFileException.
                ThrowNotSupportedLogViewerFileException();
            }

            return result;
        }

        private static SyneRia.Core.Option<decimal> ToDecimal<T>(string value)
        {
            // Integer types go through TryParseToLocaleDecimal with NumberStyles.Number. Float and
            // double go through decimal.TryParse with NumberStyles.Float, which also accepts
            // exponent forms such as 1E-05 that ToString can produce.
            if (!(typeof(T) == typeof(double) || typeof(T) == typeof(float)))
            {
                var isDecimal =
                    value.TryParseToLocaleDecimal(out var result, NumberStyles.Number);

                return isDecimal ? SyneRia.Core.Option.AsOption(result) : SyneRia.Core.Option<decimal>.None;
            }

            // Values beyond decimal's range of about 7.9e28, and NaN or infinity, fail this parse
            // and give None.
            var isDouble = decimal.TryParse(value, NumberStyles.Float, SyneRia.Globalization.CultureData.DefaultCulture,
                out var doubleValue);

            return isDouble ? SyneRia.Core.Option.AsOption(doubleValue) : SyneRia.Core.Option<decimal>.None;
        }

        public static Encoding GetEncoding(CultureInfo culture) =>
            CsvLangType.ContainsKey(culture.Name) ? CsvLangType[culture.Name] : CsvLangType["en-US"];

        /// <summary>
        /// Shared by ParseInt; throws a NotSupportedLogViewerFileException built with no message.
        /// </summary>
        public static void ThrowNotSupportedLogViewerFileException()
        {
            throw new NotSupportedLogViewerFileException();
        }
    }
}
