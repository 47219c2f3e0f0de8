/*
 * Turns a motion pattern's point series into segment lists aligned on a shared set of x positions.
 * Speed, load and thrust series are always used; crank mechanisms add position and crank load
 * speed series, and winder/unwinder mechanisms add a position series. Each series is split at
 * every x in the combined set so that segments of different series share boundaries, and is then
 * cut into segments. Speed segments run straight between points, while every other series becomes
 * step segments that hold the start value. Series that do not apply to the mechanism are left as
 * empty sequences instead of null.
 */
using System.Collections.Generic;
using System.Linq;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.Motion;

namespace ModelService.Calculation
{
    public class MotionPatternPointData
    {
        public MotionPatternPointData(MotionPattern pattern)
        {
            var speedPoints = pattern.SpeedPoints;
            var loadSpeedPoints = pattern.MotionPatternPointsMap[SpecificationType.MassOfLoad].Points;
            var thrustLoadPoints = pattern.MotionPatternPointsMap[SpecificationType.Thrustload].Points;

            if (pattern.MechanismType == MechanismType.Crank)
            {
                var crankPositionPoints = pattern.MotionPatternPointsMap[SpecificationType.Position].Points;
                var crankLoadSpeedPoints = pattern.MotionPatternPointsMap[SpecificationType.CrankLoadSpeed].Points;

                // The union is copied into a list once, so each of the following splits reuses the
                // same x values instead of recomputing them.
                var union = new List<StandardValue>(StandardValuePointHelper.GetXValueUnion
                    (speedPoints, loadSpeedPoints, thrustLoadPoints, crankPositionPoints, crankLoadSpeedPoints));

                SpeedCommandSegments = speedPoints
                    .SplitAtXValues(union, (p1, p2, x) => StandardValuePointHelper.CalculateY(p1, p2, x))
                    .CreateSegments();
                // Load and thrust insert split points with the previous point's y, so a constant
                // value carries on unchanged up to the next real point.
                TotalLoadSegments = loadSpeedPoints
                    .DeleteVertical()
                    .SplitAtXValues(union, (p1, p2, x) => p1.Y)
                    .CreateSegments(true);
                TotalThrustSegments = thrustLoadPoints
                    .DeleteVertical()
                    .SplitAtXValues(union, (p1, p2, x) => p1.Y)
                    .CreateSegments(true);
                // Crank series interpolate y at the inserted x values, but CreateSegments(true)
                // still turns each piece into a step at its start value.
                CrankPositionSegments = crankPositionPoints
                    .SplitAtXValues(union, (p1, p2, x) => StandardValuePointHelper.CalculateY(p1, p2, x))
                    .CreateSegments(true);
                CrankLoadSpeedSegments = crankLoadSpeedPoints
                    .SplitAtXValues(union, (p1, p2, x) => StandardValuePointHelper.CalculateY(p1, p2, x))
                    .CreateSegments(true);
                PositionSegments = Enumerable.Empty<Segment>();
            }
            else
            {
                // Placeholder only; both branches below replace it before any split uses it.
                IEnumerable<StandardValue> union = Enumerable.Empty<StandardValue>();
                if (pattern.MechanismType == MechanismType.WinderUnwinder)
                {
                    var positionPoints = pattern.MotionPatternPointsMap[SpecificationType.Position].Points;
                    union = new List<StandardValue>(StandardValuePointHelper.GetXValueUnion
                        (speedPoints, loadSpeedPoints, thrustLoadPoints, positionPoints));
                    // Only winder/unwinder mechanisms fill PositionSegments; other non-crank
                    // mechanisms get an empty sequence.
                    PositionSegments = positionPoints
                        .SplitAtXValues(union, (p1, p2, x) => StandardValuePointHelper.CalculateY(p1, p2, x))
                        .CreateSegments(true);
                }
                else
                {
                    union = new List<StandardValue>(StandardValuePointHelper.GetXValueUnion
                        (speedPoints, loadSpeedPoints, thrustLoadPoints));
                    PositionSegments = Enumerable.Empty<Segment>();
                }
                SpeedCommandSegments = speedPoints
                    .SplitAtXValues(union, (p1, p2, x) => StandardValuePointHelper.CalculateY(p1, p2, x))
                    .CreateSegments();
                TotalLoadSegments = loadSpeedPoints
                    .DeleteVertical()
                    .SplitAtXValues(union, (p1, p2, x) => p1.Y)
                    .CreateSegments(true);
                TotalThrustSegments = thrustLoadPoints
                    .DeleteVertical()
                    .SplitAtXValues(union, (p1, p2, x) => p1.Y)
                    .CreateSegments(true);

                CrankPositionSegments = Enumerable.Empty<Segment>();
                CrankLoadSpeedSegments = Enumerable.Empty<Segment>();
            }
        }

        public static decimal SpeedIntervalReductionTorque { get; } = new decimal(100);

        /// <summary>
        /// CreateSegments is an iterator, so these sequences are rebuilt from the source points
        /// each time a consumer enumerates them.
        /// </summary>
        public IEnumerable<Segment> SpeedCommandSegments { get; }
        public IEnumerable<Segment> TotalLoadSegments { get; }
        public IEnumerable<Segment> TotalThrustSegments { get; }
        public IEnumerable<Segment> CrankPositionSegments { get; }
        public IEnumerable<Segment> CrankLoadSpeedSegments { get; }
        public IEnumerable<Segment> PositionSegments { get; }
    }
}
