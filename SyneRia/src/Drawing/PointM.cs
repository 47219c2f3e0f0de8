/*
 * Immutable point in millimetres whose two decimal coordinates are compared exactly, and the
 * DataContract attributes serialize X before Y.
 */
using System.Runtime.Serialization;

namespace SyneRia.Drawing
{
    /// <summary>
    /// Point型の座標をmmで扱います
    /// </summary>
    [DataContract(Namespace = "")]
    public struct PointM : System.IEquatable<PointM>
    {
        public PointM(decimal x, decimal y)
        {
            X = x;
            Y = y;
        }
        
        /// <summary>
        /// A private setter still lets DataContractSerializer restore the value during
        /// deserialization.
        /// </summary>
        [DataMember(Order = 0)]
        public decimal X { get; private set; }

        [DataMember(Order = 1)]
        public decimal Y { get; private set; }

        public static bool operator ==(PointM point1, PointM point2)
        {
            return point1.Equals(point2);
        }

        public static bool operator !=(PointM point1, PointM point2)
        {
            return !point1.Equals(point2);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PointM))
            {
                return false;
            }
            else
            {
                return Equals((PointM)obj);
            }
        }

        public bool Equals(PointM other)
        {
            // Decimal equality ignores trailing zeros, so (1.0, 2) equals (1.00, 2.000).
            return this.X == other.X && this.Y == other.Y;
        }

        public override int GetHashCode()
        {
            // XOR gives swapped points such as (1, 2) and (2, 1) the same hash, and equal decimals
            // hash alike, which keeps the hash consistent with Equals.
            return this.X.GetHashCode() ^ this.Y.GetHashCode();
        }
    }
}
