/*
 * Numeric helpers for sampled X/Y waveforms, each written three times with the same logic: for
 * double Point, decimal PointM and StandardValuePoint. ZeroPhaseFilter pads the series with copies
 * of its end points, runs the private first-order LowpassFilter forward and then backward, and
 * trims the padding afterwards. Decimating keeps the first and last points and then repeatedly
 * adds the point farthest from the segment it lies in. It uses the private index-tagged point and
 * candidate structs, AddPoint to find each segment's farthest point, and GetDistance for the
 * squared point-to-segment distance. The remaining extension methods turn a series into slopes,
 * held steps or a running trapezoid integral. Several of them are lazy iterators whose exceptions
 * appear only on enumeration, while the Segment wrappers materialize their results with ToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ModelService.Component;
using SyneRia.Drawing;

namespace ModelService.Mathematics
{
    /// <summary>
    /// Holds no fields, so every result depends only on the arguments passed in.
    /// </summary>
    public static class WaveformMath
    {
        /// <summary>
        /// filter波形
        /// </summary>
        /// <param name="ts">ts=1/Fs</param>
        public static IEnumerable<Point> ZeroPhaseFilter(IEnumerable<Point> points, double f, double ts)
        {
            // The padding is ten periods of f counted in samples: f = 50 and ts = 0.001 give 10 *
            // 20 = 200 copies at each end. The smoothing factor below is k = f * ts, so the
            // start-up error left after the padding is about (1 - k)^(10 / k), roughly e^-10, for
            // any f.
            int packText = (int) Math.Round(10 * ((1.0 / f) / ts));
            // Copies the input so the padding never touches the caller's sequence. points is also
            // enumerated again by First, Last and Count, so it must yield the same items each
            // time.
            var addedPoints = points.ToList();
            var startPoint = points.First();
            var lastPoint = points.Last();
            // The forward pass starts from zero, so the front padding repeats the first point to
            // let its state settle near the first Y before real data arrives. The back padding
            // does the same for the backward pass at the other end.
            addedPoints.InsertRange(0, Enumerable.Range(1, packText).Select(_ => new Point(startPoint.X, startPoint.Y)));
            addedPoints.AddRange(Enumerable.Range(1, packText).Select(_ => new Point(lastPoint.X, lastPoint.Y)));

            // The per-sample smoothing factor is the cutoff times the sample period. Clamping at 1
            // keeps each step from passing the sample for non-negative values; at exactly 1 each
            // pass copies its input, so the output equals the input.
            double fCompensation = f * ts;
            double maxValue = 1.0;
            if (fCompensation >= maxValue)
            {
                fCompensation = maxValue;
            }

            // Filtering forward, then filtering the reversed result and reversing it back, cancels
            // the lag a single pass adds, so peaks keep their X positions. The attenuation is
            // applied twice.
            var filtered1 = LowpassFilter(addedPoints, fCompensation);
            var filtered2 = LowpassFilter(filtered1.Reverse(), fCompensation).Reverse();
            // Skip drops the front padding and Take drops the back padding, leaving one output per
            // input point. The X values are the original ones because LowpassFilter copies X
            // through.
            return filtered2.Skip(packText).Take(points.Count());
        }

        public static IEnumerable<PointM> ZeroPhaseFilter(IEnumerable<PointM> points, decimal f, decimal ts)
        {
            // Same scheme in decimal; a zero f or ts throws DivideByZeroException here.
            var packText = (int) Math.Round(10.0m*((1.0m/f)/ts));
            var addedPoints = points.ToList();
            var startPoint = points.First();
            var lastPoint = points.Last();
            addedPoints.InsertRange(0, Enumerable.Range(1, packText).Select(_ => new PointM(startPoint.X, startPoint.Y)));
            addedPoints.AddRange(Enumerable.Range(1, packText).Select(_ => new PointM(lastPoint.X, lastPoint.Y)));

            // Clamped as in the double overload, so k never exceeds 1.
            var fCompensation = f * ts;
            var maxValue = 1.0m;
            if (fCompensation >= maxValue)
            {
                fCompensation = maxValue;
            }

            var filtered1 = LowpassFilter(addedPoints, fCompensation);
            var filtered2 = LowpassFilter(filtered1.Reverse(), fCompensation).Reverse();
            return filtered2.Skip(packText).Take(points.Count());
        }

        public static IEnumerable<StandardValuePoint> ZeroPhaseFilter(IEnumerable<StandardValuePoint> points, StandardValue f, StandardValue ts)
        {
            // Only the padding count uses the raw decimal Values. The smoothing factor below stays
            // a StandardValue and is compared and clamped through that type's operators.
            var packText = (int)Math.Round(10.0m * ((1.0m / f.Value) / ts.Value));
            var addedPoints = points.ToList();
            var startPoint = points.First();
            var lastPoint = points.Last();
            addedPoints.InsertRange(0, Enumerable.Range(1, packText).Select(_ => new StandardValuePoint(startPoint.X, startPoint.Y)));
            addedPoints.AddRange(Enumerable.Range(1, packText).Select(_ => new StandardValuePoint(lastPoint.X, lastPoint.Y)));

            var fCompensation = f * ts;
            var maxValue = new StandardValue(1.0m);
            if (fCompensation >= maxValue)
            {
                fCompensation = maxValue;
            }

            // Same forward-then-backward pass as the other overloads, using StandardValue
            // arithmetic throughout.
            var filtered1 = LowpassFilter(addedPoints, fCompensation);
            var filtered2 = LowpassFilter(filtered1.Reverse(), fCompensation).Reverse();
            return filtered2.Skip(packText).Take(points.Count());
        }

        /// <summary>
        /// First-order recursive smoothing: each output is y_n = y_(n-1) + k * (x_n - y_(n-1)),
        /// with y starting at 0. Example: k = 0.5 and inputs 4, 4, 4 give 2, 3, 3.5. k = 1
        /// reproduces the input and k = 0 gives all zeros. The result is a new list, so the
        /// callers' Reverse calls work on a materialized sequence.
        /// </summary>
        private static IEnumerable<Point> LowpassFilter(IEnumerable<Point> points, double k)
        {
            var newPoints = new List<Point>();

            // Because the state starts at zero rather than at the first sample, ZeroPhaseFilter
            // pads the ends before calling this.
            double y = 0;
            foreach (var point in points)
            {
                y += k*(point.Y - y);
                newPoints.Add(new Point(point.X, y));
            }

            return newPoints;
        }

        /// <summary>
        /// Decimal version of the same recursion, used by the PointM ZeroPhaseFilter.
        /// </summary>
        private static IEnumerable<PointM> LowpassFilter(IEnumerable<PointM> points, decimal k)
        {
            var newPoints = new List<PointM>();

            decimal y = 0.0m;
            foreach (var point in points)
            {
                y += k*(point.Y - y);
                newPoints.Add(new PointM(point.X, y));
            }

            return newPoints;
        }

        /// <summary>
        /// StandardValue version; y starts from a zero StandardValue and each step uses that type's
        /// arithmetic operators.
        /// </summary>
        private static IEnumerable<StandardValuePoint> LowpassFilter(IEnumerable<StandardValuePoint> points, StandardValue k)
        {
            var newPoints = new List<StandardValuePoint>();

            StandardValue y = new StandardValue(0.0m);
            foreach (var point in points)
            {
                y += k * (point.Y - y);
                newPoints.Add(new StandardValuePoint(point.X, y));
            }

            return newPoints;
        }

        /// <summary>
        /// Greedy refinement: keep both end points, then repeatedly add the point farthest from the
        /// segment between its nearest kept neighbours, until the count reaches
        /// targetAmountAfterDecimating. A target of 2 or less returns only the ends. An empty input
        /// throws from First, and a single input point is listed as both ends and appears twice.
        /// </summary>
        public static IEnumerable<Point> Decimating(IEnumerable<Point> points, int targetAmountAfterDecimating)
        {
            // Tags each point with its input position. AddPoint uses these indices to bound each
            // segment's interior, and the final sort uses them to restore input order.
            var pointsWithIndex = points.Select((p, index) => new PointWithIndex(index, p)).ToList();
            var firstPoint = pointsWithIndex.First();
            var finalResult = new List<PointWithIndex> {firstPoint, pointsWithIndex.Last()};

            // Holds one entry for each kept segment that still has an interior point off its line:
            // that point, the segment's ends and the squared distance.
            var candidatePoints = new List<CandidatePoint>();

            candidatePoints.AddPoint(pointsWithIndex, firstPoint, pointsWithIndex.Last());

            // Stops when the target is met, or when every remaining segment's interior lies
            // exactly on its line, because AddPoint adds no candidate for a zero distance.
            while (finalResult.Count < targetAmountAfterDecimating && candidatePoints.Count != 0)
            {
                // Linear scan for the largest distance. Only a strictly larger distance replaces
                // the pick, so ties go to the earliest candidate in the list.
                var potentialPointToAdd = candidatePoints.First();
                foreach (var candidatePoint in candidatePoints)
                {
                    if (potentialPointToAdd.Distance >= candidatePoint.Distance)
                    {
                        continue;
                    }

                    potentialPointToAdd = candidatePoint;
                }

                // Example: for (0,0), (1,5), (2,0), (3,1), (4,0) with a target of 3, the only
                // first candidate is (1,5) at squared distance 25, so the result is (0,0), (1,5),
                // (4,0).
                finalResult.Add(potentialPointToAdd.Point);
                // Remove finds the pick through the Equals overrides, which compare the point,
                // both ends and the distance.
                candidatePoints.Remove(potentialPointToAdd);

                // The chosen point splits its segment in two, and each half gets its own
                // farthest-point candidate; the old segment is never searched again.
                candidatePoints.AddPoint(pointsWithIndex, potentialPointToAdd.LineStartPoint, potentialPointToAdd.Point);
                candidatePoints.AddPoint(pointsWithIndex, potentialPointToAdd.Point, potentialPointToAdd.LineEndPoint);
            }

            // finalResult is in insertion order, so sorting by Index puts the kept points back in
            // input order.
            return
                finalResult
                    .OrderBy(c => c.Index)
                    .Select(p => p.Point);
        }

        /// <summary>
        /// Decimal copy of the double Decimating, with identical selection, tie and stopping rules.
        /// </summary>
        public static IEnumerable<PointM> Decimating(IEnumerable<PointM> points, int targetAmountAfterDecimating)
        {
            var pointsWithIndex = points.Select((p, index) => new PointMWithIndex(index, p)).ToList();
            var firstPoint = pointsWithIndex.First();
            var finalResult = new List<PointMWithIndex> { firstPoint, pointsWithIndex.Last() };

            var candidatePoints = new List<CandidatePointM>();

            candidatePoints.AddPoint(pointsWithIndex, firstPoint, pointsWithIndex.Last());

            while (finalResult.Count < targetAmountAfterDecimating && candidatePoints.Count != 0)
            {
                var potentialPointToAdd = candidatePoints.First();
                foreach (var candidatePoint in candidatePoints)
                {
                    if (potentialPointToAdd.Distance >= candidatePoint.Distance)
                    {
                        continue;
                    }

                    potentialPointToAdd = candidatePoint;
                }

                finalResult.Add(potentialPointToAdd.Point);
                candidatePoints.Remove(potentialPointToAdd);

                candidatePoints.AddPoint(pointsWithIndex, potentialPointToAdd.LineStartPoint, potentialPointToAdd.Point);
                candidatePoints.AddPoint(pointsWithIndex, potentialPointToAdd.Point, potentialPointToAdd.LineEndPoint);
            }

            return
                finalResult
                    .OrderBy(c => c.Index)
                    .Select(p => p.Point);
        }

        /// <summary>
        /// StandardValue copy of the same greedy decimation, comparing distances through
        /// StandardValue's operators.
        /// </summary>
        public static IEnumerable<StandardValuePoint> Decimating(IEnumerable<StandardValuePoint> points, int targetAmountAfterDecimating)
        {
            var pointsWithIndex = points.Select((p, index) => new StandardValuePointWithIndex(index, p)).ToList();
            var firstPoint = pointsWithIndex.First();
            var finalResult = new List<StandardValuePointWithIndex> { firstPoint, pointsWithIndex.Last() };

            var candidatePoints = new List<CandidateStandardValuePoint>();

            candidatePoints.AddPoint(pointsWithIndex, firstPoint, pointsWithIndex.Last());

            while (finalResult.Count < targetAmountAfterDecimating && candidatePoints.Count != 0)
            {
                var potentialPointToAdd = candidatePoints.First();
                foreach (var candidatePoint in candidatePoints)
                {
                    if (potentialPointToAdd.Distance >= candidatePoint.Distance)
                    {
                        continue;
                    }

                    potentialPointToAdd = candidatePoint;
                }

                finalResult.Add(potentialPointToAdd.Point);
                candidatePoints.Remove(potentialPointToAdd);

                candidatePoints.AddPoint(pointsWithIndex, potentialPointToAdd.LineStartPoint, potentialPointToAdd.Point);
                candidatePoints.AddPoint(pointsWithIndex, potentialPointToAdd.Point, potentialPointToAdd.LineEndPoint);
            }

            return
                finalResult
                    .OrderBy(c => c.Index)
                    .Select(p => p.Point);
        }

        /// <summary>
        /// Pairs a point with its position in the input list. CompareTo orders by Index alone,
        /// while equality needs both Index and Point to match. GetHashCode XORs the same two parts,
        /// so equal values hash alike.
        /// </summary>
        private struct PointWithIndex : IComparable<PointWithIndex>
        {
            public PointWithIndex(int index, Point point)
            {
                Index = index;
                Point = point;
            }

            public int Index { get; }
            public Point Point { get; }
            public double X => Point.X;
            public double Y => Point.Y;

            public int CompareTo(PointWithIndex other)
            {
                return Index == other.Index
                    ? 0
                    : Index > other.Index
                        ? 1
                        : -1;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is PointWithIndex))
                {
                    return false;
                }
                return Equals((PointWithIndex) obj);
            }
            public bool Equals(PointWithIndex other)
            {
                return Index == other.Index && Point == other.Point;
            }

            public static bool operator == (PointWithIndex left, PointWithIndex right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(PointWithIndex left, PointWithIndex right)
            {
                return !left.Equals(right);
            }

            public override int GetHashCode()
            {
                return Index.GetHashCode() ^ Point.GetHashCode();
            }
        }

        /// <summary>
        /// Decimal twin of PointWithIndex, with the same ordering, equality and hashing rules.
        /// </summary>
        private struct PointMWithIndex : IComparable<PointMWithIndex>
        {
            public PointMWithIndex(int index, PointM point)
            {
                Index = index;
                Point = point;
            }

            public int Index { get; }
            public PointM Point { get; }
            public decimal X => Point.X;
            public decimal Y => Point.Y;

            public int CompareTo(PointMWithIndex other)
            {
                return Index == other.Index
                    ? 0
                    : Index > other.Index
                        ? 1
                        : -1;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is PointMWithIndex))
                {
                    return false;
                }
                return Equals((PointMWithIndex)obj);
            }
            public bool Equals(PointMWithIndex other)
            {
                return Index == other.Index && Point == other.Point;
            }

            public static bool operator ==(PointMWithIndex left, PointMWithIndex right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(PointMWithIndex left, PointMWithIndex right)
            {
                return !left.Equals(right);
            }

            public override int GetHashCode()
            {
                return Index.GetHashCode() ^ Point.GetHashCode();
            }
        }

        /// <summary>
        /// StandardValue twin of PointWithIndex; its equality relies on StandardValuePoint's ==
        /// operator.
        /// </summary>
        private struct StandardValuePointWithIndex : IComparable<StandardValuePointWithIndex>
        {
            public StandardValuePointWithIndex(int index, StandardValuePoint point)
            {
                Index = index;
                Point = point;
            }

            public int Index { get; }
            public StandardValuePoint Point { get; }
            public StandardValue X => Point.X;
            public StandardValue Y => Point.Y;

            public int CompareTo(StandardValuePointWithIndex other)
            {
                return Index == other.Index
                    ? 0
                    : Index > other.Index
                        ? 1
                        : -1;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is StandardValuePointWithIndex))
                {
                    return false;
                }
                return Equals((StandardValuePointWithIndex)obj);
            }
            public bool Equals(StandardValuePointWithIndex other)
            {
                return Index == other.Index && Point == other.Point;
            }

            public static bool operator ==(StandardValuePointWithIndex left, StandardValuePointWithIndex right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(StandardValuePointWithIndex left, StandardValuePointWithIndex right)
            {
                return !left.Equals(right);
            }

            public override int GetHashCode()
            {
                return Index.GetHashCode() ^ Point.GetHashCode();
            }
        }

        /// <summary>
        /// One pending split: Point is the interior point farthest from the segment LineStartPoint
        /// to LineEndPoint, and Distance is its squared distance as returned by GetDistance.
        /// DistanceZero is an exact comparison, so any nonzero rounding residue still counts as off
        /// the line.
        /// </summary>
        private struct CandidatePoint
        {
            public CandidatePoint(PointWithIndex point, PointWithIndex lineStartPoint, PointWithIndex lineEndPoint,
                double distance)
            {
                Point = point;
                LineStartPoint = lineStartPoint;
                LineEndPoint = lineEndPoint;
                Distance = distance;
            }

            public PointWithIndex Point { get; }
            public PointWithIndex LineStartPoint { get; }
            public PointWithIndex LineEndPoint { get; }
            public double Distance { get; }
            public bool DistanceZero => Distance == 0.0;

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is CandidatePoint))
                {
                    return false;
                }
                return Equals((CandidatePoint)obj);
            }
            public bool Equals(CandidatePoint other)
            {
                // Field-wise equality lets List.Remove in Decimating locate the selected candidate
                // among the others.
                return Point == other.Point && LineStartPoint == other.LineStartPoint && LineEndPoint == other.LineEndPoint && Distance == other.Distance;
            }
            public static bool operator ==(CandidatePoint left, CandidatePoint right)
            {
                return left.Equals(right);
            }
            public static bool operator !=(CandidatePoint left, CandidatePoint right)
            {
                return !left.Equals(right);
            }
            public override int GetHashCode()
            {
                return Point.GetHashCode() ^ LineStartPoint.GetHashCode() ^ LineEndPoint.GetHashCode() ^ Distance.GetHashCode();
            }
        }

        /// <summary>
        /// Decimal twin of CandidatePoint, with the same field-wise equality.
        /// </summary>
        private struct CandidatePointM
        {
            public CandidatePointM(PointMWithIndex point, PointMWithIndex lineStartPoint, PointMWithIndex lineEndPoint, decimal distance)
            {
                Point = point;
                LineStartPoint = lineStartPoint;
                LineEndPoint = lineEndPoint;
                Distance = distance;
            }

            public PointMWithIndex Point { get; }
            public PointMWithIndex LineStartPoint { get; }
            public PointMWithIndex LineEndPoint { get; }
            public decimal Distance { get; }
            public bool DistanceZero => Distance == 0.0m;

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is CandidatePointM))
                {
                    return false;
                }
                return Equals((CandidatePointM)obj);
            }
            public bool Equals(CandidatePointM other)
            {
                return Point == other.Point && LineStartPoint == other.LineStartPoint && LineEndPoint == other.LineEndPoint && Distance == other.Distance;
            }
            public static bool operator ==(CandidatePointM left, CandidatePointM right)
            {
                return left.Equals(right);
            }
            public static bool operator !=(CandidatePointM left, CandidatePointM right)
            {
                return !left.Equals(right);
            }
            public override int GetHashCode()
            {
                return Point.GetHashCode() ^ LineStartPoint.GetHashCode() ^ LineEndPoint.GetHashCode() ^ Distance.GetHashCode();
            }
        }

        /// <summary>
        /// StandardValue twin of CandidatePoint; DistanceZero checks the wrapped decimal Value.
        /// </summary>
        private struct CandidateStandardValuePoint
        {
            public CandidateStandardValuePoint(StandardValuePointWithIndex point, StandardValuePointWithIndex lineStartPoint, StandardValuePointWithIndex lineEndPoint, StandardValue distance)
            {
                Point = point;
                LineStartPoint = lineStartPoint;
                LineEndPoint = lineEndPoint;
                Distance = distance;
            }

            public StandardValuePointWithIndex Point { get; }
            public StandardValuePointWithIndex LineStartPoint { get; }
            public StandardValuePointWithIndex LineEndPoint { get; }
            public StandardValue Distance { get; }
            public bool DistanceZero => Distance.Value == 0.0m;

            public override bool Equals(object obj)
            {
                if (obj == null || !(obj is CandidateStandardValuePoint))
                {
                    return false;
                }
                return Equals((CandidateStandardValuePoint)obj);
            }
            public bool Equals(CandidateStandardValuePoint other)
            {
                return Point == other.Point && LineStartPoint == other.LineStartPoint && LineEndPoint == other.LineEndPoint && Distance == other.Distance;
            }
            public static bool operator ==(CandidateStandardValuePoint left, CandidateStandardValuePoint right)
            {
                return left.Equals(right);
            }
            public static bool operator !=(CandidateStandardValuePoint left, CandidateStandardValuePoint right)
            {
                return !left.Equals(right);
            }
            public override int GetHashCode()
            {
                return Point.GetHashCode() ^ LineStartPoint.GetHashCode() ^ LineEndPoint.GetHashCode() ^ Distance.GetHashCode();
            }
        }

        /// <summary>
        /// Returns the squared distance from p0 to the segment p1–p2, not the true distance.
        /// Squaring keeps the ordering, which is all Decimating compares. u is the dot product (p0
        /// - p1)·(p2 - p1) and something is the segment's squared length, so u / something is where
        /// p0 projects along the segment.
        /// </summary>
        private static double GetDistance(PointWithIndex p0, PointWithIndex p1, PointWithIndex p2)
        {
            var x0 = p0.X;
            var y0 = p0.Y;

            var x1 = p1.X;
            var y1 = p1.Y;

            var x2 = p2.X;
            var y2 = p2.Y;

            var px = x2 - x1;
            var py = y2 - y1;

            var something = px * px + py * py;

            var u = -1.0 * ((x1 - x0) * (px) + (y1 - y0) * (py));

            // The projection falls before p1, so the nearest segment point is p1 itself. Example:
            // p1 = (0,0), p2 = (4,0) and p0 = (-1,3) give u = -4 and a result of 10.
            if (u < 0)
                return (x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0);
            // The projection falls beyond p2, so the squared distance to p2 is returned.
            if (u > something)
                return (x2 - x0) * (x2 - x0) + (y2 - y0) * (y2 - y0);

            // Inside the segment, the cross product squared over the squared length is the squared
            // perpendicular distance. Example: p1 = (0,0), p2 = (4,0), p0 = (1,3) give u = 4, x =
            // -12 and a result of 144 / 16 = 9. If p1 and p2 share coordinates, u and something
            // are both zero and this division yields NaN.
            var x = (px) * (y1 - y0) - (py) * (x1 - x0);
            return x * x / something;
        }

        /// <summary>
        /// Decimal twin of the double GetDistance, returning the same squared segment distance.
        /// </summary>
        private static decimal GetDistance(PointMWithIndex p0, PointMWithIndex p1, PointMWithIndex p2)
        {
            var x0 = p0.X;
            var y0 = p0.Y;

            var x1 = p1.X;
            var y1 = p1.Y;

            var x2 = p2.X;
            var y2 = p2.Y;

            var px = x2 - x1;
            var py = y2 - y1;

            var something = px * px + py * py;

            var u = -1.0m * ((x1 - x0) * (px) + (y1 - y0) * (py));

            if (u < 0.0m)
                return (x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0);
            if (u > something)
                return (x2 - x0) * (x2 - x0) + (y2 - y0) * (y2 - y0);

            var x = (px) * (y1 - y0) - (py) * (x1 - x0);
            // In decimal, a zero something from p1 and p2 at the same coordinates throws
            // DivideByZeroException.
            return x * x / something;
        }

        /// <summary>
        /// StandardValue twin; its arithmetic and comparisons, including u against the int literal
        /// 0, go through StandardValue's operators.
        /// </summary>
        private static StandardValue GetDistance(StandardValuePointWithIndex p0, StandardValuePointWithIndex p1, StandardValuePointWithIndex p2)
        {
            var x0 = p0.X;
            var y0 = p0.Y;

            var x1 = p1.X;
            var y1 = p1.Y;

            var x2 = p2.X;
            var y2 = p2.Y;

            var px = x2 - x1;
            var py = y2 - y1;

            var something = px * px + py * py;

            var u = -1.0m * ((x1 - x0) * (px) + (y1 - y0) * (py));

            if (u < 0)
                return (x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0);
            if (u > something)
                return (x2 - x0) * (x2 - x0) + (y2 - y0) * (y2 - y0);

            var x = (px) * (y1 - y0) - (py) * (x1 - x0);
            return x * x / something;
        }

        /// <summary>
        /// Searches the points strictly between p1 and p2 for the one farthest from the segment
        /// p1–p2 and appends it as a candidate. Adjacent or out-of-order ends have no interior and
        /// add nothing. Among equal largest distances the last index wins, because an equal
        /// distance replaces the current pick.
        /// </summary>
        private static void AddPoint(this IList<CandidatePoint> candidatePoints,
            IList<PointWithIndex> points,
            PointWithIndex p1,
            PointWithIndex p2)
        {
            if (p1.Index + 1 >= p2.Index)
            {
                return;
            }

            var startIndex = p1.Index + 1;
            var endIndex = p2.Index - 1;
            // Seeds the pick with the first interior point; the loop then re-examines that same
            // index, which replaces the pick with an equal one.
            var candidatePoint = new CandidatePoint(points[startIndex], p1, p2, GetDistance(points[startIndex], p1, p2));
            for (var index = startIndex; index <= endIndex; index++)
            {
                var d = GetDistance(points[index], p1, p2);
                if (candidatePoint.Distance > d)
                {
                    continue;
                }

                candidatePoint = new CandidatePoint(points[index], p1, p2, d);
            }

            // A zero maximum means every interior point lies on the line, so the segment is
            // dropped and never split again.
            if (candidatePoint.DistanceZero)
            {
                return;
            }

            candidatePoints.Add(candidatePoint);
        }

        /// <summary>
        /// Decimal twin of the AddPoint search above, with the same tie and zero rules.
        /// </summary>
        private static void AddPoint(this IList<CandidatePointM> candidatePoints,
            IList<PointMWithIndex> points,
            PointMWithIndex p1,
            PointMWithIndex p2)
        {
            if (p1.Index + 1 >= p2.Index)
            {
                return;
            }

            var startIndex = p1.Index + 1;
            var endIndex = p2.Index - 1;
            var candidatePoint = new CandidatePointM(points[startIndex], p1, p2, GetDistance(points[startIndex], p1, p2));
            for (var index = startIndex; index <= endIndex; index++)
            {
                var d = GetDistance(points[index], p1, p2);
                if (candidatePoint.Distance > d)
                {
                    continue;
                }

                candidatePoint = new CandidatePointM(points[index], p1, p2, d);
            }

            if (candidatePoint.DistanceZero)
            {
                return;
            }

            candidatePoints.Add(candidatePoint);
        }

        /// <summary>
        /// StandardValue twin; the greater-than test uses StandardValue's comparison operator.
        /// </summary>
        private static void AddPoint(this IList<CandidateStandardValuePoint> candidatePoints,
            IList<StandardValuePointWithIndex> points,
            StandardValuePointWithIndex p1,
            StandardValuePointWithIndex p2)
        {
            if (p1.Index + 1 >= p2.Index)
            {
                return;
            }

            var startIndex = p1.Index + 1;
            var endIndex = p2.Index - 1;
            var candidatePoint = new CandidateStandardValuePoint(points[startIndex], p1, p2, GetDistance(points[startIndex], p1, p2));
            for (var index = startIndex; index <= endIndex; index++)
            {
                var d = GetDistance(points[index], p1, p2);
                if (candidatePoint.Distance > d)
                {
                    continue;
                }

                candidatePoint = new CandidateStandardValuePoint(points[index], p1, p2, d);
            }

            if (candidatePoint.DistanceZero)
            {
                return;
            }

            candidatePoints.Add(candidatePoint);
        }

        /// <summary>
        /// Yields the backward-difference slope at each point, lazily. The previous point starts as
        /// the mirror image of the second point through the first, so the first slope equals the
        /// slope from the first point to the second. Example: (0,0), (1,2), (2,6) yields (0,2),
        /// (1,2), (2,4). Fewer than two points throws from First once enumeration starts.
        /// </summary>
        public static IEnumerable<Point> Differential(this IEnumerable<Point> points)
        {
            var x = 2.0 * points.First().X - points.Skip(1).First().X;
            var y = 2.0 * points.First().Y - points.Skip(1).First().Y;
            foreach (var point in points)
            {
                var dx = point.X - x;
                // A point with the same X as its predecessor is skipped rather than dividing by
                // zero. It still becomes the predecessor, so the next slope is taken from it.
                if (dx != 0.0)
                {
                    yield return new Point(point.X, (point.Y - y) / dx);
                }
                x = point.X;
                y = point.Y;
            }
        }

        /// <summary>
        /// Decimal twin of Differential, with the same mirrored start and skip rule.
        /// </summary>
        public static IEnumerable<PointM> Differential(this IEnumerable<PointM> points)
        {
            var x = 2.0m * points.First().X - points.Skip(1).First().X;
            var y = 2.0m * points.First().Y - points.Skip(1).First().Y;
            foreach (var point in points)
            {
                var dx = point.X - x;
                if (dx != decimal.Zero)
                {
                    yield return new PointM(point.X, (point.Y - y) / dx);
                }
                x = point.X;
                y = point.Y;
            }
        }

        /// <summary>
        /// StandardValue twin; the mirrored start and the zero test mix StandardValue with decimal
        /// through that type's operators.
        /// </summary>
        public static IEnumerable<StandardValuePoint> Differential(this IEnumerable<StandardValuePoint> points)
        {
            var x = 2.0m * points.First().X - points.Skip(1).First().X;
            var y = 2.0m * points.First().Y - points.Skip(1).First().Y;
            foreach (var point in points)
            {
                var dx = point.X - x;
                if (dx != decimal.Zero)
                {
                    yield return new StandardValuePoint(point.X, (point.Y - y) / dx);
                }
                x = point.X;
                y = point.Y;
            }
        }

        /// <summary>
        /// Runs the lazy inner iterator to completion, so the caller gets a list and any exception
        /// is raised here rather than on later enumeration.
        /// </summary>
        public static IEnumerable<Point> DifferentialSegment(this IEnumerable<Point> points, double xFactor)
        {
            return points.DifferentialSegmentInner(xFactor).ToList();
        }

        /// <summary>
        /// Turns each interval into a flat step whose height is the interval's slope, with the X
        /// difference multiplied by xFactor. Zip pairs Skip(1) with the original, so each pair is
        /// points i and i+1, and n points give 2 * (n - 1) outputs. Example: (0,0), (2,4) with
        /// xFactor 1000 gives (0, 0.002) and (2, 0.002). A zero-width interval or a zero xFactor
        /// gives infinity or NaN.
        /// </summary>
        public static IEnumerable<Point> DifferentialSegmentInner(this IEnumerable<Point> points, double xFactor)
        {
            var pointPair = points.Skip(1).Zip(points, (p2, p1) => new { point1 = p1, point2 = p2 });
            foreach (var pp in pointPair)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;
                var y = (point2.Y - point1.Y) / ((point2.X - point1.X) * xFactor);
                yield return new Point(point1.X, y);
                yield return new Point(point2.X, y);
            }
        }

        /// <summary>
        /// Decimal twin that materializes the inner iterator with ToList.
        /// </summary>
        public static IEnumerable<PointM> DifferentialSegment(this IEnumerable<PointM> points, decimal xFactor)
        {
            return points.DifferentialSegmentInner(xFactor).ToList();
        }

        /// <summary>
        /// Decimal twin of the step-slope iterator; a zero-width interval or a zero xFactor throws
        /// DivideByZeroException.
        /// </summary>
        public static IEnumerable<PointM> DifferentialSegmentInner(this IEnumerable<PointM> points, decimal xFactor)
        {
            var pointPair = points.Skip(1).Zip(points, (p2, p1) => new { point1 = p1, point2 = p2 });
            foreach (var pp in pointPair)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;
                var y = (point2.Y - point1.Y) / ((point2.X - point1.X) * xFactor);
                yield return new PointM(point1.X, y);
                yield return new PointM(point2.X, y);
            }
        }

        /// <summary>
        /// StandardValue twin that materializes the inner iterator with ToList.
        /// </summary>
        public static IEnumerable<StandardValuePoint> DifferentialSegment(this IEnumerable<StandardValuePoint> points, StandardValue xFactor)
        {
            return points.DifferentialSegmentInner(xFactor).ToList();
        }

        /// <summary>
        /// StandardValue twin of the step-slope iterator, using that type's division and
        /// multiplication operators.
        /// </summary>
        public static IEnumerable<StandardValuePoint> DifferentialSegmentInner(this IEnumerable<StandardValuePoint> points, StandardValue xFactor)
        {
            var pointPair = points.Skip(1).Zip(points, (p2, p1) => new { point1 = p1, point2 = p2 });
            foreach (var pp in pointPair)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;
                var y = (point2.Y - point1.Y) / ((point2.X - point1.X) * xFactor);
                yield return new StandardValuePoint(point1.X, y);
                yield return new StandardValuePoint(point2.X, y);
            }
        }

        /// <summary>
        /// Materializes ToConstantSegmentInner, so the result is a list built once.
        /// </summary>
        public static IEnumerable<Point> ToConstantSegment(this IEnumerable<Point> points)
        {
            return points.ToConstantSegmentInner().ToList();
        }

        /// <summary>
        /// Sample-and-hold: each Y is held flat until the next X, giving 2n - 1 points for n
        /// inputs. Example: (0,1), (1,3), (2,2) yields (0,1), (1,1), (1,3), (2,3), (2,2). One input
        /// yields just that point, and an empty input throws from Last after the loop.
        /// </summary>
        public static IEnumerable<Point> ToConstantSegmentInner(this IEnumerable<Point> points)
        {
            var pointPair = points.Skip(1).Zip(points, (p2, p1) => new { point1 = p1, point2 = p2 });
            foreach (var pp in pointPair)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;
                yield return new Point(point1.X, point1.Y);
                yield return new Point(point2.X, point1.Y);
            }

            // The last pair ends at the final X with the previous Y, so the final sample itself is
            // appended here.
            yield return new Point(points.Last().X, points.Last().Y);
        }

        /// <summary>
        /// Decimal twin that materializes the hold iterator with ToList.
        /// </summary>
        public static IEnumerable<PointM> ToConstantSegment(this IEnumerable<PointM> points)
        {
            return points.ToConstantSegmentInner().ToList();
        }

        /// <summary>
        /// Decimal twin of the sample-and-hold iterator, with the same 2n - 1 output count.
        /// </summary>
        public static IEnumerable<PointM> ToConstantSegmentInner(this IEnumerable<PointM> points)
        {
            var pointPair = points.Skip(1).Zip(points, (p2, p1) => new { point1 = p1, point2 = p2 });
            foreach (var pp in pointPair)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;
                yield return new PointM(point1.X, point1.Y);
                yield return new PointM(point2.X, point1.Y);
            }

            yield return new PointM(points.Last().X, points.Last().Y);
        }

        /// <summary>
        /// StandardValue twin that materializes the hold iterator with ToList.
        /// </summary>
        public static IEnumerable<StandardValuePoint> ToConstantSegment(this IEnumerable<StandardValuePoint> points)
        {
            return points.ToConstantSegmentInner().ToList();
        }

        /// <summary>
        /// StandardValue twin of the sample-and-hold iterator.
        /// </summary>
        public static IEnumerable<StandardValuePoint> ToConstantSegmentInner(this IEnumerable<StandardValuePoint> points)
        {
            var pointPair = points.Skip(1).Zip(points, (p2, p1) => new { point1 = p1, point2 = p2 });
            foreach (var pp in pointPair)
            {
                var point1 = pp.point1;
                var point2 = pp.point2;
                yield return new StandardValuePoint(point1.X, point1.Y);
                yield return new StandardValuePoint(point2.X, point1.Y);
            }

            yield return new StandardValuePoint(points.Last().X, points.Last().Y);
        }

        /// <summary>
        /// Running trapezoid integral, yielded lazily and starting at (first X, 0). Each step adds
        /// the average of the two Y values times the X difference. Example: (0,0), (1,2), (3,2)
        /// yields (0,0), (1,1), (3,5). An empty input throws from First on enumeration.
        /// </summary>
        public static IEnumerable<Point> IntegralSegment(this IEnumerable<Point> points)
        {
            var x = points.First().X;
            var y = points.First().Y;
            double s = 0.0;
            yield return new Point(x, s);
            foreach (var point in points.Skip(1))
            {
                var dx = point.X - x;
                s += (point.Y + y) / 2.0 * dx;
                // A point with a repeated X adds nothing and is not yielded, so no output X equals
                // the one before it. Unlike the Segment methods, this result is not materialized.
                if (dx != 0.0)
                {
                    yield return new Point(point.X, s);
                }
                x = point.X;
                y = point.Y;
            }
        }

        /// <summary>
        /// Decimal twin of the trapezoid integral, with the same repeated-X rule.
        /// </summary>
        public static IEnumerable<PointM> IntegralSegment(this IEnumerable<PointM> points)
        {
            var x = points.First().X;
            var y = points.First().Y;
            decimal s = 0.0m;
            yield return new PointM(x, s);
            foreach (var point in points.Skip(1))
            {
                var dx = point.X - x;
                s += (point.Y + y) / 2.0m * dx;
                if (dx != decimal.Zero)
                {
                    yield return new PointM(point.X, s);
                }
                x = point.X;
                y = point.Y;
            }
        }

        /// <summary>
        /// StandardValue twin; the running sum and the zero test go through StandardValue's
        /// operators.
        /// </summary>
        public static IEnumerable<StandardValuePoint> IntegralSegment(this IEnumerable<StandardValuePoint> points)
        {
            var x = points.First().X;
            var y = points.First().Y;
            StandardValue s = new StandardValue(0.0m);
            yield return new StandardValuePoint(x, s);
            foreach (var point in points.Skip(1))
            {
                var dx = point.X - x;
                s += (point.Y + y) / 2.0m * dx;
                if (dx != decimal.Zero)
                {
                    yield return new StandardValuePoint(point.X, s);
                }
                x = point.X;
                y = point.Y;
            }
        }
    }
}
