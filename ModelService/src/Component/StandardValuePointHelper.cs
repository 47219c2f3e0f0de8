using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ModelService.Component.Unit;

namespace ModelService.Component
{
    /// <summary>
    /// StandardValuePoint の点列を扱う補助メソッドです。
    /// Point sequences are expected in ascending X.
    /// </summary>
    public static class StandardValuePointHelper
    {
        /// <summary>
        /// Y at x on the straight line through the two points. A flat line returns its Y without
        /// dividing, so two points with the same X and Y give no error.
        /// </summary>
        public static StandardValue CalculateY(this StandardValuePoint point1, StandardValuePoint point2, StandardValue x)
        {
            if (point1.Y == point2.Y)
            {
                return point1.Y;
            }
            return point1.Y + (x - point1.X) * ((point2.Y - point1.Y) / (point2.X - point1.X));
        }

        /// <summary>
        /// X at y on the straight line through the two points. A flat line returns the X of the
        /// first point.
        /// </summary>
        public static StandardValue CalculateX(StandardValuePoint point1, StandardValuePoint point2, StandardValue y)
        {
            if (point1.Y == point2.Y)
            {
                return point1.X;
            }
            return point1.X + (y - point1.Y) * ((point2.X - point1.X) / (point2.Y - point1.Y));
        }

        /// <summary>
        /// Every X of all the point sequences, once each, in ascending order.
        /// </summary>
        public static IEnumerable<StandardValue> GetXValueUnion(params IEnumerable<StandardValuePoint>[] pointsList)
        {
            return pointsList.SelectMany(points => points.Select(p => p.X)).Distinct().OrderBy(x => x.Value);
        }

        /// <summary>
        /// Converts the points from standard values into the given display units.
        /// </summary>
        public static IEnumerable<Point> ConvertFromStandardValuePoints(StandardValuePoints points, IUnit xUnit, IUnit yUnit)
        {
            return points.Points.Select(p => new Point((double)xUnit.ConvertFromStandardValue(p.X), (double)yUnit.ConvertFromStandardValue(p.Y)));
        }

        /// <summary>
        /// Inserts a point at every given x that lies strictly between two neighbouring points,
        /// with Y interpolated on the line between them.
        /// </summary>
        public static IEnumerable<StandardValuePoint> SplitAtXValues(this IEnumerable<StandardValuePoint> points, IEnumerable<StandardValue> xValues)
        {
            return points.SplitAtXValues(xValues, CalculateY);
        }

        /// <summary>
        /// Inserts a point at every given x that lies strictly between two neighbouring points;
        /// its Y is given by calculateY(left point, right point, x). An x before the first point
        /// is inserted too, with calculateY(first point, first point, x), so a series whose first
        /// point lies later than the first x still gets every x.
        /// </summary>
        public static IEnumerable<StandardValuePoint> SplitAtXValues(this IEnumerable<StandardValuePoint> points, IEnumerable<StandardValue> xValues, Func<StandardValuePoint, StandardValuePoint, StandardValue, StandardValue> calculateY)
        {
            var orderedX = xValues.OrderBy(x => x.Value).ToList();
            var isFirst = true;
            var previous = default(StandardValuePoint);
            foreach (var point in points)
            {
                var left = isFirst ? point : previous;
                foreach (var x in orderedX.Where(x => (isFirst || left.X < x) && x < point.X))
                {
                    yield return new StandardValuePoint(x, calculateY(left, point, x));
                }
                yield return point;
                previous = point;
                isFirst = false;
            }
        }

        /// <summary>
        /// Drops the first point of each pair of neighbours with the same X, so a step series
        /// keeps only the value after each jump.
        /// </summary>
        public static IEnumerable<StandardValuePoint> DeleteVertical(this IEnumerable<StandardValuePoint> points)
        {
            var list = points.ToList();
            return list.Where((p, i) => i == list.Count - 1 || p.X != list[i + 1].X);
        }

        /// <summary>
        /// Inserts the point where the line between two neighbours crosses zero, so a curve that
        /// changes sign gets a point at the sign change; its X is given by calculateX(left point,
        /// right point, 0).
        /// </summary>
        public static IEnumerable<StandardValuePoint> InsertInterMediatePoint(this IEnumerable<StandardValuePoint> points, Func<StandardValuePoint, StandardValuePoint, StandardValue, StandardValue> calculateX)
        {
            return points.InsertCrossingPoints(new[] { new StandardValue(0) }, calculateX);
        }

        /// <summary>
        /// Inserts the points where the line between two neighbours crosses y or -y.
        /// </summary>
        public static IEnumerable<StandardValuePoint> SplitAt(this IEnumerable<StandardValuePoint> points, StandardValue y)
        {
            return points.InsertCrossingPoints(new[] { y, -y }.Distinct(), CalculateX);
        }

        private static IEnumerable<StandardValuePoint> InsertCrossingPoints(this IEnumerable<StandardValuePoint> points, IEnumerable<StandardValue> yValues, Func<StandardValuePoint, StandardValuePoint, StandardValue, StandardValue> calculateX)
        {
            var isFirst = true;
            var previous = default(StandardValuePoint);
            foreach (var point in points)
            {
                if (!isFirst)
                {
                    var crossings = yValues
                        .Where(y => (previous.Y < y && y < point.Y) || (point.Y < y && y < previous.Y))
                        .Select(y => new StandardValuePoint(calculateX(previous, point, y), y))
                        .OrderBy(p => p.X.Value);
                    foreach (var crossing in crossings)
                    {
                        yield return crossing;
                    }
                }
                yield return point;
                previous = point;
                isFirst = false;
            }
        }
    }
}
