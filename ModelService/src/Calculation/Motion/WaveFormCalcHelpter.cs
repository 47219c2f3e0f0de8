/*
 * Interpolates a polyline linearly. SplitByX walks the consecutive point pairs and, on the first
 * segment whose X range contains anyX, returns the point at anyX with its Y computed by
 * CalculateY.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModelService.Component;
namespace ModelService.Calculation.Motion
{
    public static class WaveFormCalcHelpter
    {
        private static StandardValue CalculateY(StandardValuePoint point1,StandardValuePoint point2,StandardValue anyX)
        {
            // A flat segment returns its Y without dividing; e.g. (0,0)–(2,10) at anyX=0.5 gives
            // 2.5.
            if(point1.Y != point2.Y)
            {
                return point1.Y + (anyX - point1.X) * ((point2.Y - point1.Y) / (point2.X - point1.X));
            }
            else
            {
                return point1.Y;
            }
        }
        public static StandardValuePoint SplitByX(this IEnumerable<StandardValuePoint> points, StandardValue anyX)
        {
            // Zipping the list with itself shifted by one pairs each point with its predecessor,
            // so the input is enumerated twice.
            IEnumerable<Tuple<StandardValuePoint, StandardValuePoint>> ps = points.Skip(1).Zip(points,(p2,p1)=>new Tuple<StandardValuePoint,StandardValuePoint>(p1,p2));
            foreach(var p in ps)
            {
                // Bounds are inclusive, so an X that falls on a shared vertex matches the earlier
                // segment.
                if (p.Item1.X <= anyX && p.Item2.X >= anyX)return new StandardValuePoint(anyX, CalculateY(p.Item1, p.Item2, anyX));
            }
            // Used when anyX lies outside every segment or there are fewer than two points.
            return new StandardValuePoint(new StandardValue(0), new StandardValue(0));
        }
    }
}
