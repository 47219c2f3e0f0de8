using System.Collections.Generic;

namespace Calculation.Data
{
    /// <summary>
    /// The motion pattern as the mechanism calculators read it: one entry per speed segment, in
    /// standard units (speeds in the mechanism's load-side unit per second, times in s).
    /// </summary>
    public class Segments
    {
        public Segments(
            int[] index,
            decimal[] startSpeed,
            decimal[] endSpeed,
            decimal[] totalLoad,
            decimal[] totalThrust,
            decimal[] crankPosition,
            decimal[] crankLoadSpeed,
            decimal[] duration,
            decimal[] position,
            decimal cycleEndTime)
        {
            this.Index = index;
            this.StartSpeed = startSpeed;
            this.EndSpeed = endSpeed;
            this.TotalLoad = totalLoad;
            this.TotalThrust = totalThrust;
            this.CrankPosition = crankPosition;
            this.CrankLoadSpeed = crankLoadSpeed;
            this.Duration = duration;
            this.Position = position;
            this.CycleEndTime = cycleEndTime;
        }

        /// <summary>Number of the segment, from 0.</summary>
        public IReadOnlyList<int> Index { get; }

        /// <summary>Speed at the start of the segment.</summary>
        public IReadOnlyList<decimal> StartSpeed { get; }

        /// <summary>Speed at the end of the segment.</summary>
        public IReadOnlyList<decimal> EndSpeed { get; }

        /// <summary>Load (torque or force) given in the motion pattern at the start of the segment.</summary>
        public IReadOnlyList<decimal> TotalLoad { get; }

        /// <summary>Thrust given in the motion pattern at the start of the segment.</summary>
        public IReadOnlyList<decimal> TotalThrust { get; }

        /// <summary>Crank position at the start of the segment.</summary>
        public IReadOnlyList<decimal> CrankPosition { get; }

        /// <summary>Crank load speed at the start of the segment.</summary>
        public IReadOnlyList<decimal> CrankLoadSpeed { get; }

        /// <summary>Duration of the segment [s].</summary>
        public IReadOnlyList<decimal> Duration { get; }

        /// <summary>Position at the start of the segment.</summary>
        public IReadOnlyList<decimal> Position { get; }

        /// <summary>End time of the cycle [s].</summary>
        public decimal CycleEndTime { get; }

        /// <summary>Number of segments.</summary>
        public int Count => this.Index.Count;
    }
}
