/*
 * Stores text together with subscript ranges. MStringBase keeps one trailing range given by a
 * start index. MString adds SubscriptInfos, a list of ranges, and can be built by joining other
 * MStrings; the join concatenates their text up to a length cap and shifts each part's ranges by
 * the length of the text before it. Strings convert implicitly to MString with no subscript.
 */
using SyneRia.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;

namespace SyneRia
{
    [DataContract(Namespace = "")]
    public struct SubscriptInfo
    {
        public SubscriptInfo(int start, int length)
        {
            this.Start = start;
            this.Length = length;
        }

        [DataMember(Order = 1)]
        public int Start { get; private set; }

        [DataMember(Order = 2)]
        public int Length { get; private set; }

        public override string ToString() => $"(Start: {this.Start}, Length: {this.Length})";
    }

    [DataContract(Namespace = "")]
    [DebuggerDisplay("{InnerString}")]
    public class MStringBase
    {
        protected const int InvalidSubscriptStart = 0;

        [DataMember(Order = 1, Name = "String")]
        protected internal readonly string InnerString;

        [DataMember(Order = 2, Name = "SubscriptInfo")]
        protected internal readonly SubscriptInfo SubscriptInfo;

        public MStringBase(string str, int subscriptStart)
        {
            this.InnerString = str;
            // A positive start marks everything from that index to the end as subscript; for
            // example ("H2", 1) gives Start 1, Length 1. A start of zero or below stores (0, 0),
            // so a subscript can never begin at index 0.
            this.SubscriptInfo = (subscriptStart > 0
                                      ? new SubscriptInfo(subscriptStart, this.InnerString.Length - subscriptStart)
                                      : new SubscriptInfo(InvalidSubscriptStart, 0));
        }

        /// <summary>文字列の長さを取得する。</summary>
        public int Length => this.InnerString.Length;

        /// <summary>本体部分</summary>
        public string MainSymbol
        {
            get
            {
                // Length, not Start, decides whether a subscript exists, so a start equal to the
                // string length yields the whole string here and an empty Suffix.
                if (this.SubscriptInfo.Length > 0)
                {
                    return this.InnerString.Substring(0, this.SubscriptInfo.Start);
                }
                return this.InnerString;
            }
        }

        /// <summary>下付き文字列</summary>
        public string Suffix
        {
            get
            {
                if (this.SubscriptInfo.Length > 0)
                {
                    return this.InnerString.Substring(this.SubscriptInfo.Start, this.SubscriptInfo.Length);
                }
                return string.Empty;
            }
        }

        /// <summary>内部の文字列を取得する。</summary>
        public override string ToString() => this.InnerString;
    }

