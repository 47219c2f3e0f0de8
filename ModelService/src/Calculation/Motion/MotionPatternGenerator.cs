/*
 * Turns a sequence of motion sections into time-indexed point series for position, speed command,
 * acceleration, load mass and thrust, and for crank mechanisms also the load position, speed and
 * acceleration derived from them. Sections are processed in order. Each one starts at the end time
 * and end position left by the previous one in a shared MotionPatternPointsMap. Each section's
 * speed, mass and thrust values are dispatched on their exact runtime type: parametric CalcValues
 * become chains of constant-acceleration segments, while CalcPoints series are integrated,
 * differentiated or completed to the section's end time.
 */
using SyneRia.Core;
using SyneRia.Drawing;
using SyneRia.Math;
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.Motion;
using ModelService.Mathematics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModelService.Calculation.Motion
{
    public static class MotionPatternGenerator
    {
        public const int MaxPointsCount = 6060;

        /// <summary>
        /// Time spacing between samples for crank mechanisms without section errors. A segment
        /// 0.012 long gives samples at 0, 0.005 and 0.01 plus the exact end at 0.012. A segment
        /// 0.01 long gives 0 and 0.005 plus the end, with no duplicate at the end.
        /// </summary>
        public const decimal CrankStep = 0.005m;

        /// <summary>
        /// Fixed segment counts for the acceleration, constant-speed and deceleration parts of a
        /// winder/unwinder section, used whatever the mechanism type. Each part yields its count
        /// plus one points, so 10, 120 and 10 give 11, 121 and 11 points.
        /// </summary>
        public const int WinderUnwinderAccelSegmentNum = 10;
        public const int WinderUnwinderConstSegmentNum = 120;
        public const int WinderUnwinderDecelSegmentNum = 10;

        /// <summary>
        /// Runs the whole generation. DivideByZeroException and OverflowException, such as those
        /// raised by decimal arithmetic, become error values on the Left side, and a finished map
        /// goes on the Right side. Any other exception passes through to the caller.
        /// </summary>
        public static Either<MotionCalcError, MotionPatternPointsMap> GenerateMotionPattern(this IEnumerable<CalcSectionValue> calcSections, LoadMechanism loadMechanism, IEnumerable<SectionError> sectionErrors)
        {
            try
            {
                return Either.Right<MotionCalcError, MotionPatternPointsMap>(calcSections.GenerateMotionPatternInner(loadMechanism, sectionErrors));
            }
            catch (DivideByZeroException)
            {
                return Either.Left<MotionCalcError, MotionPatternPointsMap>(new MotionCalcError(MotionCalcErrorType.ErrorCalcDivideByZero));
            }
            catch (OverflowException)
            {
                return Either.Left<MotionCalcError, MotionPatternPointsMap>(new MotionCalcError(MotionCalcErrorType.ErrorCalcOverflow));
            }
        }

        private static MotionPatternPointsMap GenerateMotionPatternInner(this IEnumerable<CalcSectionValue> calcSections, LoadMechanism loadMechanism, IEnumerable<SectionError> sectionErrors)
        {
            // The first section must carry CalcValues, and its p1 is the starting position of the
            // whole pattern. For any other type the as-cast yields null.
            var startSph = calcSections.First().SpeedRelatedValue as CalcValues;

            // Time starts at 0 for the first section, and every later section is placed at the
            // running end time.
            var t0 = new StandardValue(0);
            var p0 = startSph[CalcSymbol.p1];

            var results = new MotionPatternPointsMap();
            foreach (var calcSectionValue in calcSections)
            {
                // The section is built from the current start time and position. The map's new
                // EndTime and EndPosition then become the next section's start, so each section
                // begins exactly where the previous one ended. AddInterval records this section's
                // [t0, EndTime] span.
                results.Add(calcSectionValue.GenerateSectionPoints(t0, p0, loadMechanism.MechType, sectionErrors));
                var endTime = results.EndTime;
                results.AddInterval(t0, endTime);

                t0 = endTime;
                p0 = results.EndPosition;
            }

            // Crank load series are added only for crank mechanisms. When there is a relational
            // element error or the series lengths differ, they are added empty, so crank maps
            // always contain all three keys.
            if(loadMechanism.MechType == MechanismType.Crank)
            {
                if(loadMechanism.HasRelationalElementError)
                {
                    results.Add(SpecificationType.CrankLoadPosition, Enumerable.Empty<StandardValuePoint>());
                    results.Add(SpecificationType.CrankLoadSpeed, Enumerable.Empty<StandardValuePoint>());
                    results.Add(SpecificationType.CrankLoadAcceleration, Enumerable.Empty<StandardValuePoint>());
                }
                else
                {
                    var positionPoints = results[SpecificationType.Position].Points;
                    var speedCommandPoints = results[SpecificationType.SpeedCommand].Points;

                    // CrankLoadSpeedPoints pairs position and speed samples by index, so the two
                    // series must match one-to-one. Otherwise empty crank load series are stored.
                    if(positionPoints.Count() == speedCommandPoints.Count())
                    {
                        var a = loadMechanism.CrankLength.StandardValue;
                        var b = loadMechanism.ConrodLength.StandardValue;

                        // Slider position from the crank angle θ, taken from the first position
                        // sample: x = a·cosθ + b·√(1 − a²·sin²θ / b²). With a = 1, b = 2 and θ = 0
                        // this gives 1 + 2 = 3. A zero conrod length drops the second term, which
                        // would otherwise divide by zero.
                        var initLoadPosition =
                            b == 0 ?
                            a * StandardValue.Cos(positionPoints.First().Y) :
                            a * StandardValue.Cos(positionPoints.First().Y) + b * StandardValue.Sqrt(1 - StandardValue.Pow(a, 2) / StandardValue.Pow(b, 2) * StandardValue.Pow(StandardValue.Sin(positionPoints.First().Y), 2));

                        // Each load speed sample is dx/dθ of that slider position multiplied by
                        // the speed command sample at the same index.
                        var loadSpeedPoints = CrankLoadSpeedPoints(positionPoints, speedCommandPoints, a, b);
                        
                        var loadPositionPoints = Enumerable.Empty<StandardValuePoint>();
                        var loadAccelerationPoints = Enumerable.Empty<StandardValuePoint>();

                        // Integration and differentiation need at least two samples. The
                        // integrated speed is shifted by the initial load position so the load
                        // position starts at the slider's actual offset, and the load acceleration
                        // comes from differentiating the load speed.
                        if(loadSpeedPoints.Count() >= 2)
                        {
                            loadPositionPoints = loadSpeedPoints.IntegralSegment().Select(p => new StandardValuePoint(p.X, p.Y + initLoadPosition));
                            loadAccelerationPoints = loadSpeedPoints.DifferentialSegment(new StandardValue(1));
                        }
                        else
                        {
                            // This branch expects exactly one speed sample, since Single throws on
                            // none. Position becomes that sample's time at the initial load
                            // position, and acceleration becomes one zero point at time 0.
                            loadPositionPoints = new List<StandardValuePoint>
                            {
                                new StandardValuePoint(loadSpeedPoints.Single().X, initLoadPosition)
                            };
                            loadAccelerationPoints = new List<StandardValuePoint>
                            {
                                new StandardValuePoint(new StandardValue(0), new StandardValue(0))
                            };
                        }

                        results.Add(SpecificationType.CrankLoadPosition, loadPositionPoints);
                        results.Add(SpecificationType.CrankLoadSpeed, loadSpeedPoints);
                        results.Add(SpecificationType.CrankLoadAcceleration, loadAccelerationPoints);
                    }
                    else
                    {
                        results.Add(SpecificationType.CrankLoadPosition, Enumerable.Empty<StandardValuePoint>());
                        results.Add(SpecificationType.CrankLoadSpeed, Enumerable.Empty<StandardValuePoint>());
                        results.Add(SpecificationType.CrankLoadAcceleration, Enumerable.Empty<StandardValuePoint>());
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// The speed-related wave is computed first because its EndTime bounds the mass and thrust
        /// series. All three therefore span the same interval [t0, EndTime] before being merged
        /// into one map.
        /// </summary>
        private static MotionPatternPointsMap GenerateSectionPoints(this CalcSectionValue arg, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            var waveResults = arg.SpeedRelatedValue.Wave(t0, p0, mechType, sectionErrors);
            var massResults = arg.MassValue.Mass(t0, waveResults.EndTime);
            var thrustResults = arg.ThrustValue.Thrust(t0, waveResults.EndTime);

            return new MotionPatternPointsMap { waveResults, massResults, thrustResults };
        }

        /// <summary>
        /// Dispatch uses exact type equality, so subclasses of CalcValues or CalcPoints do not
        /// match. Any other type, including CalcPointsEmpty, which Mass and Thrust do handle,
        /// yields an empty map. The CalcPoints branch takes neither t0 nor p0 and uses the times
        /// already in its points.
        /// </summary>
        private static MotionPatternPointsMap Wave(this IMotionCalcValue result, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            if(result.GetType() == typeof(CalcValues))
            {
                return ((CalcValues)result).WaveBasic(t0, p0, mechType, sectionErrors);
            }
            else if(result.GetType() == typeof(CalcPoints))
            {
                return ((CalcPoints)result).WavePoints(mechType, sectionErrors);
            }

            return new MotionPatternPointsMap();
        }

        private static MotionPatternPointsMap WaveBasic(this CalcValues result, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            // Constant-speed and accel/decel sections share one segment from v0 to v1 over t.
            // Unknown section types fall back to a start-condition point.
            switch (result.SectionType)
            {
                case SectionType.StartCondition:
                    return result.StartCondition();

                case SectionType.ConstantSpeed:  // 等速移動
                case SectionType.AccelDecel:     //加減速移動
                    return result.AccelDecel(t0, p0, mechType, sectionErrors);

                case SectionType.Triangle:           //三角形移動
                    return result.Triangle(t0, p0, mechType, sectionErrors);

                case SectionType.Trapezoid:          //台形移動
                    return result.Trapezoid(t0, p0, mechType, sectionErrors);

                case SectionType.WinderUnwinder:     //捲取捲出移動
                    return result.WinderUnWinder(t0, p0, mechType, sectionErrors);

                default:
                    return result.StartCondition();
            }
        }

        private static MotionPatternPointsMap WavePoints(this CalcPoints result, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            // For cranks without section errors, the given speed points are first resampled at
            // CrankStep so the later crank load calculation has dense samples. Otherwise the
            // points are used as given.
            var divedPoints =
                mechType == MechanismType.Crank && !sectionErrors.Any() ?
                result.Points.DividedPoints(CrankStep) :
                result.Points;

            // The given points are speeds, so position is their integral and acceleration is their
            // derivative.
            var positionPoints = divedPoints.IntegralSegment();
            var speedPoints = divedPoints;
            var accelerationPoints = divedPoints.DifferentialSegment(new StandardValue(1));

            return new MotionPatternPointsMap
            {
                { SpecificationType.Position, positionPoints },
                { SpecificationType.SpeedCommand, speedPoints },
                { SpecificationType.Acceleration, accelerationPoints }
            };
        }

        /// <summary>
        /// Gives one point at time 0 for each series, not at a section start time, since none is
        /// passed in: position p1, speed v1 and acceleration 0.
        /// </summary>
        private static MotionPatternPointsMap StartCondition(this CalcValues result)
        {
            var p = result[CalcSymbol.p1];
            var v = result[CalcSymbol.v1];

            var results = new MotionPatternPointsMap
            {
                { SpecificationType.Position, new StandardValuePoint(new StandardValue(0), p) },
                { SpecificationType.SpeedCommand, new StandardValuePoint(new StandardValue(0), v) },
                { SpecificationType.Acceleration, new StandardValuePoint(new StandardValue(0), new StandardValue(0)) }
            };

            return results;
        }

        /// <summary>
        /// One constant-acceleration segment from v0 at t0 to v1 at t0 + t, starting at position
        /// p0.
        /// </summary>
        private static MotionPatternPointsMap AccelDecel(this CalcValues result, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            var t1 = t0 + result[CalcSymbol.t];
            var v0 = result[CalcSymbol.v0];
            var v1 = result[CalcSymbol.v1];

            return SegmentPoints(t0, t1, v0, v1, p0, mechType, sectionErrors);
        }

        /// <summary>
        /// Three chained segments: v0 to v over tsa, v to v1 until t0 + t, then v1 held for tw. For
        /// example, t0 = 0, tsa = 0.2, t = 0.5 and tw = 0.1 give t1 = 0.2, t2 = 0.5 and t3 = 0.6.
        /// Each segment starts at the previous segment's EndPosition, so position stays continuous.
        /// </summary>
        private static MotionPatternPointsMap Triangle(this CalcValues result , StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            var tsa = result[CalcSymbol.tsa];
            var tw = result[CalcSymbol.tw];

            var t3 = t0 + result[CalcSymbol.t] + tw;
            var t1 = t0 + tsa;
            var t2 = t3 - tw;

            var v0 = result[CalcSymbol.v0];
            var v1 = result[CalcSymbol.v1];
            var v = result[CalcSymbol.v];

            var accelResults = SegmentPoints(t0, t1, v0, v, p0, mechType, sectionErrors);
            var constResults = SegmentPoints(t1, t2, v, v1, accelResults.EndPosition, mechType, sectionErrors);
            var decelResults = SegmentPoints(t2, t3, v1, v1, constResults.EndPosition, mechType, sectionErrors);

            return new MotionPatternPointsMap { accelResults, constResults, decelResults };
        }

        private static MotionPatternPointsMap Trapezoid(this CalcValues result, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            // Without tw, the section is drawn as a speed change (accelerate, then hold) instead
            // of the four-part trapezoid.
            if(!result.Contains(CalcSymbol.tw))
            {
                return result.ProcessSpeedChange(t0, p0, mechType, sectionErrors);
            }

            return result.TrapezoidBasic(t0, p0, mechType, sectionErrors);
        }

        private static MotionPatternPointsMap TrapezoidBasic(this CalcValues result, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors) //台形移動の基本パターン
        {
            // Four segments: accelerate from v0 to v over tsa, hold v, go from v to v1 over tsd
            // ending at t0 + t, then hold v1 for tw. For example, t0 = 0, t = 1, tsa = 0.2, tsd =
            // 0.3 and tw = 0.1 give t1 = 0.2, t2 = 0.7, t4 = 1.0 and t5 = 1.1.
            var tsa = result[CalcSymbol.tsa];
            var tsd = result[CalcSymbol.tsd];
            var tw = result[CalcSymbol.tw];

            var t5 = t0 + result[CalcSymbol.t] + tw;
            var t1 = t0 + tsa;
            var t2 = t5 - (tsd + tw);
            var t4 = t5 - tw;

            var v0 = result[CalcSymbol.v0];
            var v1 = result[CalcSymbol.v1];
            var v = result[CalcSymbol.v];

            var accelResults = SegmentPoints(t0, t1, v0, v, p0, mechType, sectionErrors);
            var constResults1 = SegmentPoints(t1, t2, v, v, accelResults.EndPosition, mechType, sectionErrors);
            var constResults2 = SegmentPoints(t2, t4, v, v1, constResults1.EndPosition, mechType, sectionErrors);
            var constResults3 = SegmentPoints(t4, t5, v1, v1, constResults2.EndPosition, mechType, sectionErrors);

            return new MotionPatternPointsMap { accelResults, constResults1, constResults2, constResults3 };
        }

        private static MotionPatternPointsMap ProcessSpeedChange(this CalcValues result, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors) //速度変更処理
        {
            // Two segments: v0 to v over tsa, then v held until t0 + t. v1 is not read here.
            var tsa = result[CalcSymbol.tsa];

            var t3 = t0 + result[CalcSymbol.t];
            var t1 = t0 + tsa;

            var v0 = result[CalcSymbol.v0];
            var v = result[CalcSymbol.v];

            var accelResults = SegmentPoints(t0, t1, v0, v, p0, mechType, sectionErrors);
            var constResults = SegmentPoints(t1, t3, v, v, accelResults.EndPosition, mechType, sectionErrors);

            return new MotionPatternPointsMap { accelResults, constResults };
        }

        private static MotionPatternPointsMap WinderUnWinder(this CalcValues result, StandardValue t0, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            // Uses the same timing as TrapezoidBasic, but the first three segments use fixed
            // segment counts whatever the mechanism. Only the final v1 hold follows the crank
            // CrankStep rule.
            var tsa = result[CalcSymbol.tsa];
            var tsd = result[CalcSymbol.tsd];
            var tw = result[CalcSymbol.tw];

            var t5 = t0 + result[CalcSymbol.t] + tw;
            var t1 = t0 + tsa;
            var t2 = t5 - (tsd + tw);
            var t4 = t5 - tw;

            var v0 = result[CalcSymbol.v0];
            var v1 = result[CalcSymbol.v1];
            var v = result[CalcSymbol.v];

            var accelResults = SegmentPointsBySegmentNum(t0, t1, v0, v, p0, WinderUnwinderAccelSegmentNum);
            var constResults1 = SegmentPointsBySegmentNum(t1, t2, v, v, accelResults.EndPosition, WinderUnwinderConstSegmentNum);
            var constResults2 = SegmentPointsBySegmentNum(t2, t4, v, v1, constResults1.EndPosition, WinderUnwinderDecelSegmentNum);
            var constResults3 = SegmentPoints(t4, t5, v1, v1, constResults2.EndPosition, mechType, sectionErrors);

            return new MotionPatternPointsMap { accelResults, constResults1, constResults2, constResults3 };
        }

        /// <summary>
        /// Uses the same exact-type dispatch as Wave, with an extra branch that turns
        /// CalcPointsEmpty into a flat line at its ConstantValue.
        /// </summary>
        private static MotionPatternPointsMap Mass(this IMotionCalcValue result, StandardValue t0, StandardValue t1)
        {
            if(result.GetType() == typeof(CalcValues))
            {
                return ((CalcValues)result).MassBasic(t0, t1);
            }
            else if (result.GetType() == typeof(CalcPoints))
            {
                return ((CalcPoints)result).MassPoints(t0, t1);
            }
            else if (result.GetType() == typeof(CalcPointsEmpty))
            {
                return ((CalcPointsEmpty)result).MassPointsEmpty(t0, t1);
            }

            return new MotionPatternPointsMap();
        }

        private static MotionPatternPointsMap MassBasic(this CalcValues result, StandardValue t0, StandardValue t1)
        {
            // A missing mt means zero load mass, drawn as a flat line over the section interval.
            var mt = result.Contains(CalcSymbol.mt) ? result[CalcSymbol.mt] : new StandardValue(0);

            return new MotionPatternPointsMap
            {
                { SpecificationType.MassOfLoad, LinePoints(t0, t1, mt, mt) },
            };
        }

        private static MotionPatternPointsMap MassPoints(this CalcPoints result, StandardValue t0, StandardValue t1)
        {
            return MassThrustPointsBase(SpecificationType.MassOfLoad, result, t0, t1);
        }

        private static MotionPatternPointsMap MassPointsEmpty(this CalcPointsEmpty result, StandardValue t0, StandardValue t1)
        {
            return new MotionPatternPointsMap
            {
                { SpecificationType.MassOfLoad, LinePoints(t0, t1, result.ConstantValue, result.ConstantValue) },
            };
        }

        private static MotionPatternPointsMap Thrust(this IMotionCalcValue result, StandardValue t0, StandardValue t1)
        {
            if (result.GetType() == typeof(CalcValues))
            {
                return ((CalcValues)result).ThrustBasic(t0, t1);
            }
            else if (result.GetType() == typeof(CalcPoints))
            {
                return ((CalcPoints)result).ThrustPoints(t0, t1);
            }
            else if (result.GetType() == typeof(CalcPointsEmpty))
            {
                return ((CalcPointsEmpty)result).ThrustPointsEmpty(t0, t1);
            }

            return new MotionPatternPointsMap();
        }

        private static MotionPatternPointsMap ThrustBasic(this CalcValues result, StandardValue t0, StandardValue t1)
        {
            // A thrust ramp needs both ramp times. If either is missing, thrust is a flat ht line,
            // or zero when ht is also absent.
            if (result.Contains(CalcSymbol.htsa) && result.Contains(CalcSymbol.htsd))
            {
                return result.ThrustTrapezoid(t0, t1);
            }

            return result.ThrustConst(t0, t1);
        }

        private static MotionPatternPointsMap ThrustPoints(this CalcPoints result, StandardValue t0, StandardValue t1)
        {
             return MassThrustPointsBase(SpecificationType.Thrustload, result, t0, t1);
        }

        private static MotionPatternPointsMap ThrustPointsEmpty(this CalcPointsEmpty result, StandardValue t0, StandardValue t1)
        {
            return new MotionPatternPointsMap
            {
                { SpecificationType.Thrustload, LinePoints(t0, t1, result.ConstantValue, result.ConstantValue) },
            };
        }

        private static MotionPatternPointsMap ThrustConst(this CalcValues result, StandardValue t0, StandardValue t1)
        {
            var ht = result.Contains(CalcSymbol.ht) ? result[CalcSymbol.ht] : new StandardValue(0);

            return new MotionPatternPointsMap
            {
                { SpecificationType.Thrustload, LinePoints(t0, t1, ht, ht) },
            };
        }

        private static MotionPatternPointsMap ThrustTrapezoid(this CalcValues result, StandardValue t0, StandardValue t3)
        {
            // Thrust rises from the base hb = ht − ha to ht over htsa, holds, then falls back to
            // hb over htsd, cut to fit [t0, t3]. ht and ha are read without Contains checks.
            var htc = result[CalcSymbol.ht];
            var ha = result[CalcSymbol.ha];
            var hb = htc - ha;

            var htsa = result[CalcSymbol.htsa];
            var htsd = result[CalcSymbol.htsd];

            var t1 = t0 + htsa;
            var t2 = t3 - htsd;

            var results = new MotionPatternPointsMap();
            if (t1 > t3)
            {
                // When the ramp-up is longer than the section, only the rising line is drawn,
                // ending at t3 with the value CalculateY gives on the line from (t0, hb) to (t1,
                // ht).
                var htx = new StandardValue(FormulaOfStraightLine.CalculateY(new PointM(t0.Value, hb.Value), new PointM(t1.Value, htc.Value), t3.Value));
                results.Add(SpecificationType.Thrustload, LinePoints(t0, t3, hb, htx));
            }
            else if (t1 + htsd > t3)
            {
                // When the ramp-up fits but the ramp-down does not, the fall starts right at t1
                // with no hold and is cut at t3. For example, t0 = 0, t3 = 1, htsa = 0.4 and htsd
                // = 0.8 give t1 = 0.4 and t1 + htsd = 1.2 > 1.
                var htx = new StandardValue(FormulaOfStraightLine.CalculateY(new PointM(t1.Value, htc.Value), new PointM(t1.Value + htsd.Value, hb.Value), t3.Value));
                results.Add(SpecificationType.Thrustload, LinePoints(t0, t1, hb, htc));
                results.Add(SpecificationType.Thrustload, LinePoints(t1, t3, htc, htx));
            }
            else
            {
                // When both ramps fit, the full trapezoid is drawn. With t0 = 0, t3 = 1, htsa =
                // 0.2 and htsd = 0.3, the hold runs from 0.2 to 0.7.
                results.Add(SpecificationType.Thrustload, LinePoints(t0, t1, hb, htc));
                results.Add(SpecificationType.Thrustload, LinePoints(t1, t2, htc, htc));
                results.Add(SpecificationType.Thrustload, LinePoints(t2, t3, htc, hb));
            }

            return results;
        }

        private static MotionPatternPointsMap MassThrustPointsBase(SpecificationType type, CalcPoints result, StandardValue t0, StandardValue t1)
        {
            // The point series is first extended or trimmed to end exactly at t1, then passed to
            // ToConstantSegment.
            var converted = result.Points
                .PointsCompletion(t0, t1)
                .ToConstantSegment();

            return new MotionPatternPointsMap
            {
                { type, converted },
            };
        }

        /// <summary>
        /// Makes a point series end at t1 by comparing t1 with the last point's X. An empty series
        /// throws at Last.
        /// </summary>
        private static IEnumerable<StandardValuePoint> PointsCompletion(this IEnumerable<StandardValuePoint> basePoints, StandardValue t0, StandardValue t1)
        {
            var completedPoints = new StandardValuePoints();
            var calcEndTime = basePoints.Last().X;
            if (calcEndTime == t1)
            {
                completedPoints.AddRange(basePoints);
            }
            else if (calcEndTime > t1)
            {
                // Points at or after t1 are dropped, and the last point before t1 is joined by a
                // line to the point SplitByX gives for t1. At least one point must lie before t1,
                // or Last throws. point0 appears both as the last kept point and as the line's
                // start.
                var points = basePoints.Where(p => p.X < t1);
                var point0 = points.Last();
                var point1 = basePoints.SplitByX(t1);
                var lack = LinePoints(point0.X, point1.X, point0.Y, point1.Y); // t1都合 最後の2点を外挿

                completedPoints.AddRange(points);
                completedPoints.AddRange(lack);
            }
            else
            {
                // A series ending before t1 keeps its points and gets an added line from its last
                // X to t1, with both ends at 0.
                var lack = LinePoints(basePoints.Last().X, t1, new StandardValue(0), new StandardValue(0));  // t1都合 最後の点と0点を結んだ直線の外挿

                completedPoints.AddRange(basePoints);
                completedPoints.AddRange(lack);
            }

            return completedPoints.Points;
        }

        private static MotionPatternPointsMap SegmentPoints(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors)
        {
            // One constant-acceleration segment, returned as three series over t0..t1. Only
            // position needs p0.
            return new MotionPatternPointsMap()
            {
                { SpecificationType.Position, PositionPoints(t0, t1, v0, v1, p0, mechType, sectionErrors) },
                { SpecificationType.SpeedCommand, SpeedPoints(t0, t1, v0, v1, mechType, sectionErrors) },
                { SpecificationType.Acceleration, AccelerationPoints(t0, t1, v0, v1, mechType, sectionErrors) },
            };
        }

        private static IEnumerable<StandardValuePoint> PositionPoints(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, StandardValue p0, MechanismType mechType, IEnumerable<SectionError> sectionErrors) //位置指令のポイントを生成
        {
            // Crank mechanisms without section errors get dense CrankStep samples. Other
            // mechanisms get the sparse curve of at most 101 points.
            if (mechType == MechanismType.Crank && !sectionErrors.Any())
            {
                return DividedPositionCurvePoints(t0, t1, v0, v1, p0, CrankStep);
            }
            return PositionCurvePoints(t0, t1, v0, v1, p0);
        }

        private static IEnumerable<StandardValuePoint> SpeedPoints(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, MechanismType mechType, IEnumerable<SectionError> sectionErrors) //速度指令のポイントを生成
        {
            if (mechType == MechanismType.Crank && !sectionErrors.Any())
            {
                return DividedLinePoints(t0, t1, v0, v1, CrankStep);
            }
            return LinePoints(t0, t1, v0, v1);
        }

        private static IEnumerable<StandardValuePoint> AccelerationPoints(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, MechanismType mechType, IEnumerable<SectionError> sectionErrors) //加速度のポイントを生成
        {
            // A zero-length segment gets acceleration 0 instead of dividing by zero. For example,
            // v0 = 0 and v1 = 100 over 0.2 give 500, drawn as a flat line.
            var a = t1 == t0 ? new StandardValue(0) : (v1 - v0) / (t1 - t0);
            if (mechType == MechanismType.Crank && !sectionErrors.Any())
            {
                return DividedLinePoints(t0, t1, a, a, CrankStep);
            }
            return LinePoints(t0, t1, a, a);
        }

        private static MotionPatternPointsMap SegmentPointsBySegmentNum(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, StandardValue p0, int segmentNum)
        {
            // Builds the same three series as SegmentPoints but with a fixed segment count,
            // independent of mechanism type and section errors.
            return new MotionPatternPointsMap
            {
                { SpecificationType.Position, PositionPointsBySegmentNum(t0, t1, v0, v1, p0, segmentNum) },
                { SpecificationType.SpeedCommand, SpeedPointsBySegmentNum(t0, t1, v0, v1, segmentNum) },
                { SpecificationType.Acceleration, AccelerationPointsBySegmentNum(t0, t1, v0, v1, segmentNum) }
            };
        }

        private static IEnumerable<StandardValuePoint> PositionPointsBySegmentNum(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, StandardValue p0, int segmentNum)
        {
            return DividedPositionCurvePointsBySegmentNum(t0, t1, v0, v1, p0, segmentNum);
        }

        private static IEnumerable<StandardValuePoint> SpeedPointsBySegmentNum(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, int segmentNum)
        {
            return DividedLinePointsBySegmentNum(t0, t1, v0, v1, segmentNum);
        }

        private static IEnumerable<StandardValuePoint> AccelerationPointsBySegmentNum(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, int segmentNum)
        {
            var a = t1 == t0 ? new StandardValue(0) : (v1 - v0) / (t1 - t0);
            return DividedLinePointsBySegmentNum(t0, t1, a, a, segmentNum);
        }

        private static IEnumerable<StandardValuePoint> CrankLoadSpeedPoints(IEnumerable<StandardValuePoint> positionPoints, IEnumerable<StandardValuePoint> speedPoints, StandardValue crankLength, StandardValue conrodLength)
        {
            // Load speed is computed lazily per sample, indexed over the position series.
            // speedPoints must have at least as many points, and both are read with ElementAt on
            // each pass. At θ = 0 both formulas give 0, because every term carries sinθ.
            var positionPointsCount = positionPoints.Count();

            if(conrodLength == 0)
            {
                for (var i = 0; i < positionPointsCount; i++)
                {
                    var time = positionPoints.ElementAt(i).X;
                    var position = positionPoints.ElementAt(i).Y;
                    var speed = speedPoints.ElementAt(i).Y;

                    var loadSpeed = -1m * crankLength * StandardValue.Sin(position) * speed;

                    yield return new StandardValuePoint(time, loadSpeed);
                }
            }
            else
            {
                for (var i = 0; i < positionPointsCount; i++)
                {
                    var time = positionPoints.ElementAt(i).X;
                    var position = positionPoints.ElementAt(i).Y;
                    var speed = speedPoints.ElementAt(i).Y;

                    // This is the derivative of a·cosθ + b·√(1 − a²·sin²θ / b²) with respect to θ,
                    // which is −(a²·sinθ·cosθ) / (b·√(…)) − a·sinθ, multiplied by the speed
                    // command.
                    var loadSpeed = (-1m * (StandardValue.Pow(crankLength, 2) * StandardValue.Cos(position) * StandardValue.Sin(position)) / conrodLength / StandardValue.Sqrt(1 - StandardValue.Pow(crankLength, 2) * StandardValue.Pow(StandardValue.Sin(position), 2) / StandardValue.Pow(conrodLength, 2)) - crankLength * StandardValue.Sin(position)) * speed;

                    yield return new StandardValuePoint(time, loadSpeed);
                }
            }
        }

        private static IEnumerable<StandardValuePoint> LinePoints(StandardValue x0, StandardValue x1, StandardValue y0, StandardValue y1)
        {
            // Gives only the two endpoints of a straight segment, with nothing sampled between
            // them.
            yield return new StandardValuePoint(x0, y0);
            yield return new StandardValuePoint(x1, y1);
        }

        private static IEnumerable<StandardValuePoint> PositionCurvePoints(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, StandardValue p0)
        {
            // Zero duration gives one point. Constant speed gives two, because position is then
            // linear and exact between the ends.
            if (t1 == t0)
            {
                yield return new StandardValuePoint( t0, p0);
                yield break;
            }
            else if (v1 == v0)
            {
                yield return new StandardValuePoint(t0, p0);
                yield return new StandardValuePoint(t1, p0 + (t1 - t0) * v0);
                yield break;
            }

            // Accelerating segments are sampled at 100 equal time steps plus the exact end, for
            // 101 points. For example, t0 = 1, t1 = 2, v0 = 0 and v1 = 10 give a = 10, and at i =
            // 50, t = 0.5 and p = p0 + 1.25.
            var a = (v1 - v0) / (t1 - t0);
            var div = 100;
            for (var i = 0; i < div; i++)
            {
                var t = (t1 - t0) / div * i;
                var p = PositionCurveFunction(a, v0, p0, t);

                yield return new StandardValuePoint(t0 + t, p);
            }
            yield return new StandardValuePoint(t1, PositionCurveFunction(a, v0, p0, t1 - t0));
        }

        private static IEnumerable<StandardValuePoint> DividedLinePoints(StandardValue x0, StandardValue x1, StandardValue y0, StandardValue y1, decimal step)
        {
            if (x1 == x0)
            {
                yield return new StandardValuePoint(x0, y0);
                yield break;
            }

            // div may be fractional. The loop runs while i < div, so a partial final step still
            // gets a sample, and the exact end x1 is appended afterwards. For 0.012 / 0.005 = 2.4,
            // i takes 0, 1 and 2, then x1 follows.
            var div = (x1 - x0) / step;
            for (var i = 0; i < div; i++)
            {
                var x = x0 + new StandardValue(i * step);
                var y = y0 + (x - x0) * ((y1 - y0) / (x1 - x0));

                yield return new StandardValuePoint(x, y);
            }
            yield return new StandardValuePoint(x1, y1);
        }

        private static IEnumerable<StandardValuePoint> DividedLinePointsBySegmentNum(StandardValue x0, StandardValue x1, StandardValue y0, StandardValue y1, int segmentNum)
        {
            if (x1 == x0)
            {
                yield return new StandardValuePoint(x0, y0);
                yield break;
            }

            // segmentNum must be nonzero. It gives segmentNum evenly spaced samples from x0 plus
            // the exact end, for segmentNum + 1 points.
            var step = (x1 - x0) / segmentNum;

            for (var i = 0; i < segmentNum; i++)
            {
                var x = x0 + i * step;
                var y = y0 + (x - x0) * ((y1 - y0) / (x1 - x0));

                yield return new StandardValuePoint(x, y );
            }

            yield return new StandardValuePoint(x1, y1);
        }

        private static IEnumerable<StandardValuePoint> DividedPositionCurvePoints(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, StandardValue p0, decimal step) //位置曲線を指定ステップで描く
        {
            if (t1 == t0)
            {
                yield return new StandardValuePoint(t0, p0);
                yield break;
            }

            // Works like PositionCurvePoints but samples every step with no constant-speed
            // shortcut, so constant speed also gets dense samples. t is measured from t0.
            var a = (v1 - v0) / (t1 - t0);
            var div = (t1 - t0) / step;
            for (var i = 0; i < div; i++)
            {
                var t = new StandardValue(i * step);
                var p = PositionCurveFunction(a, v0, p0, t);

                yield return new StandardValuePoint(t0 + t, p);
            }
            yield return new StandardValuePoint(t1, PositionCurveFunction(a, v0, p0, t1 - t0));
        }

        private static IEnumerable<StandardValuePoint> DividedPositionCurvePointsBySegmentNum(StandardValue t0, StandardValue t1, StandardValue v0, StandardValue v1, StandardValue p0, int segmentNum) //位置曲線を分割数指定で描く
        {
            if (t1 == t0)
            {
                yield return new StandardValuePoint(t0, p0);
                yield break;
            }

            // Same curve as above, but the step is the duration divided by segmentNum instead of a
            // fixed time.
            var a = (v1 - v0) / (t1 - t0);
            var step = (t1 - t0) / segmentNum;

            for (var i = 0; i < segmentNum; i++)
            {
                var t = i * step;
                var p = PositionCurveFunction(a, v0, p0, t);

                yield return new StandardValuePoint(t0 + t, p);
            }

            yield return new StandardValuePoint(t1, PositionCurveFunction(a, v0, p0, t1 - t0));
        }

        private static StandardValue PositionCurveFunction(StandardValue a, StandardValue v0, StandardValue p0, StandardValue t)
        {
            // Constant-acceleration position p = a·t²/2 + v0·t + p0, with t measured from the
            // segment start. For example, a = 500, v0 = 0, p0 = 0 and t = 0.2 give 10.
            return a * (t * t) / 2m + v0 * t + p0;
        }

        private static IEnumerable<StandardValuePoint> DividedPoints(this IEnumerable<StandardValuePoint> points, decimal step)
        {
            // Resamples a polyline at a fixed x step by interpolating each consecutive pair.
            // Interior points come from the start of the following pair, and the final point is
            // appended once at the end. Pairs with equal X add nothing, because the inner loop
            // does not run. For example, (0, 0) and (0.01, 10) with step 0.005 give (0, 0),
            // (0.005, 5) and (0.01, 10). An empty input throws at Last.
            for (int i = 0; i < points.Count() - 1; i++)
            {
                var x0 = points.ElementAt(i).X;
                var x1 = points.ElementAt(i + 1).X;
                var y0 = points.ElementAt(i).Y;
                var y1 = points.ElementAt(i + 1).Y;

                var div = (x1 - x0) / step;
                for (var j = 0; j < div; j++)
                {
                    var x = x0 + new StandardValue(j * step);
                    var y = y0 + (x - x0) * ((y1 - y0) / (x1 - x0));

                    yield return new StandardValuePoint(x, y);
                }
            }

            yield return new StandardValuePoint(points.Last().X, points.Last().Y);
        }
    }
}
