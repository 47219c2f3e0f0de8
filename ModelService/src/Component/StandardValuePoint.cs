/*
 * Stores a point as two raw decimals in standard units and returns each coordinate wrapped in a
 * new StandardValue. Keeping decimals in the fields makes the serialized form plain numbers. The
 * explicit names X and Y fix the element names independently of the field names. Nothing but
 * deserialization writes the fields after construction.
 */
using System;
using System.Runtime.Serialization;

namespace ModelService.Component
{
    /// <summary>
    /// 基準単位（StandardValue）で表した座標です。
    /// Value equality on both coordinates. The coordinates are serialized as decimals in
    /// standard units, under the names X and Y.
    /// </summary>
    [DataContract(Namespace = "")]
    public struct StandardValuePoint : IEquatable<StandardValuePoint>
    {
        /// <summary>
        /// The Name setting means renaming the private field leaves saved data unchanged.
        /// </summary>
        [DataMember(Order = 0, Name = "X")]
        private decimal _x;

        [DataMember(Order = 1, Name = "Y")]
        private decimal _y;

        public StandardValuePoint(StandardValue x, StandardValue y)
        {
            _x = x.Value;
            _y = y.Value;
        }

        public StandardValue X
        {
            get { return new StandardValue(_x); }
        }

        public StandardValue Y
        {
            get { return new StandardValue(_y); }
        }

        public static bool operator ==(StandardValuePoint point1, StandardValuePoint point2)
        {
            return point1.Equals(point2);
        }

        public static bool operator !=(StandardValuePoint point1, StandardValuePoint point2)
        {
            return !point1.Equals(point2);
        }

        public override bool Equals(object obj)
        {
            return obj is StandardValuePoint other && Equals(other);
        }

        public bool Equals(StandardValuePoint other)
        {
            return X == other.X && Y == other.Y;
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes makes swapped points such as (1,2) and (2,1) share a hash,
            // though Equals still tells them apart.
            return X.GetHashCode() ^ Y.GetHashCode();
        }
    }
}
