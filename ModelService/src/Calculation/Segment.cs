/*
 * Defines a segment as a pair of points with value equality, and cuts a point sequence into
 * consecutive segments, either straight between points or as constant steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component;

namespace ModelService.Calculation
{
    public struct Segment
    {
        public Segment(StandardValuePoint startPoint, StandardValuePoint endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public StandardValuePoint StartPoint { get; }
        public StandardValuePoint EndPoint { get; }

        /// <summary>
        /// Swapping start and end gives the same hash, but Equals still tells the two segments
        /// apart.
        /// </summary>
        public override int GetHashCode() => StartPoint.GetHashCode() ^ EndPoint.GetHashCode();
        public override bool Equals(object obj)
        {
            if (!(obj is Segment)) { return false; }
            return Equals((Segment)obj);
        }
        public bool Equals(Segment other)
            => StartPoint == other.StartPoint && EndPoint == other.EndPoint;
        public static bool operator ==(Segment left, Segment right) => left.Equals(right);
        public static bool operator !=(Segment left, Segment right) => !left.Equals(right);
    }

    public static class SegmentHelper
    {
        /// <summary>
        /// Pairs each point with the next; with isConstant the end keeps the start's y, so
        /// (0,5),(2,7),(3,1) gives (0,5)-(2,5) and (2,7)-(3,7). A single point yields nothing, and
        /// an empty source throws when enumerated.
        /// </summary>
        public static IEnumerable<Segment> CreateSegments(this IEnumerable<StandardValuePoint> source, bool isConstant = false)
        {
            var bp = source.First();
            foreach (var p in source.Skip(1))
            {
                if (isConstant)
                {
                    yield return new Segment(bp, new StandardValuePoint(p.X, bp.Y));
                }
                else
                {
                    yield return new Segment(bp, p);
                }
                bp = p;
            }
        }
    }
}
