/*
 * A three-part version number (major, minor, patch) that serializes its parts in that order and
 * compares by value. Equality needs all three parts to match. CompareTo and the relational
 * operators order versions by major first, then minor, then patch. ToString gives the dotted form,
 * such as "1.4.2".
 */
using System;
using System.Runtime.Serialization;

namespace ModelService.Component
{
    [DataContract(Namespace = "")]
    public struct FormatVersion : IEquatable<FormatVersion>
    {
        public FormatVersion(int major, int minor, int patch)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
        }


        /// <summary>
        /// The parts are private, but DataMember still makes the serializer write and read them in
        /// order 1 to 3. Outside code reaches the values only through ToString, equality and
        /// comparison.
        /// </summary>
        [DataMember(Order = 1)]
        int Major { get; set; }

        [DataMember(Order = 2)]
        int Minor { get; set; }

        [DataMember(Order = 3)]
        int Patch { get; set; }


        public bool Equals(FormatVersion other)
        {
            return Major == other.Major && Minor == other.Minor && Patch == other.Patch;
        }

        public override bool Equals(object obj)
        {
            return obj is FormatVersion && Equals((FormatVersion) obj);
        }

        /// <summary>
        /// XOR of the parts means 1.2.3 and 3.2.1 share a hash. Equals still tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return Major ^ Minor ^ Patch;
        }


        public override string ToString()
        {
            return $"{Major}.{Minor}.{Patch}";
        }


        /// <summary>
        /// The first part that differs decides the result. For 2.0.0 against 1.9.9, major 2 against
        /// 1 is positive, so minor and patch are never read. For 1.4.2 against 1.4.7, major and
        /// minor tie, and patch gives a negative result.
        /// </summary>
        public int CompareTo(FormatVersion other)
        {
            int c;
            c = Major.CompareTo(other.Major);
            if (c != 0) return c;

            c = Minor.CompareTo(other.Minor);
            if (c != 0) return c;

            return Patch.CompareTo(other.Patch);
        }

        public static bool operator ==(FormatVersion left, FormatVersion right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(FormatVersion left, FormatVersion right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// The four relational operators only test the sign of CompareTo.
        /// </summary>
        public static bool operator <(FormatVersion left, FormatVersion right)
        {
            return left.CompareTo(right) < 0;
        }

        public static bool operator >(FormatVersion left, FormatVersion right)
        {
            return left.CompareTo(right) > 0;
        }

        public static bool operator <=(FormatVersion left, FormatVersion right)
        {
            return left.CompareTo(right) <= 0;
        }

        public static bool operator >=(FormatVersion left, FormatVersion right)
        {
            return left.CompareTo(right) >= 0;
        }
    }
}
