/*
 * Linear interpolation over polylines whose points ascend in X. CalculateY and CalculateX solve
 * the line through two points for the other coordinate, and return point1's value when the segment
 * is vertical or horizontal, which avoids dividing by zero; for example (0,0)-(2,4) at x 1 gives y
 * 2. The point lookups walk consecutive point pairs, pick the first segment whose X span holds the
 * value and interpolate on it. The extension class repeats this logic and adds a single-pass
 * variant for many X values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyneRia.Math
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SyneRia.Drawing;
    
    /// <summary>
    /// アプリケーションで利用する方程式
    /// </summary>
    public static class FormulaOfStraightLine
    {
        /// <summary>
        /// 一次方程式。(傾き x = 切片 y)で表せる形式にして、x または y を求めるメソッド
        /// y = ax + b , x = (y-b) / a
        /// </summary>
        public static decimal CalculateY(PointM point1, PointM point2, decimal anyX)
        {
            // 両端のサンプリング点のX値が同じ場合は垂直線なので、片方のY値を返す
            if (point1.X != point2.X)
                return point1.Y + ((anyX - point1.X) * ((point2.Y - point1.Y) / (point2.X - point1.X)));
            else
                return point1.Y;
        }

        /// <summary>
        /// 一次方程式。(傾き x = 切片 y)で表せる形式にして、x または y を求めるメソッド
        /// y = ax + b , x = (y-b) / a
        /// </summary>
        public static decimal CalculateX(PointM point1, PointM point2, decimal anyY)
        {
            // 両端のサンプリング点のY値が同じ場合は水平線なので、片方のX値を返す
            if (point1.Y != point2.Y)
                return point1.X + ((anyY - point1.Y) * ((point2.X - point1.X) / (point2.Y - point1.Y)));
            else
                return point1.X;
        }


        /// <summary>
        /// anyX値から線形補間で接続された直線上のPointを算出する。anyXがpointsのいずれかのXとSlopeが±OverSlopの結果、傾きが飽和した場合は、主に垂直線をさす。その場合、前後する点を返す。
        /// </summary>
        public static PointM CalculatePointFromX(IEnumerable<PointM> points, decimal anyX)
        {
            // Zipping the list with itself offset by one visits each point together with the point
            // before it, and the earlier point is passed to k first; fewer than two points give no
            // pairs.
            IEnumerable<k<PointM, PointM>> pairPoints =
                points.Skip(1).Zip(points, (p2, p1) => new k<PointM, PointM>(p1, p2) );

            foreach (k<PointM, PointM> pp in pairPoints)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;

                // Bounds are inclusive, so an X on a shared vertex takes the left segment; a
                // segment whose X decreases never matches.
                if (pp.point1.X <= anyX && anyX <= pp.point2.X)
                {
                    return new PointM(anyX, CalculateY(point1, point2, anyX));
                }
            }

            // Reached when no segment holds anyX or there are fewer than two points; the (0, 0)
            // returned looks the same as a real point at the origin.
            return new PointM(decimal.Zero, decimal.Zero);
        }

        public static IEnumerable<PointM> CalculatePointsFromX(IEnumerable<PointM> points, IEnumerable<decimal> anyX)
        {
            // Evaluated lazily; each X scans the points again from the start.
            return anyX.Select(x => CalculatePointFromX(points, x));
        }
    }
    public static class FormulaOfStraightLinenExtensions
    {
        /// <summary>
        /// anyX値から線形補間で接続された直線上のPointを算出する。anyXがpointsのいずれかのXとSlopeが±OverSlopの結果、傾きが飽和した場合は、主に垂直線をさす。その場合、前後する点を返す。
        /// </summary>
        public static PointM SplitByX(this IEnumerable<PointM> points, decimal anyX)
        {
            IEnumerable<k<PointM, PointM>> pairPoints =
                points.Skip(1).Zip(points, (p2, p1) => new k<PointM, PointM>(p1, p2));

            foreach (k<PointM, PointM> pp in pairPoints)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;

                if (pp.point1.X <= anyX && anyX <= pp.point2.X)
                {
                    return new PointM(anyX, FormulaOfStraightLine.CalculateY(point1, point2, anyX));
                }
            }

            return new PointM(decimal.Zero, decimal.Zero);
        }

        /// <summary>
        /// anyX値から線形補間で接続された直線上のPointを算出する。anyXがpointsのいずれかのXとSlopeが±OverSlopの結果、傾きが飽和した場合は、主に垂直線をさす。その場合、前後する点を返す。
        /// </summary>
        public static IEnumerable<PointM> SplitByX(this IEnumerable<PointM> points, IEnumerable<decimal> anyX)
        {
            // 曲線の点を算出して'数'だけキャッシュしておく。
            // anyXはYが23.9などの1/10スケール化の値を入れる(YスケールたたYが24の場合しか値が求まらないため)。
            int skipCount = 0;
            // For each segment the remaining X values are scanned. skipCount counts the values
            // already yielded and skips that many from the front on the next segment, so with
            // ascending X values a value on a shared vertex is yielded only once.
            foreach (var pp in points.Skip(1).Zip(points, (p2, p1) => new k<PointM, PointM>(p1, p2)))
            {
                var point1 = pp.point1;
                var point2 = pp.point2;

                foreach (var x in anyX.Skip(skipCount))
                {
                    // The scan does not stop at the first out-of-range value, and values outside
                    // every segment yield nothing, so the output can be shorter than anyX.
                    if (pp.point1.X <= x && x <= pp.point2.X)
                    {
                        skipCount++;
                        yield return new PointM(x, FormulaOfStraightLine.CalculateY(point1, point2, x));
                    }
                }
            }
        }
    }
}
