/*
 * String helpers for splitting, trimming, culture-aware decimal and fraction parsing, XML data
 * contract round trips through strings, text measurement for WPF, and width counting. In that
 * width count, ASCII and half-width katakana take one column and other characters take two.
 * Separator is static shared state read by AddSeparatorString and SeparateStrings, so it has to be
 * set before either is called, and it applies across the whole process.
 */
using SyneRia.Core;
using SyneRia.Globalization;
using SyneRia.IO;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using static System.Globalization.CultureInfo;

namespace SyneRia.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Shared by all callers; when it is null, AddSeparatorString joins with nothing in
        /// between.
        /// </summary>
        public static string Separator { get; set; }

        public static string[] SplitLast(this string self, char separater)
        {
            // For example, "a.b.c" with '.' gives "a.b" and "c"; self has to contain the
            // separator, or Substring receives a length of -1 and throws.
            var splits = self.Split(separater);
            var last = splits.Last();
            var first = self.Substring(0, self.Length - last.Length - 1);

            return new[] { first, last };
        }

        public static bool IsDecimal(this string str)
        {
            // Also accepts the partial inputs "-", "." and "-.", which decimal.TryParse rejects;
            // TryParse here uses the current culture.
            if (decimal.TryParse(str, out var _) || str == "-" || str == ".")
            { return true; }
            else if (str == "-.")
            { return true; }
            else
            { return false; }
        }

        public static bool TryParseToDecimal(this string str, out decimal result,
                                             NumberStyles style = NumberStyles.Number)
        => decimal.TryParse(str, style, CultureInfo.CurrentCulture, out result);

        public static bool TryParseToLocaleDecimal(this string str, out decimal result,
                                                   NumberStyles style = NumberStyles.Number)
        => decimal.TryParse(str, style, CultureData.DefaultCulture, out result);

        public static bool TryParseToInvariantDecimal(this string str, out decimal result,
                                                      NumberStyles style = NumberStyles.Number)
        => decimal.TryParse(str, style, InvariantCulture, out result);

        public static decimal ParseToLocaleDecimal(this string str, NumberStyles style = NumberStyles.Number)
        => decimal.Parse(str, style, CultureData.DefaultCulture);

        public static decimal ParseToInvariantDecimal(this string str, NumberStyles style = NumberStyles.Number)
        => decimal.Parse(str, style, InvariantCulture);

        public static Core.Option<decimal> ParseFraction(this string str)
        {
            //http://stackoverflow.com/questions/10760006/regex-to-match-numeric-values-with-plus-or-minus-signs-at-the-beginning
            //http://www.regular-expressions.info/floatingpoint.html
            var regex = new Regex(@"[+-]?[0-9]+(\.[0-9]*)?([eE][+-]?[0-9]+)?");

            // Null or empty input gives None before any splitting.
            if (string.IsNullOrEmpty(str)) { return Core.Option<decimal>.None; }

            // Each side keeps only its first numeric match, so surrounding text is ignored; for
            // example, " 3 / 4 " gives "3" and "4", and then 0.75.
            var results = str.Split('/').Select(s => regex.Match(s).Value).ToArray();
            // Only exactly one slash is accepted, so "1/2/3" and a plain "5" both give None.
            if (results.Length == 2)
            {
                // Exponent text that the regex matches, such as "1e2", fails here because
                // NumberStyles.Number does not allow exponents; a zero denominator gives None
                // instead of throwing.
                if ((results[0].TryParseToInvariantDecimal(out var numer))
                 && (results[1].TryParseToInvariantDecimal(out var denom))
                 && denom != 0)
                {
                    return (numer / denom).AsOption();
                }
            }

            return Core.Option<decimal>.None;
        }

        public static string AddSeparatorString(this string self, string str)
        {
            return self + Separator + str;
        }

        public static string[] SeparateStrings(this string self)
        {
            // A null self gives one empty element rather than none, which matches what splitting
            // an empty string returns.
            return self == null ? new[] { string.Empty } : self.Split(new string[] { Separator }, StringSplitOptions.None);
        }

        public static string SerializeToXML<T>(this T data)
        {
            using (var sys = new MemoryStream())
            using (var sr = new StreamReader(sys))
            {
                var serializer = new DataContractSerializer(typeof(T));
                serializer.WriteObject(sys, data);
                // Rewinding after the write makes ReadToEnd return the whole XML.
                sys.Position = 0;
                return sr.ReadToEnd();
            }
        }

        public static T DeserializeFromXML<T>(this string self)
        {
            using (Stream sys = new MemoryStream())
            {
                // The string is written as UTF-8 bytes, which the serializer's reader detects when
                // it parses the stream.
                var bytes = Encoding.UTF8.GetBytes(self);
                sys.Write(bytes, 0, bytes.Length);
                sys.Position = 0;

                var serializer = new DataContractSerializer(typeof(T));
                return (T)serializer.ReadObject(sys);
            }
        }

        /// <summary>
        /// converter rewrites the raw file text before parsing, so it has to return complete XML.
        /// </summary>
        public static T DeserializeXMLFile<T>(string path, Func<string, string> converter)
        {
            using (var fileStream = path.ReadOnlyStream())
            using (var sr = new StreamReader(fileStream))
            {
                var allLines = sr.ReadToEnd();

                var xmlAllLines = converter(allLines);

                return DeserializeFromXML<T>(xmlAllLines);
            }
        }

        public static string Join(this System.Collections.Generic.IEnumerable<string> self, string separator)
        => string.Join(separator, self);

        /// <summary>
        /// Single throws unless exactly one element of self occurs in trg.
        /// </summary>
        public static string Include(this string[] self, string trg)
        => self.Single(s => trg.Contains(s));

        public static string[] SplitEx(this string self, char c)
        => string.IsNullOrEmpty(self) ? Enumerable.Empty<string>().ToArray() : self.Split(c);

        /// <summary>
        /// Removes every occurrence, not only those at the ends.
        /// </summary>
        public static string TrimEx(this string self, string trim)
        => self.Replace(trim, string.Empty);

        /// <summary>
        /// Removals run in order, so an earlier one can create new matches; for example, removing
        /// "ab" twice from "aabb" gives "ab" and then "".
        /// </summary>
        public static string TrimEx(this string self, params string[] trims)
        => trims.Aggregate(self, (s, x) => s.Replace(x, string.Empty));

        /// <summary>
        /// trim is a regex pattern, so special characters match loosely; for example, ".txt" also
        /// trims "aXtxt" to "a".
        /// </summary>
        public static string TrimEnd(this string self, string trim)
        => Regex.Replace(self, trim + "$", string.Empty);

        public static bool IsMatch(this string self, string pattern)
        => Regex.IsMatch(self, pattern);

        public static string ReplaceEx(this string input, string pattern, string replacemant)
        => Regex.Replace(input, pattern, replacemant);

        public static bool ContainsAny(this string self, System.Collections.Generic.IEnumerable<string> xs)
        => xs.Any(x => self.Contains(x));

        /// <summary>
        /// Measures with the current culture and left-to-right flow; the brush does not affect the
        /// size.
        /// </summary>
        public static Size MeasureString(string text, double fontSize, string typeFace)
        {
            FormattedText ft = new FormattedText(text,
                                                 CultureInfo.CurrentCulture,
                                                 FlowDirection.LeftToRight,
                                                 new Typeface(typeFace),
                                                 fontSize,
                                                 Brushes.White);
            return new Size(ft.Width, ft.Height);
        }
        public static string CharacterEllipsisReverce(this string self, string ellipsisMark, int max)
        {
            // Keeps the last max minus the mark's length characters and adds the mark in front;
            // for example, "abcdefgh" with "..." and 5 gives "...gh", and a max shorter than the
            // mark throws.
            if (self.Length > max)
            {
                var result = self.Substring(self.Length - (max - ellipsisMark.Length));
                return (ellipsisMark + result);
            }
            else { return self; }
        }

        public static int LengthB(this string self)
        {
            int result = 0;

            foreach (var c in self.ToCharArray())
            {
                // Printable ASCII and half-width katakana count as one column, and everything
                // else, including tabs, counts as two; for example, "Aｱ漢" gives 1+1+2=4.
                if ((c >= ' ' && c <= '~') || (c >= '｡' && c <= 'ﾟ'))
                { result += 1; }
                else
                { result += 2; }
            }
            return result;
        }

        public static string PadLeftB(this string self, int totalSize)
        {
            // Padding adds totalSize minus this width; for example, "漢a" has width 3, so padding
            // it to 5 adds two spaces.
            var mustPadSize = self.LengthB();

            if (mustPadSize >= totalSize) { return self; }

            var paded = new string(' ', totalSize - mustPadSize) + self;

            return paded;
        }

        public static string PadRightB(this string self, int totalSize)
        {
            var mustPadSize = self.LengthB();

            // Strings that are already wide enough are returned unchanged and never truncated.
            if (mustPadSize >= totalSize) { return self; }

            var paded = self + new string(' ', totalSize - mustPadSize);

            return paded;
        }
        /// <summary>
        /// Not an extension method; for example, "12.345" gives "345", "12." gives an empty string
        /// and "12" gives "0".
        /// </summary>
        public static string GetValueAfterDecimalPoint(string value)
        {
            // 引数の文字列に小数点が含まれているかどうか
            if (value.Contains("."))
            {
                // 小数点以下を取り出すために先頭から小数点までの物を0文字幅で削除
                return value.Remove(0, value.IndexOf(".") + 1);
            }
            else
            {
                // 小数点が無い場合、0を返す
                return "0";
            }
        }
    }
}
