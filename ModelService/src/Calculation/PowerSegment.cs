/*
 * Holds power segments, each given by start power, end power and duration, and turns a sequence of
 * them into time/power points on one continuous time axis.
 */
using System.Collections.Generic;
using System.Linq;
using ModelService.Component;

namespace ModelService.Calculation
{
    public struct PowerSegment
    {
        public PowerSegment(decimal beginning, decimal end, decimal time) : this()
        {
            BeginningPower = beginning;
            EndPower = end;
            Time = time;
        }

        public decimal BeginningPower { get; }
        public decimal EndPower { get; }
        public decimal Time { get; }
    }

    public static class PowerSegmentHelper
    {
        /// <summary>
        /// Each segment becomes two points, the first starting at time 0 and later ones at the
        /// running total of durations; for (1,2,3) then (4,5,2) the points are (0,1), (3,2), (3,4),
        /// (5,5). An empty source throws once enumeration starts.
        /// </summary>
        public static IEnumerable<StandardValuePoint> ToStandardPoints(this IEnumerable<PowerSegment> source)
        {
            var firstPoint = source.First();
            yield return new StandardValuePoint(new StandardValue(0), new StandardValue(firstPoint.BeginningPower));
            yield return new StandardValuePoint(new StandardValue(firstPoint.Time), new StandardValue(firstPoint.EndPower));
            var lastTime = firstPoint.Time;
            foreach (var segment in source.Skip(1))
            {
                yield return new StandardValuePoint(new StandardValue(lastTime), new StandardValue(segment.BeginningPower));
                lastTime += segment.Time;
                yield return new StandardValuePoint(new StandardValue(lastTime), new StandardValue(segment.EndPower));
            }
        }
    }
}
