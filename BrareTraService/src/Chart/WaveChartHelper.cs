/*
 * Holds the data and settings behind a set of wave charts, each channel keyed by a string, and
 * works out y-axis ranges from point series. Plot data enters through WavePlots.Reset; each
 * WavePlot copies its points and reports its Y extremes. ChartRanges turns those extremes into
 * ChartRange objects with a margin, and later updates the same objects in place.
 * ChartSettingHelper computes the range of the data inside an x window, using linear interpolation
 * at the window edges, and can rescale several ranges so that zero sits at the same height in
 * each. The settings classes (y-scale, display, slider, expander) are string-keyed collections
 * whose children raise change events or messages when they are altered.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using SyneRia;
using SyneRia.Extensions;
using BrareTraService.Component;
using BrareTraService.MMvvmLight;
using BrareTraService.Localization;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace BrareTraService.Chart
{
    /// <summary>
    /// Range arithmetic for the y-axis: ranges taken from fixed scale settings or from the data
    /// inside an x window, and rescaling of several ranges so their zero lines up.
    /// </summary>
    public static class ChartSettingHelper
    {
        /// <summary>
        /// The result has no margin, so its Minimum and Maximum are the setting's Min and Max
        /// unchanged.
        /// </summary>
        public static ChartRange CreateRange(this WaveYScaleSetting yScaleSetting)
        {
            return new ChartRange(yScaleSetting.Min, yScaleSetting.Max);
        }

        public static ChartRange CreateRange(this WavePlot wavePlot, double xMin, double xMax)
        {
            // A plot with no points gets the zero range 0..0, which AlignZeroPosition treats as
            // IsZeroRange; this also keeps CalculateYAxisRange from receiving an empty sequence.
            if (wavePlot.Points == null || !wavePlot.Points.Any())
            {
                return new ChartRange(0, 0, 0);
            }
            else
            {
                return CalculateYAxisRange(wavePlot.Points, xMin, xMax);
            }
        }

        /// <summary>
        /// Each range is rebuilt as -maxNeg*abs .. maxPos*abs, where abs is its own largest
        /// distance from zero. Example: A = [-2, 4] gives neg 0.5 and pos 1, and B = [0, 10] gives
        /// neg 0 and pos 1, so maxNeg is 0.5 and maxPos is 1. A stays [-2, 4] and B becomes [-5,
        /// 10], which puts zero one third of the way up in both.
        /// </summary>
        public static IDictionary<string, ChartRange> AlignZeroPosition(this IDictionary<string, ChartRange> ranges)
        {
            if (ranges.Count == 0)
            {
                return ranges;
            }
            // The ratios come from Minimum and Maximum, so any margin already applied to a range
            // is part of the calculation.
            double maxNegativePartRatio = ranges.Values.Max(r => r.NegativePartRatio);
            double maxPositivePartRatio = ranges.Values.Max(r => r.PositivePartRatio);
            // Both maxima are zero only when no range reaches below or above zero, that is, when
            // every range is 0..0. Using 1 for both turns each of them into a symmetric span
            // instead of a collapsed one.
            if (maxNegativePartRatio == 0 && maxPositivePartRatio == 0)
            {
                maxNegativePartRatio = 1;
                maxPositivePartRatio = 1;
            }
            // Builds a new dictionary of new, margin-free ChartRange objects and leaves the input
            // ranges untouched; an empty input is returned as the same instance.
            return ranges.ToDictionary(
                p => p.Key,
                p =>
                {
                    // A zero range has no size of its own, so it uses 1 as its scale and becomes
                    // -maxNeg..maxPos.
                    double valueRatio = p.Value.IsZeroRange ? 1 : p.Value.AbsValueStartingFromZero;
                    return new ChartRange(-1d * maxNegativePartRatio * valueRatio, maxPositivePartRatio * valueRatio, 0);
                }
            );
        }

        /// <summary>
        /// Collects the interpolated point at x0, every point strictly between x0 and x1, and the
        /// interpolated point at x1, then returns their lowest and highest Y with no margin.
        /// Example: with points (0,0), (10,10), (20,0) and the window 5..15, this gives (5,5),
        /// (10,10) and (15,5), so the range is 5..10.
        /// </summary>
        public static ChartRange CalculateYAxisRange(IEnumerable<Point> points, double x0, double x1)
        {
            // A single point forms no segment for SplitByX to interpolate, so its Y is used as
            // both bounds whatever the window.
            if (points.Count() == 1)
            {
                return new ChartRange(points.First().Y, points.First().Y, 0);
            }
            var segment0 = points.SplitByX(x0);
            var segment1 = points.SplitByX(x1);
            var ys = points.Where(p => x0 < p.X && p.X < x1);
            // The sequence is lazy, so Min and Max each enumerate it again. If it is empty,
            // because the window crosses no segment and contains no point, Min throws
            // InvalidOperationException.
            var ysInRange = segment0.Concat(ys).Concat(segment1);

            return new ChartRange(ysInRange.Min(p => p.Y), ysInRange.Max(p => p.Y), 0);
        }

        /// <summary>
        /// Pairs each point with the next one and returns the point where the first segment
        /// spanning anyX is crossed, or nothing if no segment spans it. A segment only matches when
        /// its first X is not greater than its second, so the points are expected in ascending X
        /// order.
        /// </summary>
        public static IEnumerable<Point> SplitByX(this IEnumerable<Point> points, double anyX)
        {
            //取得各經過 x 點的座標
            var segments = points
                //無法獲取第一個元素, Zip會以較短順序而定
                .Skip(1)
                //將所有點兩兩一對
                .Zip(points, (p2, p1) => new { point1 = p1, point2 = p2 });

            foreach (var segment in segments)
            {
                Point point1 = segment.point1;
                Point point2 = segment.point2;

                // The test includes both ends, so an anyX that falls exactly on a shared vertex is
                // matched by the earlier of the two segments.
                if (point1.X <= anyX && anyX <= point2.X)
                {
                    // For a vertical segment both X values are equal, so interpolation would
                    // divide by zero. Both endpoints are returned instead, so that both of their Y
                    // values count toward the min and max.
                    if (point1.X == point2.X)
                    {
                        yield return point1;
                        yield return point2;
                        yield break;
                    }
                    yield return new Point(anyX, CalculateY(point1, point2, anyX));
                    yield break;
                }
            }
        }

        /// <summary>
        /// Linear interpolation along the line through the two points. Example: (0,0) and (10,20)
        /// at x = 5 give 0 + 5 * (20 / 10) = 10.
        /// </summary>
        public static double CalculateY(Point point1, Point point2, double anyX)
        {
            // A flat segment returns its Y directly; this also avoids 0/0 when the two points are
            // the same.
            if (point1.Y == point2.Y)
            {
                return point1.Y;
            }
            else
            {
                return point1.Y + ((anyX - point1.X) * ((point2.Y - point1.Y) / (point2.X - point1.X)));
            }
        }
    }

    /// <summary>
    /// The live ranges for a chart, one per item, which are created once and afterwards changed
    /// only in place.
    /// </summary>
    public class ChartRanges
    {
        private IDictionary<string, ChartRange> _chartRanges = new Dictionary<string, ChartRange>();

        /// <summary>
        /// Every item must be a key of wavePlots, otherwise the indexer throws. The ranges start
        /// from each plot's YMin and YMax at construction time, with the given margin ratio.
        /// </summary>
        public ChartRanges(IEnumerable<string> items, WavePlots wavePlots, double marginRatio)
        {
            _chartRanges = items.ToDictionary(
                item => item,
                item => new ChartRange(wavePlots[item].YMin, wavePlots[item].YMax, marginRatio)
            );
        }

        public ChartRange this[string type]
        {
            get
            {
                return _chartRanges[type];
            }
        }

        /// <summary>
        /// Pushes new bounds into the existing ChartRange objects so that anything bound to them
        /// receives PropertyChanged, and every key must already exist here. Each existing range
        /// keeps its own MarginRate, so margin is added on top of the incoming Minimum and Maximum:
        /// with a rate of 0.1 and an incoming [-1, 2], the result shows [-1.3, 2.3].
        /// </summary>
        public void Update(IDictionary<string, ChartRange> newRanges)
        {
            newRanges.ForEach(
                range => this[range.Key].Update(range.Value.Minimum, range.Value.Maximum)
            );
        }

    }

    /// <summary>
    /// Stores raw bounds and reports them widened by a margin that is proportional to their span.
    /// </summary>
    public class ChartRange : ObservableObject
    {
        private double _minimum = 0;
        private double _maximum = 0;

        public ChartRange(double min, double max, double marginRate = 0)
        {
            // MarginRate is set before Update, so that the values reported with Update's
            // notifications already include the margin.
            MarginRate = marginRate;
            Update(min, max);
        }

        /// <summary>
        /// Setting this raises no notification, so a bound view only sees the new margin after the
        /// next Update.
        /// </summary>
        public double MarginRate
        {
            get;
            set;
        }

        /// <summary>
        /// Example: raw bounds 0..10 with a rate of 0.05 give a margin of 0.5, so Minimum is -0.5
        /// and Maximum is 10.5.
        /// </summary>
        public double Margin
        {
            get
            {
                return Math.Abs((_maximum - _minimum) * MarginRate);
            }
        }

        public double Minimum
        {
            get
            {
                return _minimum - Margin;
            }
        }

        public double Maximum
        {
            get
            {
                return _maximum + Margin;
            }
        }

        /// <summary>
        /// The larger distance of either bound from zero, margin included; for [-2, 4] it is 4.
        /// </summary>
        public double AbsValueStartingFromZero
        {
            get
            {
                return Math.Max(Math.Abs(Minimum), Math.Abs(Maximum));
            }
        }

        /// <summary>
        /// Checks the raw bounds, not the margin-widened ones.
        /// </summary>
        public bool IsZeroRange
        {
            get
            {
                return _minimum == 0 && _maximum == 0;
            }
        }

        /// <summary>
        /// The fraction of AbsValueStartingFromZero that lies below zero, from 0 to 1; for [-2, 4]
        /// it is 2 / 4 = 0.5. Division happens only when Minimum &lt; 0, so the divisor is never
        /// zero there.
        /// </summary>
        public double NegativePartRatio
        {
            get
            {
                if (Minimum < 0)
                {
                    return Math.Abs(Minimum / AbsValueStartingFromZero);
                }
                else
                {
                    return 0;
                }
            }
        }

        public double PositivePartRatio
        {
            get
            {
                if (Maximum > 0)
                {
                    return Math.Abs(Maximum / AbsValueStartingFromZero);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Margin depends on both bounds, so Minimum and Maximum are reported after both fields are
        /// written.
        /// </summary>
        public void Update(double min, double max)
        {
            _minimum = min;
            _maximum = max;
            RaisePropertyChanged("Minimum");
            RaisePropertyChanged("Maximum");
        }

    }

    /// <summary>
    /// A pair of lower and upper positions within 0..1 that are kept in order; only the two private
    /// fields are serialized.
    /// </summary>
    [DataContract(Namespace = "")]
    public class SliderSetting
    {
        [DataMember(Order = 1)]
        private double _lower = Minimum;

        [DataMember(Order = 2)]
        private double _upper = Maximum;

        public SliderSetting()
        {
        }

        public event EventHandler SliderSettingChanged;

        public static double Minimum { get { return 0d; } }

        public static double Maximum { get { return 1d; } }

        public static double ValueChange { get { return 0.1; } }

        public double Lower
        {
            get
            {
                return _lower;
            }

            // The checks run in order: first the limits 0..1, then the upper value. Example: with
            // upper at 0.6, setting 0.8 stores 0.6 and setting -0.2 stores 0.
            set
            {
                if (value < Minimum)
                {
                    _lower = Minimum;
                }
                else if (value > Maximum)
                {
                    _lower = Maximum;
                }
                else if (value > _upper)
                {
                    _lower = _upper;
                }
                else
                {
                    _lower = value;
                }
                // Raised on every assignment, even when the stored value does not change.
                SliderSettingChanged?.Invoke(this, new EventArgs());
            }
        }

        public double Upper
        {
            get
            {
                return _upper;
            }

            // Mirrors Lower: a value below the current lower bound is raised to it, e.g. lower at
            // 0.3 and an assigned 0.1 store 0.3.
            set
            {
                if (value < Minimum)
                {
                    _upper = Minimum;
                }
                else if (value > Maximum)
                {
                    _upper = Maximum;
                }
                else if (value < _lower)
                {
                    _upper = _lower;
                }
                else
                {
                    _upper = value;
                }
                SliderSettingChanged?.Invoke(this, new EventArgs());
            }
        }

    }

    /// <summary>
    /// The point data of all channels, keyed by item, together with the x extent of the latest
    /// data.
    /// </summary>
    public class WavePlots
    {
        private IDictionary<string, WavePlot> _wavePlots;

        public WavePlots(IEnumerable<string> items)
        {
            // Each item starts with an empty WavePlot whose Points stays null until Reset assigns
            // it.
            _wavePlots = items.ToDictionary(
                item => item,
                _ => new WavePlot()
            );
        }

        public event EventHandler WavePlotsChanged;

        public WavePlot this[string type]
        {
            get { return _wavePlots[type]; }
        }

        /// <summary>
        /// Replaces the points of the plots named in pointsMap, then recomputes the x extent and
        /// raises WavePlotsChanged.
        /// </summary>
        public void Reset(IDictionary<string, IEnumerable<Point>> pointsMap)
        {
            foreach (var pair in pointsMap)
            {
                string key = pair.Key;
                var points = pair.Value;
                // Keys that are unknown here are ignored, and plots not named in the map keep
                // their previous points.
                if (_wavePlots.ContainsKey(key))
                {
                    _wavePlots[key].Points = points;
                }
            }

            // The x extent is taken only from the first entry in the dictionary's enumeration, and
            // DefaultIfEmpty makes it 0 when that plot has no points. That plot must have had
            // Points assigned at least once, since Select is not applied to null.
            XMin = _wavePlots.First().Value.Points.Select(p => p.X).DefaultIfEmpty(0d).Min();
            XMax = _wavePlots.First().Value.Points.Select(p => p.X).DefaultIfEmpty(0d).Max();

            // Raised after all plots and both extents are updated, so listeners see a consistent
            // state.
            WavePlotsChanged?.Invoke(this, new EventArgs());
        }

        public double XMin { get; private set; } = 0d;

        public double XMax { get; private set; } = 0d;
    }

    /// <summary>
    /// One series of points that reports its Y extremes.
    /// </summary>
    public class WavePlot : ObservableObject
    {
        private IList<Point> _points;

        public IEnumerable<Point> Points
        {
            get
            {
                return _points;
            }
            set
            {
                // ToList takes a snapshot, so later changes to the caller's sequence do not reach
                // the plot. YMin and YMax are derived from the points, so their notifications are
                // raised here as well.
                _points = value.ToList();
                RaisePropertyChanged("Points");
                RaisePropertyChanged("YMin");
                RaisePropertyChanged("YMax");
            }
        }

        public double YMin
        {
            get
            {
                // A plot whose points were never assigned reports 0.
                return Points?.Min(p => p.Y) ?? 0;
            }
        }

        public double YMax
        {
            get
            {
                return Points?.Max(p => p.Y) ?? 0;
            }
        }

    }

    /// <summary>
    /// The X-axis caption and the per-item Y captions of a chart, each held as its own copy.
    /// </summary>
    public class WaveCaptions
    {
        private IDictionary<string, WaveCaption> _waveCaptions = new Dictionary<string, WaveCaption>();

        /// <summary>
        /// The copy constructor is used, so updating a caption here leaves the caller's instances
        /// unchanged, and the reverse holds too.
        /// </summary>
        public WaveCaptions(WaveCaption xCaption, IDictionary<string, WaveCaption> yCaptions)
        {
            XAxisCaption = new WaveCaption(xCaption);
            _waveCaptions = yCaptions.ToDictionary(
                item => item.Key,
                item => new WaveCaption(item.Value)
            );
        }

        public WaveCaption XAxisCaption { get; }

        public WaveCaption this[string type]
        {
            get
            {
                return _waveCaptions[type];
            }
        }
    }

    /// <summary>
    /// A name, a unit and the combined display text of an axis.
    /// </summary>
    public class WaveCaption : SerializableObservableObject
    {

        public WaveCaption(WaveCaption caption)
        {
            Name = caption.Name;
            Unit = caption.Unit;
            NameWithUnit = caption.NameWithUnit;
        }

        public WaveCaption(string name, string unit, string nameWithUnit)
        {
            Name = name;
            Unit = unit;
            NameWithUnit = nameWithUnit;
        }

        public string Name { get; private set; }

        public string Unit { get; private set; }

        public string NameWithUnit { get; private set; }

        /// <summary>
        /// Changes the caption in place and notifies, so bindings to this same instance follow the
        /// change.
        /// </summary>
        public void Update(WaveCaption waveCaption)
        {
            Name = waveCaption.Name;
            Unit = waveCaption.Unit;
            NameWithUnit = waveCaption.NameWithUnit;
            RaisePropertyChanged("Name");
            RaisePropertyChanged("Unit");
            RaisePropertyChanged("NameWithUnit");
        }

        /// <summary>
        /// Value equality over all three strings.
        /// </summary>
        public override bool Equals(object obj)
        {
            WaveCaption other = obj as WaveCaption;
            return other != null &&
                this.Name == other.Name &&
                this.Unit == other.Unit &&
                this.NameWithUnit == other.NameWithUnit;
        }

        /// <summary>
        /// Stays consistent with Equals, but all three strings must be non-null or GetHashCode
        /// throws.
        /// </summary>
        public override int GetHashCode()
        {
            return Name.GetHashCode() ^ Unit.GetHashCode() ^ NameWithUnit.GetHashCode();
        }
    }

    /// <summary>
    /// Builds captions whose NameWithUnit comes from a format string passed through
    /// TranslateKeyFormter.
    /// </summary>
    public static class WaveCaptionHelper
    {
        public static WaveCaption CreateWaveCaption(string name, string detailCaption, string unitText, bool parenthesis = true)
        {
            return new WaveCaption(name, unitText, GetCaptionWithUnit(name, detailCaption, unitText, parenthesis));
        }

        public static WaveCaption CreateWaveCaption(string name, string unitText)
        {
            return new WaveCaption(name, unitText, GetCaptionWithUnit(name, unitText));
        }

        /// <summary>
        /// With a detail, the format is name(detail)[unit], or name detail[unit] when parenthesis
        /// is false. An empty detail falls back to name[unit] and ignores parenthesis, and
        /// detailCaption must not be null because its Length is read.
        /// </summary>
        private static string GetCaptionWithUnit(string name, string detailCaption, string unitText, bool parenthesis = true)
        {
            string format = parenthesis ? "{0}({1})[{2}]" : "{0}{1}[{2}]";
            if (detailCaption.Length > 0)
            {
                // Name and detail go through ToTransOption, while the unit text is passed in as it
                // is.
                return TranslateKeyFormter.ConvertArgumentFormat(format, new string[]
                {
                    TranslateKeyFormter.ToTransOption(name), TranslateKeyFormter.ToTransOption(detailCaption), unitText
                });
            }
            else
            {
                return GetCaptionWithUnit(name, unitText);
            }
        }

        private static string GetCaptionWithUnit(string name, string unitText)
        {
            return TranslateKeyFormter.ConvertArgumentFormat("{0}[{1}]", new string[] { TranslateKeyFormter.ToTransOption(name), unitText });
        }
    }

    /// <summary>
    /// Per-item y-scale settings that re-raise a single event whenever any child setting changes.
    /// </summary>
    [DataContract(Namespace = "")]
    public class WaveYScaleSettings
    {
        [DataMember(Order = 1, Name = "WaveYScaleSettings")]
        private IDictionary<string, WaveYScaleSetting> _waveYScaleSettings = new Dictionary<string, WaveYScaleSetting>();

        /// <summary>
        /// Private, so new instances come only from Part here; the deserializer bypasses
        /// constructors, which is why OnDeserialized also registers the handlers.
        /// </summary>
        private WaveYScaleSettings(IDictionary<string, WaveYScaleSetting> src)
        {
            _waveYScaleSettings = src;
            RegisterEventInChildSetting();
        }

        public event EventHandler WaveYScaleSettingsChanged;

        public WaveYScaleSetting this[string type]
        {
            get
            {
                return _waveYScaleSettings[type];
            }
        }

        public bool Contains(string type)
        {
            return _waveYScaleSettings.ContainsKey(type);
        }

        /// <summary>
        /// 只保留傳入的 types 內法設定。
        /// </summary>
        public WaveYScaleSettings Part(IEnumerable<string> types)
        {
            // The new collection shares the same child objects and subscribes to them again, so
            // one child change raises the event on both this collection and the part.
            return new WaveYScaleSettings(
                _waveYScaleSettings
                    .Where(s => types.Contains(s.Key))
                    .ToDictionary(s => s.Key, s => s.Value)
            );
        }

        /// <summary>
        /// Each child raises its own event, which is forwarded, and then one more event follows, so
        /// N children produce N + 1 events.
        /// </summary>
        public void Optimisation()
        {
            _waveYScaleSettings.Values.ForEach(setting => setting.Optimisation());
            WaveYScaleSettingsChanged?.Invoke(this, new EventArgs());
        }

        private void OnWaveYScaleSettingChanged(object sender, EventArgs args)
        {
            WaveYScaleSettingsChanged?.Invoke(this, new EventArgs());
        }

        private void RegisterEventInChildSetting()
        {
            _waveYScaleSettings.Values.ForEach(s => s.WaveYScaleSettingChanged += OnWaveYScaleSettingChanged);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // DataContractSerializer does not run constructors, so without this the restored
            // children would have no forwarding handler.
            RegisterEventInChildSetting();
        }

    }

    /// <summary>
    /// One axis scale: automatic, or fixed between Min and Max.
    /// </summary>
    [DataContract(Namespace = "")]
    public class WaveYScaleSetting : SerializableObservableObject
    {
        private bool _auto = true;
        private double _min = 0;
        private double _max = 0;

        public event EventHandler WaveYScaleSettingChanged;

        public WaveYScaleSetting()
        {
        }

        [DataMember(Order = 1)]
        public bool Auto
        {
            get
            {
                return _auto;
            }
            // The setters are private, so outside the deserializer the values change only through
            // Update or Optimisation.
            private set
            {
                Set<bool>(ref _auto, value, "Auto");
            }
        }

        [DataMember(Order = 2)]
        public double Min
        {
            get
            {
                return _min;
            }
            private set
            {
                Set<double>(ref _min, value, "Min");
            }
        }

        [DataMember(Order = 3)]
        public double Max
        {
            get
            {
                return _max;
            }
            private set
            {
                Set<double>(ref _max, value, "Max");
            }
        }

        public void Update(bool auto, double min, double max)
        {
            Auto = auto;
            Min = min;
            Max = max;
            // Raised once after all three values are set, so listeners never see a half-updated
            // scale.
            WaveYScaleSettingChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Returns to automatic scaling with Min and Max at 0 and raises one event.
        /// </summary>
        public void Optimisation()
        {
            Auto = true;
            Min = 0;
            Max = 0;
            WaveYScaleSettingChanged?.Invoke(this, new EventArgs());
        }

    }

    [DataContract(Namespace = "")]
    public class WaveDisplaySettings
    {
        /// <summary>
        /// Not a DataMember, so it is null on a deserialized instance until it is set elsewhere.
        /// </summary>
        public WaveDisplaySettings DefaultSettings { get; }

        [DataMember(Order = 1, Name = "WaveDisplaySettings")]
        private IDictionary<string, WaveDisplaySetting> _waveDisplaySettings = new Dictionary<string, WaveDisplaySetting>();

        public WaveDisplaySettings(IDictionary<string, WaveDisplaySetting> src, WaveDisplaySettings defaultSetting)
        {
            _waveDisplaySettings = src;
            DefaultSettings = defaultSetting;
        }

        public WaveDisplaySetting this[string type]
        {
            get
            {
                // Returns null for an unknown key instead of throwing.
                return Contains(type) ? _waveDisplaySettings[type] : null;
            }
        }

        public IEnumerable<string> Keys
        {
            get
            {
                return _waveDisplaySettings.Keys;
            }
        }

        /// <summary>
        /// Like Part on the y-scale settings, the child objects are shared, not copied.
        /// </summary>
        public WaveDisplaySettings Part(IEnumerable<string> types, WaveDisplaySettings defaultSetting)
        {
            return new WaveDisplaySettings(
                _waveDisplaySettings
                    .Where(s => types.Contains(s.Key))
                    .ToDictionary(s => s.Key, s => s.Value),
                defaultSetting
            );
        }

        public bool Contains(string type)
        {
            return _waveDisplaySettings.ContainsKey(type);
        }

        public void RegisterVisibltyChangedWeakEvent(object rep, Action<WaveDisplaySetting> action)
        {
            _waveDisplaySettings.Values.ForEach(setting => setting.RegisterVisibltyChangedWeakEvent(rep, action));
        }

        /// <summary>
        /// DefaultSettings must hold every key of this collection, because its indexer returns null
        /// for a missing key. The values go through the property setters, so PropertyChanged and
        /// visibility messages are raised.
        /// </summary>
        public void Reset()
        {
            foreach (var key in _waveDisplaySettings.Keys)
            {
                var defaultSetting = DefaultSettings[key];
                var setting = _waveDisplaySettings[key];
                setting.LineColor = defaultSetting.LineColor;
                setting.IsVisible = defaultSetting.IsVisible;
            }
        }

        /// <summary>
        /// Only keys that are present in both collections are copied; keys found only in other are
        /// ignored.
        /// </summary>
        public void UpdateValue(WaveDisplaySettings other)
        {
            foreach (var key in _waveDisplaySettings.Keys)
            {
                if (other.Contains(key))
                {
                    this[key].UpdateValue(other[key]);
                }
            }
        }

    }

    /// <summary>
    /// How one line is drawn: colour, visibility, dash, legend label and line type.
    /// </summary>
    [DataContract(Namespace = "")]
    public class WaveDisplaySetting : SerializableObservableObject
    {
        private Messenger _visibltyChangedMessenger;
        private CustomColor _lineColor;
        private bool _isVisible = true;
        private bool _isDashedLine = false;

        /// <summary>
        /// Created on first use, so an instance that DataContractSerializer builds without running
        /// field initializers still gets a messenger. Each setting has its own messenger, so its
        /// messages reach only recipients registered on this setting.
        /// </summary>
        private Messenger VisibltyChangedMessenger
        {
            get { return _visibltyChangedMessenger ?? (_visibltyChangedMessenger = new Messenger()); }
        }

        [DataMember(Order = 1)]
        public CustomColor LineColor
        {
            get
            {
                return _lineColor;
            }
            set
            {
                Set<CustomColor>(ref _lineColor, value, "LineColor");
            }
        }

        [DataMember(Order = 2)]
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                Set<bool>(ref _isVisible, value, "IsVisible");
                // Sent on every assignment, even when Set finds the value unchanged.
                VisibltyChangedMessenger.Send(this);
            }
        }

        [DataMember(Order = 3)]
        public bool IsDashedLine
        {
            get
            {
                return _isDashedLine;
            }
            set
            {
                Set<bool>(ref _isDashedLine, value, "IsDashedLine");
            }
        }

        /// <summary>
        /// Label and LineType carry no DataMember, so unlike the three members above they are not
        /// part of the serialized contract.
        /// </summary>
        private string _label;

        /// <summary>
        /// The translation key of the line's name in the legend.
        /// </summary>
        public string Label
        {
            get { return _label; }
            set { Set<string>(ref _label, value, "Label"); }
        }

        private LineType _lineType;

        /// <summary>
        /// How the line is drawn.
        /// </summary>
        public LineType LineType
        {
            get { return _lineType; }
            set { Set<LineType>(ref _lineType, value, "LineType"); }
        }

        /// <summary>
        /// GalaSoft Messenger holds recipients by weak reference, so registering does not keep rep
        /// alive.
        /// </summary>
        public void RegisterVisibltyChangedWeakEvent(object rep, Action<WaveDisplaySetting> action)
        {
            VisibltyChangedMessenger.Register(rep, action);
        }

        /// <summary>
        /// Writes the fields directly, bypassing Set and the messenger, so no PropertyChanged and
        /// no visibility message is raised.
        /// </summary>
        public void UpdateValue(WaveDisplaySetting other)
        {
            this._lineColor = other.LineColor;
            this._isVisible = other.IsVisible;
            this._isDashedLine = other.IsDashedLine;
        }
    }

    /// <summary>
    /// Expanded or collapsed state of two chart sections, shared per key.
    /// </summary>
    public class WaveExpanderSetting : ObservableObject
    {
        private bool _expandedWaveCondition = false;
        private bool _expandedZoomChart = true;

        private WaveExpanderSetting() { }

        /// <summary>
        /// A static registry, so each key's state lives for the whole process and is shared by
        /// every caller that asks for that key.
        /// </summary>
        private static IDictionary<string, WaveExpanderSetting> waveExpanderSettings = new Dictionary<string, WaveExpanderSetting>();

        public bool ExpandedWaveCondition
        {
            get { return _expandedWaveCondition; }
            set { Set(ref _expandedWaveCondition, value, "ExpandedWaveCondition"); }
        }

        public bool ExpandedZoomChart
        {
            get { return _expandedZoomChart; }
            set { Set(ref _expandedZoomChart, value, "ExpandedZoomChart"); }
        }

        /// <summary>
        /// The first call for a key creates the instance, and later calls return that same
        /// instance.
        /// </summary>
        public static WaveExpanderSetting GetOrCreate(string key)
        {
            if (!waveExpanderSettings.ContainsKey(key))
            {
                waveExpanderSettings.Add(key, new WaveExpanderSetting());
            }
            return waveExpanderSettings[key];
        }
    }

    /// <summary>
    /// A read-only span from BeginX to EndX with selection and state flags; INotifyPropertyChanged
    /// lets views observe changes to it.
    /// </summary>
    public interface IStatusRectangle : INotifyPropertyChanged
    {
        double BeginX { get; }
        double EndX { get; }
        bool IsSelected { get; }
        bool IsError { get; }
        bool IsCutted { get; }

    }
}