    public class MString
        : MStringBase
        , IComparable<MString>
    {
        public static readonly MString Empty = string.Empty;

        private static readonly string Ellipsis = "...";

        /// <summary>
        /// This is 1024 minus the three ellipsis characters, giving 1021, so a truncated join plus
        /// its ellipsis is at most 1024 characters.
        /// </summary>
        private static readonly int MaxLength = (1024 - Ellipsis.Length);


        public MString(string str, int subscriptStart)
            : base(str, subscriptStart)
        {
            // Holds a one-range list only when the start was positive; a range of length 0 is kept
            // here and is dropped later by CreateSubscriptInfos when this value is joined.
            this.SubscriptInfos = (this.SubscriptInfo.Start != InvalidSubscriptStart
                                       ? new[] { this.SubscriptInfo }
                                       : new SubscriptInfo[0]);
        }

        /// <summary>
        /// The joined value's own SubscriptInfo is (0, 0), so MainSymbol returns the whole text and
        /// Suffix is empty; its ranges exist only in SubscriptInfos.
        /// </summary>
        public MString(params MString[] innerStrings)
            : base(JoinStrings(innerStrings), InvalidSubscriptStart)
        {
            this.SubscriptInfos = this.CreateSubscriptInfos(innerStrings).ToProperArray();
        }

        public IEnumerable<SubscriptInfo> SubscriptInfos { get; }


        /// <summary><see cref="MStringBase"/>からプロパティの値をコピーした<see cref="MString"/>を作成する。</summary>
        public static MString ToMString(MStringBase msb) => new MString(msb.InnerString, msb.SubscriptInfo.Start);

        private static string JoinStrings(MString[] strings)
        {
            // A single part is returned as it is, with no length cap applied.
            if (strings.Length == 1)
                return strings[0].InnerString;

            var sb = new StringBuilder();
            for (int i = 0; i < strings.Length; i++)
            {
                MString s = strings[i];
                // Once the next part would push the text past MaxLength, only the characters that
                // still fit are taken and an ellipsis ends the result. For example, 1000
                // characters plus a 50-character part takes 21 characters, then "...", for 1024 in
                // all.
                if (sb.Length + s.Length > MaxLength)
                {
                    sb.Append(s.InnerString.Substring(0, MaxLength - sb.Length));
                    sb.Append(Ellipsis);
                    return sb.ToString();
                }

                sb.Append(s);
            }
            return sb.ToString();
        }

        private IEnumerable<SubscriptInfo> CreateSubscriptInfos(IEnumerable<MString> strings)
        {
            int totalLength = 0;
            foreach (MString str in strings)
            {
                foreach (SubscriptInfo info in str.SubscriptInfos)
                {
                    // Each range is shifted by the length of the parts before it and clipped at
                    // MaxLength. For example, "CO" followed by "H2" with range (1, 1) gives (3,
                    // 1).
                    int begin = totalLength + info.Start;
                    int end = System.Math.Min(begin + info.Length, MaxLength);
                    int length = end - begin;
                    if (length < 1)
                        continue;  // 長さが1未満なら無視する

                    yield return new SubscriptInfo(begin, length);
                }
                // The part's full length is added, not its truncated length, so ranges beyond the
                // cap clip to a length below 1 and are skipped.
                totalLength += str.Length;
            }
        }

        /// <summary>内部の文字列を取得する。</summary>
        public override string ToString() => this.InnerString;

        /// <summary>
        /// A null other compares as int.MaxValue, so this instance sorts after null; non-null
        /// values compare by current culture.
        /// </summary>
        public int CompareTo(MString other) => (other == null) ? int.MaxValue : this.CompareTo(other.InnerString);

        public int CompareTo(string other) => String.Compare(InnerString, other, StringComparison.CurrentCulture);

        public bool Equals(MString other) => this.CompareTo(other) == 0;

        public override bool Equals(object obj)
        {
            // Strings and MStrings are compared by text under the current culture; any other type,
            // and null, is unequal.
            if (obj is string || obj is MString)
            {
                return CompareTo(obj.ToString()) == 0;
            }
            return false;
        }

        public static bool IsNullOrEmpty(MString value) => value == null || string.IsNullOrEmpty(value.InnerString);

        /// <summary>
        /// This static Equals, which == and != use, compares InnerString with string equality,
        /// which is ordinal, while instance Equals and CompareTo use the current culture.
        /// </summary>
        public static bool Equals(MString lhs, MString rhs)
        {
            if (ReferenceEquals(lhs, rhs))
                return true;
            if ((object)lhs == null || (object)rhs == null)
                return false;
            return lhs.InnerString == rhs.InnerString;
        }

        public override int GetHashCode() => this.InnerString.GetHashCode();

        public static implicit operator MString(string value) => new MString(value, 0);

        /// <summary>
        /// Concatenation goes through the joining constructor, so the result is length-capped and
        /// carries both operands' ranges at the correct offsets.
        /// </summary>
        public static MString operator +(MString lhs, MString rhs) => new MString(lhs, rhs);

        public static bool operator ==(MString lhs, MString rhs) => Equals(lhs, rhs);

        public static bool operator !=(MString lhs, MString rhs) => !Equals(lhs, rhs);
    }
}
