/*
 * Packages one axis's motion series (per-interval powers, interval lengths, regenerative points,
 * optional amp output energies and instantaneous powers) together with lazily evaluated per-motor
 * current sources, and lines several axes up on one shared time grid. MultiAxisCalculationSources
 * takes the axes and runs AlignInterval on them. It then answers questions over the aligned set,
 * such as summed regenerative power, the union of time points and per-axis maxima of amp data.
 * AlignInterval builds the grid from every axis's absolute times, pads each axis with zero values
 * up to the common cycle time, and splits powers, energies, regeneration and instantaneous power
 * at the grid times. Energies that are cut are divided in proportion to sub-interval length, so
 * each interval keeps its total, while instantaneous power is kept as start/end value pairs per
 * sub-segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calculation;
using SyneRia;
using SyneRia.Core;
using SyneRia.Extensions;
using ModelService.Calculation.Results;
using ModelService.Component;
using ModelService.Component.MModel;
using ModelService.Component.Motion;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Result;
using static Calculation.CalcItemProperties;

namespace ModelService.Calculation
{
    /// <summary>
    /// Holds one axis's series in one of three shapes: energies computed from a reverse efficiency,
    /// energies supplied as they are, or instantaneous power given as value pairs per time point.
    /// </summary>
    public class MultiAxisCalculationSource
    {
        /// <summary>
        /// 必要回生吸収モデルの計算を実行する際や、負荷エネルギーが回生方向のモデルを作成
        /// すると負荷トルクを使った計算から負エネルギーを含んだエネルギー値が得られることがある。
        /// そのため、付加エネルギー値が得られ、再生を許可している場合は、
        /// エネルギー値を入力する方のカージナリティを回生値を含んだcalculation-sourceにする。
        /// </summary>
        /// <param name="powers">モデルの電力[W]</param>
        /// <param name="regPowers">回生電力[W]</param>
        /// <param name="times">モデルの接続時間[s]</param>
        /// <param name="motorReverseEfficecy">回生方向の効率。回生方向エネルギーの計算に使用する。</param>
        /// <param name="motorCurrentCalculationSources">Motorごとのカレント計算用ソース。遅延評価される。</param>
        public MultiAxisCalculationSource(IEnumerable<decimal> powers, IEnumerable<StandardValuePoint> regPowers, IEnumerable<decimal> times, decimal motorReverseEfficecy, IEnumerable<Lazy<MotorCurrentCalculationSource>> motorCurrentCalculationSources)
        {
            // Instantaneous powers stay empty here, so AlignInterval treats this source as the
            // plain power form.
            Powers = powers;
            InstantaneousPowers = Enumerable.Empty<decimal>();
            Times = times;
            RegenerativePoints = regPowers;
            // Energies are requested only for a positive efficiency, which keeps the division in
            // CalculateAmpOutputEnergies away from a zero or negative factor.
            AmpOutputEnergies = (motorReverseEfficecy > 0).AsOption(() => CalculateAmpOutputEnergies(motorReverseEfficecy));
            MotorCurrentCalculationSources = motorCurrentCalculationSources;
        }

        /// <summary>
        /// 必要回生吸収モデルの計算を実行する際や、負荷エネルギーが回生方向のモデルを作成すると
        /// 負荷トルクを使った計算から負エネルギーを含んだエネルギー値が得られることがある。
        /// そのため、付加エネルギー値が得られ、再生を許可している場合は、
        /// エネルギー値を入力する方のカージナリティを回生値を含んだcalculation-sourceにする。
        /// </summary>
        /// <param name="powers">モデルの電力[W]</param>
        /// <param name="energies">モデルのエネルギー[J]</param>
        /// <param name="regPowers">回生電力[W]</param>
        /// <param name="times">モデルの接続時間[s]</param>
        /// <param name="energySavingCalculationSources">Motorごとのカレント計算用ソース。遅延評価される。</param>
        public MultiAxisCalculationSource(IEnumerable<decimal> powers, Option<IEnumerable<decimal>> energies, IEnumerable<StandardValuePoint> regPowers, IEnumerable<decimal> times, IEnumerable<Lazy<MotorCurrentCalculationSource>> energySavingCalculationSources)
        {
            Powers = powers;
            InstantaneousPowers = Enumerable.Empty<decimal>();
            Times = times;
            RegenerativePoints = regPowers;
            // The energies are taken as given, with no efficiency applied; AlignInterval passes
            // its aligned energies through this constructor.
            AmpOutputEnergies = energies;
            MotorCurrentCalculationSources = energySavingCalculationSources;
        }

        /// <summary>
        /// モーションデータの形式が瞬時電力（モータ瞬時必要トルク型）の場合に設定され、
        /// 回生方向の効率は使用しない。
        /// </summary>
        public MultiAxisCalculationSource(IEnumerable<decimal> powers, IEnumerable<decimal> instantaneousPowers, IEnumerable<decimal> times, IEnumerable<Lazy<MotorCurrentCalculationSource>> energySavingCalculationSources)
        {
            Powers = powers;
            // Instantaneous powers are expected in the layout ToInstantaneousPowerPoints reads:
            // one value for time zero, then two values for each absolute time point.
            InstantaneousPowers = instantaneousPowers;
            // Regeneration and amp energies are left empty for this form, so it adds nothing to
            // TotalRegenerativePowers or EnergyPoints.
            RegenerativePoints = Enumerable.Empty<StandardValuePoint>();
            AmpOutputEnergies = Option<IEnumerable<decimal>>.None;
            Times = times;
            MotorCurrentCalculationSources = energySavingCalculationSources;
        }

        /// <summary>
        /// X軸: 時刻[s]、Y軸: 電力[W]を表す値を取得
        /// </summary>
        public IEnumerable<StandardValuePoint> PowerPoints => AbsTime.Zip(Powers, (t, p) => new StandardValuePoint(new StandardValue(t), new StandardValue(p)));

        /// <summary>
        /// Length of each interval, one per entry of Powers; AbsTime derives the time axis from
        /// these values.
        /// </summary>
        public IEnumerable<decimal> Times { get; }

        /// <summary>
        /// Computed on each access; its entries pair by index with Powers, AmpOutputEnergies and
        /// the instantaneous value pairs.
        /// </summary>
        public IEnumerable<decimal> AbsTime => Times.SeqSum();

        /// <summary>
        /// Power held over each interval; PowerPoints places each value at the AbsTime entry with
        /// the same index, and Zip stops at the shorter of the two sequences.
        /// </summary>
        public IEnumerable<decimal> Powers { get; }

        public IEnumerable<decimal> InstantaneousPowers { get; }

        /// <summary>
        /// Empty unless the instantaneous constructor was used; AlignInterval checks
        /// InstantaneousPowers to choose which form to rebuild.
        /// </summary>
        public IEnumerable<StandardValuePoint> InstantaneousPowerPoints => ToInstantaneousPowerPoints(InstantaneousPowers, AbsTime);

        /// <summary>
        /// X軸: 時刻[s]、Y軸: モデルのエネルギー[J]を表す値を取得
        /// </summary>
        public Option<IEnumerable<decimal>> AmpOutputEnergies { get; }
        /// <summary>
        /// When AmpOutputEnergies holds no value, the zip runs over an empty sequence and produces
        /// no points; otherwise each energy is placed at its interval's AbsTime entry.
        /// </summary>
        public Option<IEnumerable<StandardValuePoint>> EnergyPoints => AbsTime.Zip(AmpOutputEnergies.GetOr(() => Enumerable.Empty<decimal>()), (t, e) => new StandardValuePoint(new StandardValue(t), new StandardValue(e)))
            .AsOption();

        /// <summary>
        /// X軸: 時刻[s]、Y軸: 回生電力[W]を表す値を取得
        /// </summary>
        public IEnumerable<StandardValuePoint> RegenerativePoints { get; }

        /// <summary>
        /// Motorの数だけ取得する。計算は遅延評価で行う。
        /// </summary>
        public IEnumerable<Lazy<MotorCurrentCalculationSource>> MotorCurrentCalculationSources { get; }

        /// <summary>
        /// Turns each interval's power times duration into an amp-side energy by dividing positive
        /// energies by the efficiency and multiplying negative ones by it. With 0.8, a 100 W
        /// interval of 2 s gives 200 / 0.8 = 250 J and a −100 W interval of 2 s gives −200 × 0.8 =
        /// −160 J.
        /// </summary>
        public IEnumerable<decimal> CalculateAmpOutputEnergies(decimal reverseEfficiecy)
            => Powers.Zip(Times, (power, time) =>
            {
                decimal e = power * time;
                if (e > 0)
                {
                    return e / reverseEfficiecy;
                }
                else if (e < 0)
                {
                    return e * reverseEfficiecy;
                }
                else
                {
                    // Zero energy needs no efficiency and is returned as zero.
                    return 0;
                }
            });

        /// <summary>
        /// Creates one MotorPowerResults per motor on the shared cycle time and grid; reading each
        /// Lazy's Value here triggers that motor's deferred source computation.
        /// </summary>
        internal IList<MotorPowerResults<V, VA, A, AA>> CalculateInstantaneousPower<V, VA, A, AA>(StandardValue cycleTime, IList<StandardValue> times)
            where VA : IValueAdapter<V>, new()
            where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new()
            => MotorCurrentCalculationSources
                                        .Select(escs => new MotorPowerResults<V, VA, A, AA>(
                                                            escs.Value,
                                                            cycleTime,
                                                            times))
                                        .ToProperArray(times.Count);

        /// <summary>
        /// Rebuilds points from the flat value list. The first value goes at time zero, then up to
        /// two values are read per time point: the first closes the previous segment and the second
        /// opens the next. For values a..e and times 1 and 2, the points are (0,a), (1,b), (1,c),
        /// (2,d), (2,e); once values run out, the remaining times yield nothing.
        /// </summary>
        private static IEnumerable<StandardValuePoint> ToInstantaneousPowerPoints(IEnumerable<decimal> instantaneousPowers, IEnumerable<decimal> times)
        {
            var enumerator = instantaneousPowers.GetEnumerator();
            enumerator.MoveNext();
            yield return new StandardValuePoint(new StandardValue(0.0m), new StandardValue(enumerator.Current));
            foreach (var time in times)
            {
                if (enumerator.MoveNext())
                {
                    yield return new StandardValuePoint(new StandardValue(time), new StandardValue(enumerator.Current));
                }
                // The second value at the same time forms a vertical step, which
                // ToInstantaneousPowerSegment later drops as a zero-width segment.
                if (enumerator.MoveNext())
                {
                    yield return new StandardValuePoint(new StandardValue(time), new StandardValue(enumerator.Current));
                }
            }
        }
    }

    /// <summary>
    /// A collection of axes aligned to one grid; enumerating it returns the aligned sources, not
    /// the ones passed in.
    /// </summary>
    public class MultiAxisCalculationSources : IEnumerable<MultiAxisCalculationSource>
    {
        private IEnumerable<MultiAxisCalculationSource> sourceList;
        public MultiAxisCalculationSources(IEnumerable<MultiAxisCalculationSource> sources, GroupResultList groupResultList, int? temperature, int? altitude, decimal? minVoltage, decimal? maxVoltage, IEnumerable<ConditionGroupList> axisConditionList)
        {
            // ToArray runs the alignment once and keeps the results, so later enumerations and
            // UnionTimes see the same source objects.
            this.sourceList = sources.AlignInterval().ToArray();
            GroupResultList = groupResultList;
            ThresholdSettings = new GroupThresholdSettings(groupResultList.Columns);
            Temperature = temperature;
            Altitude = altitude;
            MinVoltage = minVoltage;
            MaxVoltage = maxVoltage;
            AxisConditionList = axisConditionList ;
        }

        public MultiAxisCalculationSources(IEnumerable<MultiAxisCalculationSource> sources, GroupThresholdSettings thresholds)
        {
            // Alignment stays deferred here: each enumeration of this collection reruns
            // AlignInterval and builds new source objects, because no array is kept.
            this.sourceList = sources.AlignInterval();
            // GroupResultList and the environment values stay unset with this constructor, so
            // GetFixedCandidates needs an instance built with the first constructor.
            this.GroupResultList = null ;
            ThresholdSettings = thresholds;
        }

        public GroupThresholdSettings ThresholdSettings { get; }
        public GroupResultList GroupResultList { get; }
        public int? Temperature { get; }
        public int? Altitude { get; }
        public decimal? MinVoltage { get; }
        public decimal? MaxVoltage { get; }
        public IEnumerable<ConditionGroupList> AxisConditionList { get; }
        /// <summary>
        /// True when any axis has more power intervals than MotionPattern.CalculableMaxCount; Count
        /// enumerates each axis's powers, which for deferred aligned sequences reruns the splitting
        /// steps.
        /// </summary>
        public bool IsTooManyMotionPattern => sourceList.Any(src => src.Powers.Count() > MotionPattern.CalculableMaxCount);

        /// <summary>
        /// Adds the axes' regenerative series point by point, keeping X from the first series and
        /// summing Y; this relies on alignment having given every axis points at the same times.
        /// </summary>
        public IEnumerable<StandardValuePoint> TotalRegenerativePowers => sourceList.Select(cs => cs.RegenerativePoints).SumSequence((a, b) => new StandardValuePoint(a.X, a.Y + b.Y));

        /// <summary>
        /// Cache for UnionTimes, filled on the first read and kept afterwards.
        /// </summary>
        IList<StandardValue> _unionTimes;
        public IList<StandardValue> UnionTimes
        {
            get
            {
                if (_unionTimes is null)
                {
                    // The union of all aligned axes' absolute times, normalized, de-duplicated and
                    // sorted ascending, so its last entry is the common cycle time.
                    _unionTimes = this.sourceList.SelectMany(s => s.AbsTime)
                        .Select(time => time.Normalize())
                        .Distinct()
                        .OrderBy(time => time)
                        .Select(time => new StandardValue(time))
                        .ToProperArray();
                }
                return _unionTimes;
            }
        }

        public IEnumerator<MultiAxisCalculationSource> GetEnumerator() => sourceList.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => sourceList.GetEnumerator();

        /// <summary>
        /// Returns the selected candidate together with the fixed candidates, with nulls removed
        /// and duplicates dropped by EqualSerializeDistinct, cast to T; Cast throws if an element
        /// is not a T.
        /// </summary>
        public IEnumerable<T> GetFixedCandidates<T>() where T : MotorizeGroupKeyAbs
        {
            var mydata = this.GroupResultList.SelectedCandidate.Cons(this.GroupResultList.FixedCandidates)
                                                .Where(fc => !(fc is null))
                                                .EqualSerializeDistinct();
            if (mydata.Any())
            {
                return mydata.Cast<T>();
            }
            return Enumerable.Empty<T>();
        }
        internal IList<IList<MotorPowerResults<V, VA, A, AA>>> CalculateInstantaneousPower<V, VA, A, AA>()
            where VA : IValueAdapter<V>, new()
            where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new()
        {
            // UnionTimes is sorted, so Last is the latest time point and serves as the cycle
            // length every axis was padded to; an empty grid makes Last throw.
            var cycleTime = UnionTimes.Last();
            // Produces one list of per-motor results per axis, all evaluated against the same
            // grid.
            return sourceList.Select(soruce => soruce.CalculateInstantaneousPower<V, VA, A, AA>(cycleTime, UnionTimes)).ToProperArray(UnionTimes.Count); ;
        }

        /// <summary>
        /// For each axis, takes the largest CalculatedCapacitorCharging among its motors, forcing
        /// every Lazy source, and wraps the per-axis values in a CalcArray tagged
        /// CalculatedAmpCapacitorChargingEnergy.
        /// </summary>
        public CalcArray<V, VA, A, AA> GetAmpCapacitorRechargeableEnergy<V, VA, A, AA>()
            where VA : IValueAdapter<V>, new()
            where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new() => this.sourceList.Select(source => source.MotorCurrentCalculationSources.Max(mccs => mccs.Value.AmpInfo.CalculatedCapacitorCharging)).ToCalcArray<V, VA, A, AA>(CalculatedAmpCapacitorChargingEnergy);

        /// <summary>
        /// Uses the same per-axis maximum as above, applied to each motor's amp StandbyPower and
        /// tagged AmpStandbyPower.
        /// </summary>
        public CalcArray<V, VA, A, AA> GetAmpStandbyPowers<V, VA, A, AA>()
            where VA : IValueAdapter<V>, new()
            where A : IList<CalcValue<V, VA>>
            where AA : IArrayAdapter<V, VA, A>, new() => this.sourceList.Select(source => source.MotorCurrentCalculationSources.Max(mccs => mccs.Value.AmpInfo.StandbyPower)).ToCalcArray<V, VA, A, AA>(AmpStandbyPower);
    }

    /// <summary>
    /// Extension methods that put several axes on one time grid by padding each series to the cycle
    /// time and splitting it at every grid time.
    /// </summary>
    public static class MultiAxisCalculationSourceHelper
    {
        public static IEnumerable<MultiAxisCalculationSource> AlignInterval(this IEnumerable<MultiAxisCalculationSource> source)
        {
            // A single axis already defines the grid, so it is passed through unchanged and no new
            // source is built.
            if (source.IsSingle())
            {
                yield return source.ElementAt(0);
                yield break;
            }
            // powers参考以外のオブジェクト変更を避けるためLinqで加工したコレクションを使用
            var times = source.SelectMany(s => s.AbsTime)
                .Select(time => time.Normalize())
                .Distinct()
                .OrderBy(time => time)
                .Select(time => new StandardValue(time))
                .ToProperArray();
            // The grid is sorted ascending, so its last time is the common cycle length.
            var cycleTime = times.Last();

            // The grid intervals from SeqDiff become the Times of every aligned source, so all
            // aligned axes share the same interval sequence and AbsTime.
            var incTimes = times.Select(time => time.Value).SeqDiff();

            foreach (var calcSrc in source)
            {
                // Plain power sources keep regeneration and optional energies; energies are
                // aligned only when EnergyPoints holds at least one point. The sequences passed
                // here are deferred and are recomputed on each read.
                if (!calcSrc.InstantaneousPowers.Any())
                {
                    yield return new MultiAxisCalculationSource(
                                        AlignPower(calcSrc.PowerPoints, cycleTime, times),
                                        calcSrc.EnergyPoints.SelectMany(energies => energies.Any().AsOption(() => energies.AlignEnergy(cycleTime, times))),
                                        calcSrc.RegenerativePoints.AlignRegeneration(cycleTime, times),
                                        incTimes,
                                        calcSrc.MotorCurrentCalculationSources
                    );
                }
                else
                {
                    // Instantaneous sources are materialized with ToProperArray, so their
                    // splitting work runs once per alignment and not on every read.
                    yield return new MultiAxisCalculationSource(
                                        AlignPower(calcSrc.PowerPoints, cycleTime, times).ToProperArray(),
                                        AlignInstantaneousPower(calcSrc.InstantaneousPowerPoints, cycleTime, times).ToProperArray(),
                                        incTimes.ToProperArray(),
                                        calcSrc.MotorCurrentCalculationSources
                    );
                }
            }
        }

        /// <summary>
        /// Pads to the cycle time, then splits at the grid times. The lambda gives an inserted
        /// point the Y of the later bracketing point, so power held until an interval's end time
        /// keeps that value in every sub-interval it is cut into.
        /// </summary>
        public static IEnumerable<decimal> AlignPower(this IEnumerable<StandardValuePoint> points, StandardValue cycleTime, IEnumerable<StandardValue> times)
            => points
                .AlignTime(cycleTime)
                .SplitAtXValues(times, (p1, p2, x) => p2.Y)
                .Select(p => p.Y.Value);

        /// <summary>
        /// Energies are split in proportion to time rather than copied, so a cut interval keeps its
        /// total energy.
        /// </summary>
        public static IEnumerable<decimal> AlignEnergy(this IEnumerable<StandardValuePoint> points, StandardValue cycleTime, IList<StandardValue> times)
            => points
                .AlignTime(cycleTime)
                .ToEnergySegment()
                .SplitEnergiesAtTime(times)
                .Select(p => p.Y.Value);

        public static IEnumerable<StandardValuePoint> AlignVelocity(this IEnumerable<Segment> segments, StandardValue cycleTime, IList<StandardValue> times)
            => segments
                .AlignTimeForSegment(cycleTime)
                .SplitSegmentsAtTime(times);

        /// <summary>
        /// Turns each energy point into a segment spanning its interval: the first runs from time
        /// zero to the first point, and each later one runs from the previous X to the current
        /// point, with both ends carrying the current energy.
        /// </summary>
        private static IEnumerable<Segment> ToEnergySegment(this IEnumerable<StandardValuePoint> points)
        {
            var pre = points.First();
            yield return new Segment(new StandardValuePoint(new StandardValue(0), pre.Y), pre);
            foreach (var point in points.Skip(1))
            {
                yield return new Segment(new StandardValuePoint(pre.X, point.Y), point);
                pre = point;
            }
        }

        /// <summary>
        /// Walks the segments and grid times together, collecting the grid times in (start, end]
        /// for each segment. resumeNumber restarts the scan at the first time past the previous
        /// segment's end, which needs both segments and times in ascending order.
        /// </summary>
        private static IEnumerable<StandardValuePoint> SplitEnergiesAtTime(this IEnumerable<Segment> segments, IList<StandardValue> times)
        {
            var resumeNumber = 0;
            foreach (var segment in segments)
            {
                var splitTimes = new List<StandardValue>();
                for (var i = resumeNumber; i < times.Count; i++)
                {
                    var time = times[i];
                    if (time > segment.StartPoint.X && time <= segment.EndPoint.X)
                    {
                        splitTimes.Add(time);
                    }
                    if (time > segment.EndPoint.X)
                    {
                        resumeNumber = i;
                        break;
                    }
                }

                // A segment with fewer than two grid times inside is touched only at its end, so
                // its full energy is emitted there.
                if (2 > splitTimes.Count())
                {
                    /*何らかの理由で交差する時間が２より少なくなったら、分割は実施しない。*/
                    yield return segment.EndPoint;
                    continue;
                }

                var segmentTime = segment.EndPoint.X - segment.StartPoint.X;
                var preTime = segment.StartPoint.X;
                foreach (var time in splitTimes)
                {
                    // Each piece gets the share of energy for its fraction of the segment: 300 J
                    // over 0–2 s with grid times 1 and 2 gives (1, 150) and (2, 150), which sums
                    // back to 300 J.
                    yield return new StandardValuePoint(time, segment.EndPoint.Y * (time - preTime) / segmentTime);
                    preTime = time;
                }
            }
        }

        /// <summary>
        /// Regenerative points are padded and split with SplitAtXValues's own rule for inserted
        /// points, whereas AlignPower supplies its own.
        /// </summary>
        private static IEnumerable<StandardValuePoint> AlignRegeneration(this IEnumerable<StandardValuePoint> points, StandardValue cycleTime, IEnumerable<StandardValue> times)
            => points
                .AlignTime(cycleTime)
                .SplitAtXValues(times);

        /// <summary>
        /// Adds a zero-valued point at the cycle time when the series ends before it, so a shorter
        /// axis contributes nothing for the rest of the cycle; otherwise the series is returned as
        /// it is. Last enumerates the whole source.
        /// </summary>
        private static IEnumerable<StandardValuePoint> AlignTime(this IEnumerable<StandardValuePoint> source, StandardValue time)
        {
            if (source.Last().X < time)
            {
                return source.Cons(new StandardValuePoint(time, new StandardValue(0)));
            }

            return source;
        }

        /// <summary>
        /// Instantaneous power goes through segments so that values inside a segment can be taken
        /// at grid times, and the output keeps one start and one end value per piece.
        /// </summary>
        private static IEnumerable<decimal> AlignInstantaneousPower(this IEnumerable<StandardValuePoint> points, StandardValue cycleTime, IEnumerable<StandardValue> times)
            => points
                .ToInstantaneousPowerSegment()
                .AlignTimeForSegment(cycleTime)
                .SplitSegmentsAtTime(times)
                .Select(p => p.Y.Value);

        private static IEnumerable<Segment> ToInstantaneousPowerSegment(this IEnumerable<StandardValuePoint> points)
        {
            var pre = points.First();
            foreach (var point in points.Skip(1))
            {
                // Two points at the same time form a step, not a span; skipping them keeps only
                // segments with width, so a step's two values become the end of one segment and
                // the start of the next.
                if (pre.X != point.X)
                {
                    yield return new Segment(pre, point);
                }
                pre = point;
            }
        }

        private static IEnumerable<Segment> AlignTimeForSegment(this IEnumerable<Segment> source, StandardValue time)
        {
            if (source.Last().EndPoint.X < time)
            {
                // The padding segment runs at zero power from the last end time to the cycle time.
                return source.Cons(new Segment(new StandardValuePoint(source.Last().EndPoint.X, new StandardValue(0)), new StandardValuePoint(time, new StandardValue(0))));
            }

            return source;
        }

        /// <summary>
        /// Emits a start/end point pair for every piece; each grid time strictly inside a segment
        /// is emitted twice, as the end of the left piece and the start of the right, with Y from
        /// CalculateY. For a segment (0,a)–(2,b) and grid time 1, the output is (0,a), (1,y),
        /// (1,y), (2,b), the layout ToInstantaneousPowerPoints reads back after alignment.
        /// </summary>
        public static IEnumerable<StandardValuePoint> SplitSegmentsAtTime(this IEnumerable<Segment> segments, IEnumerable<StandardValue> times)
        {
            foreach (var segment in segments)
            {
                // Split points come out in the order of times, so times must be ascending; the
                // filter is deferred and is evaluated both by Any and by the loop.
                var splitTimes = times.Where(t => segment.StartPoint.X < t && segment.EndPoint.X > t);
                if (splitTimes.Any())
                {
                    yield return segment.StartPoint;
                    foreach (var time in splitTimes)
                    {
                        var splitPoint = new StandardValuePoint(time, StandardValuePointHelper.CalculateY(segment.StartPoint, segment.EndPoint, time));
                        yield return splitPoint;
                        yield return splitPoint;
                    }
                    yield return segment.EndPoint;
                }
                else
                {
                    yield return segment.StartPoint;
                    yield return segment.EndPoint;
                }
            }
        }
    }

    /// <summary>
    /// Converter limits converted into calculation values, each tagged with the item property it is
    /// reported under; the capacity and the unit count carry no tag.
    /// </summary>
    internal struct SimpleConverterData<V, VA> where VA : IValueAdapter<V>, new()
    {
        internal SimpleConverterData(SimpleConverterInfo cnvInfo)
        {
            PermissibleUnitCapacity = cnvInfo.PermissibleDriveCapacity.ToCalcValue<V, VA>(CalcItemProperties.None);
            PermissibleUnits = cnvInfo.PermissibleDrives.ToCalcValue<V, VA>(CalcItemProperties.None);
            AverageRatingMargin = cnvInfo.AverageRegenerativeMargin.ToCalcValue<V, VA>(CalcItemProperties.SimpleConverterAveMargin);
            MaximumRatingMargin = cnvInfo.PeakRegenerativeMargin.ToCalcValue<V, VA>(CalcItemProperties.SimpleConverterMaxMargin);
            IsBoostTypeSimpleConverter = cnvInfo.IsBoostTypeSimpleConverter;
            CapacitorCharging = cnvInfo.CapacitorCharging.ToCalcValue<V, VA>(CalcItemProperties.SimpleConverterCapacitorChargingEnergy);
        }

        internal CalcValue<V, VA> PermissibleUnitCapacity { get; }
        internal CalcValue<V, VA> PermissibleUnits { get; }
        internal CalcValue<V, VA> AverageRatingMargin { get; }
        internal CalcValue<V, VA> MaximumRatingMargin { get; }
        internal CalcValue<V, VA> CapacitorCharging { get; }
        internal bool IsBoostTypeSimpleConverter { get; }
    }
}
