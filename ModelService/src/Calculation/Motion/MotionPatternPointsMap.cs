/*
 * Stores a motion pattern's curves keyed by SpecificationType in the base map, along with a list
 * of X intervals. AddInterval appends SectionInterval values in call order. EndPosition and
 * EndTime read the final point of the stored curves. SectionInterval is a value pair whose
 * equality compares both bounds.
 */
using System;
using System.Collections.Generic;
using ModelService.Component;
using ModelService.Component.Mechanism;
using System.Linq;

namespace ModelService.Calculation.Motion
{
    public struct SectionInterval
    {
        public SectionInterval(StandardValue beginX,StandardValue endX)
        {
            this.BeginX = beginX;
            this.EndX = endX;
        }
        public StandardValue BeginX { get; }
        public StandardValue EndX { get; }
        public static bool operator ==(SectionInterval obj1,SectionInterval obj2)
        {
            return obj1.Equals(obj2);
        }
        public static bool operator !=(SectionInterval obj1, SectionInterval obj2)
        {
            return !obj1.Equals(obj2);
        }
        public override bool Equals(object obj)
        {
            if (!(obj is SectionInterval)) return false;
            return Equals((SectionInterval)obj);
        }
        public bool Equals(SectionInterval other)
        {
            // Relies on StandardValue's own == for each bound.
            return this.BeginX == other.BeginX && this.EndX == other.EndX;
        }
        public override int GetHashCode()
        {
            // Equal intervals have equal bounds and so hash alike; XOR also gives swapped bounds
            // the same hash.
            return BeginX.GetHashCode() ^ EndX.GetHashCode();

        }
    }
    public class MotionPatternPointsMap : StandardValuePointsMap<SpecificationType>
    {
        /// <summary>
        /// Kept in insertion order, and duplicates are allowed.
        /// </summary>
        IList<SectionInterval> _intervals = new List<SectionInterval>();
        public MotionPatternPointsMap() : base()
        {

        }
        public IEnumerable<SectionInterval> Intervals { get { return _intervals; } }
        public void AddInterval(StandardValue x0, StandardValue x1)
        {
            _intervals.Add(new SectionInterval(x0, x1));
        }
        public StandardValue EndPosition
        {
            get
            {
                // The final Y of the Position curve, so that curve must exist and be non-empty.
                return this[SpecificationType.Position].Points.Last().Y;
            }
        }
        public StandardValue EndTime
        {
            get
            {
                // Takes the last X of whichever curve _pointsMap enumerates first, not of a chosen
                // type; an empty map or curve throws from First() or Last().
                return this._pointsMap.Values.First().Points.Last().X;
            }
        }


    }
}
