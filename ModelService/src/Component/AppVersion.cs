using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ModelService.Component
{
    /// <summary>
    /// アプリケーションのバージョン（例: "1.075D"）
    /// A number with three decimals followed by a capital letter. Versions compare by the number
    /// first and then by the letter, so 1.075D is later than 1.075C and earlier than 1.076A.
    /// </summary>
    public class AppVersion : IComparable<AppVersion>, IEquatable<AppVersion>
    {
        private static readonly Regex VersionPattern = new Regex(@"^(\d+\.\d+)([A-Z])$");

        private readonly decimal _number;
        private readonly char _letter;
        private readonly string _text;

        /// <summary>
        /// Throws FormatException for a text that is not a version.
        /// </summary>
        public AppVersion(string version)
        {
            var match = VersionPattern.Match(version ?? string.Empty);
            if (!match.Success)
            {
                throw new FormatException(version);
            }
            _number = decimal.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            _letter = match.Groups[2].Value[0];
            _text = version;
        }

        /// <summary>
        /// 最初のバージョン
        /// </summary>
        public static AppVersion First { get; } = new AppVersion("1.000A");

        public static bool IsAppVersion(string version)
        {
            return version != null && VersionPattern.IsMatch(version);
        }

        public int CompareTo(AppVersion other)
        {
            if (other == null)
            {
                return 1;
            }
            var result = _number.CompareTo(other._number);
            return result != 0 ? result : _letter.CompareTo(other._letter);
        }

        public bool Equals(AppVersion other)
        {
            return other != null && CompareTo(other) == 0;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AppVersion);
        }

        public override int GetHashCode()
        {
            return _number.GetHashCode() ^ _letter.GetHashCode();
        }

        public override string ToString()
        {
            return _text;
        }

        public static bool operator <(AppVersion left, AppVersion right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(AppVersion left, AppVersion right)
        {
            return left.CompareTo(right) > 0;
        }
    }
}
