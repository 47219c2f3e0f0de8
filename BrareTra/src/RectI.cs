/*
 * An integer rectangle stored as four edge coordinates, serialized in a fixed member order under
 * an empty namespace and compared by value across all four edges.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;

namespace BrareTra
{
    [DataContract(Namespace = "")]
    public struct RectI : IEquatable<RectI>
    {
        /// <summary>
        /// No member here assigns the private setters, so edge values come from deserialization;
        /// default(RectI) has all four at zero.
        /// </summary>
        [DataMember(Order = 0)]public int Left { get; private set; }
        [DataMember(Order = 1)]public int Top { get; private set; }
        [DataMember(Order = 2)]public int Right { get; private set; }
        [DataMember(Order = 3)]public int Bottom { get; private set; }
        
        public static bool operator ==(RectI wp1, RectI wp2) { return wp1.Equals(wp2); }
        public static bool operator !=(RectI wp1, RectI wp2) { return !wp1.Equals(wp2); }

        public override bool Equals(object obj)
        {
            // Null or a different type gives false; a boxed RectI is unboxed and compared edge by
            // edge.
            if (!(obj is RectI))
            {
                return false;
            }
            else
            {
                return Equals((RectI)obj);
            }
        }

        public bool Equals(RectI other)
        {
            return (this.Left == other.Left && this.Top == other.Top && this.Right == other.Right && this.Bottom == other.Bottom);
        }

        public override int GetHashCode()
        {
            // XOR ignores which edge holds which value, so Left 1 Right 2 and Left 2 Right 1 hash
            // alike while Equals still tells them apart.
            return this.Left.GetHashCode() ^ this.Right.GetHashCode() ^ this.Top.GetHashCode() ^ this.Bottom.GetHashCode();
        }
    }
}
