/*
 * Holds imported curve data for point-based motion. MotionPointData groups two snapshots of
 * processing settings with a PointElement. PointElement stores its points in standard units as the
 * serialized data. It builds a display list by converting each point through the selected X and Y
 * units, and rebuilds that list when points are assigned, cleared or deserialized, or when a unit
 * provider changes unit or requests a conversion. Change detection between objects goes through
 * EqualSerializeData on each level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SyneRia;
using SyneRia.CustomAttribute;
using SyneRia.Drawing;
using SyneRia.Extensions;
using BrareTraService.MMvvmLight;
using ModelService.Component.Motion.Import;
using ModelService.Component.Unit;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// Wraps a clear callback so a receiver can empty a point list without holding the list itself.
    /// </summary>
    public class ClearMotionPointsRequest
    {
        private Action _clearAction;
        public ClearMotionPointsRequest(Action clearAction)
        {
            _clearAction = clearAction;
        }

        public void ClearPoints()
        {
            // A null action given to the constructor makes this throw NullReferenceException.
            _clearAction.Invoke();
        }

    }
    // 今後この説明部品はほかのモーションにも使う可能性があるので LoadPointData に依存しないよう配置する

    /// <summary>
    /// 数値を何かしらの加工で数値を修正するための項目値
    /// </summary>
    [DataContract(Namespace = "")]
    public class DataProcessingSettingItem : ISerializeDataEquatable
    {
        /// <summary>
        /// Takes a snapshot of the element's text at this moment; later edits to the element are
        /// not reflected in this item.
        /// </summary>
        public DataProcessingSettingItem(Element element)
        {
            Caption = element.Caption;
            Value = element.ValueProvider.DisplayValue;
            Unit = element.StaticUnitText;
            IsVisible = element.IsVisible;
        }

        /// <summary>
        /// 項目名（翻訳文字列）
        /// </summary>
        [DataMember(Order = 1)]
        public string Caption { get; set; }

        /// <summary>
        /// 標準単位での値
        /// </summary>
        [DataMember(Order = 2)]
        public string Value { get; set; }

        /// <summary>
        /// 項目値の単位名（翻訳文字列）
        /// </summary>
        [DataMember(Order = 3)]
        public string Unit { get; set; }

        /// <summary>
        /// 可視状態
        /// </summary>
        [DataMember(Order = 4)]
        public bool IsVisible { get; set; }

        #region ISerializeDataEquatable メンバ

        /// <summary>
        /// Null or any other type returns false; otherwise all four fields must match, with strings
        /// compared by value.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            var v = value as DataProcessingSettingItem;
            if (v == null)
            {
                return false;
            }
            return this.Caption == v.Caption
                && this.Value == v.Value
                && this.Unit == v.Unit
                && this.IsVisible == v.IsVisible;
        }

        #endregion
    }

    [DataContract(Namespace = "")]
    public class MotionPointData : ISerializeDataEquatable
    {
        /// <summary>
        /// カットオフ周波数
        /// </summary>
        [DataMember(Order = 1)]
        public DataProcessingSettingItem CutOffFrequency { get; private set; }

        /// <summary>
        /// 平滑化間隔
        /// </summary>
        [DataMember(Order = 2)]
        public DataProcessingSettingItem SmoothedPointCount { get; private set; }

        /// <summary>
        /// カーブデータ
        /// </summary>
        [DataMember(Order = 3)]
        [CollectionTargetProperty]
        public PointElement Points { get; private set; }

        /// <summary>
        /// Created lazily on first access; executing it sends this MotionPointData instance through
        /// the default Messenger, so any recipient registered for MotionPointData receives it.
        /// </summary>
        RelayCommand _referralCommand;
        public RelayCommand ReferralCommand
        {
            get { return _referralCommand ?? (_referralCommand = new RelayCommand(() => { Messenger.Default.Send(this); })); }
        }

        #region ISerializeDataEquatable メンバ

        /// <summary>
        /// Each of the three members must be non-null here, because their own EqualSerializeData is
        /// called on them directly.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            var v = value as MotionPointData;
            if (v == null)
            {
                return false;
            }
            return this.CutOffFrequency.EqualSerializeData(v.CutOffFrequency)
                && this.SmoothedPointCount.EqualSerializeData(v.SmoothedPointCount)
                && this.Points.EqualSerializeData(v.Points);
        }

        #endregion

        /// <summary>
        /// The two settings are replaced with new snapshots, but the existing PointElement is kept.
        /// Its Points setter copies the imported points and converts them with this element's own
        /// unit providers, not the imported element's.
        /// </summary>
        public void Reset(ImportedResult importedPoints)
        {
            this.CutOffFrequency = new DataProcessingSettingItem(importedPoints.CutOffFrequency);
            this.SmoothedPointCount = new DataProcessingSettingItem(importedPoints.SmoothedPointCount);
            this.Points.Points = importedPoints.Points.Points;
        }
    }

    public static class MotionPointDataHelper
    {
        /// <summary>
        /// Yields the X provider and then the Y provider for each item, so three items produce six
        /// providers in that order.
        /// </summary>
        public static IEnumerable<UnitTypeProvider> UnitTypeProviders(this IEnumerable<MotionPointData> self)
        {
            foreach (var item in self)
            {
                yield return item.Points.XAxisUnitTypeProvider;
                yield return item.Points.YAxisUnitTypeProvider;
            }
        }
    }

    [DataContract(Namespace = "")]
    public class PointElement : SerializableObservableObject, ISerializeDataEquatable
    {
        [DataMember(Order = 1)]
        public string XAxisCaption { get; set; }

        [DataMember(Order = 2)]
        public string YAxisCaption { get; set; }

        [DataMember(Order = 3)]
        public UnitTypeProvider XAxisUnitTypeProvider { get; set; }

        [DataMember(Order = 4)]
        public UnitTypeProvider YAxisUnitTypeProvider { get; set; }

        #region 内部で管理する値 DataMemberになっているのはシリアライズでREADONLY扱いになって値がロードされないのを防ぐため。

        /// <summary>
        /// Display-unit copy of _points in the same order; it is rebuilt from _points and never
        /// serialized.
        /// </summary>
        private List<PointM> _displayPointsInnner;

        /// <summary>
        /// Serialized under the name "Points" so the stored data keeps the public property's name
        /// while the setter logic is bypassed on load.
        /// </summary>
        [DataMember(Order = 1, Name = "Points")]
        private List<StandardValuePoint> _points;

        #endregion

        /// <summary>
        /// Numbers start at 1, so the first point is shown as Number 1. Each enumeration creates
        /// new DisplayValuePoint objects.
        /// </summary>
        public IEnumerable<DisplayValuePoint> DisplayPoints => _displayPointsInnner.Select((p, index) => new DisplayValuePoint(index + 1, p));

        public IEnumerable<StandardValuePoint> Points
        {
            get { return _points; }
            set
            {
                // Null becomes an empty list, so HasPoints and ClearPoints always have a list to
                // work on. ToList copies the sequence, so later changes to the caller's source do
                // not reach this element.
                _points = (value != null) ? value.ToList() : new List<StandardValuePoint>();
                // The display list is rebuilt before the notifications, so listeners reading
                // DisplayPoints see the new points.
                UpdateDisplayPointsFromStandardValuePoints();
                RaisePropertyChanged(nameof(Points));
                RaisePropertyChanged(nameof(HasPoints));
            }
        }

        public string XCaptionWithUnit => GetCaptionWithUnit(XAxisUnitTypeProvider, XAxisCaption);
        public string YCaptionWithUnit => GetCaptionWithUnit(YAxisUnitTypeProvider, YAxisCaption);

        /// <summary>
        /// When the unit type is not None and the selected unit is a MotionUnitBase, the result
        /// combines the caption, the unit's detail caption and the unit text in brackets. In every
        /// other case it is the caption followed by the unit text in brackets. Both providers and
        /// their SelectedUnit must be non-null.
        /// </summary>
        public static string GetCaptionWithUnit(UnitTypeProvider unitTypeProvider, string caption)
        {
            if (unitTypeProvider.UnitType != Unit.UnitUtility.UnitType.None)
            {
                //加速度単位(G系)の場合、表示に2つ目の括弧と名称が付与されるため、翻訳ファイルのインポート/エクスポート状態に合わせて変更
                if (unitTypeProvider.SelectedUnit is MotionUnitBase selectedUnit)
                {
                    var unitCaption = selectedUnit.CaptionDetail;
                    return BrareTraService.Localization.TranslateKeyFormter.ConvertArgumentFormat(
                        "{0}{1}[{2}]",
                        BrareTraService.Localization.TranslateKeyFormter.ToTransOption(caption),
                        BrareTraService.Localization.TranslateKeyFormter.ToTransOption(unitCaption),
                        unitTypeProvider.SelectedUnit.Text);
                }
            }
            return BrareTraService.Localization.TranslateKeyFormter.ConvertArgumentFormat(
                "{0}[{1}]",
                    BrareTraService.Localization.TranslateKeyFormter.ToTransOption(caption),
                    unitTypeProvider.SelectedUnit.Text);
        }

        /// <summary>
        /// Depends on _points being non-null, which the Points setter and OnDeserialized both
        /// ensure.
        /// </summary>
        public bool HasPoints => _points.Count != 0;

        /// <summary>
        /// Clears the list in place and refreshes the display points. It raises DisplayPoints and
        /// HasPoints but not Points, so listeners that watch only Points do not see this change.
        /// </summary>
        public void ClearPoints()
        {
            _points.Clear();
            UpdateDisplayPointsFromStandardValuePoints();
            RaisePropertyChanged(nameof(HasPoints));
        }

        /// <summary>
        /// 標準単位での曲線点列を元に表示に用いる曲線点列を再構成する。
        /// PointDataの代入時点は曲線点も単位変換元情報も復元されていないので
        /// デシリアライズアトリビュートでは Points の DataMember を返すか Reset() で行う
        /// </summary>
        private void UpdateDisplayPointsFromStandardValuePoints()
        {
            // The X and Y units are read once, so every point in one rebuild uses the same pair of
            // units.
            var xUnit = XAxisUnitTypeProvider.SelectedUnit;
            var yUnit = YAxisUnitTypeProvider.SelectedUnit;
            // Each point's X and Y are converted independently from standard units into the
            // currently selected units.
            _displayPointsInnner = Points.Select(p => new PointM(xUnit.ConvertFromStandardValue(p.X), yUnit.ConvertFromStandardValue(p.Y))).ToList();
            RaisePropertyChanged(nameof(DisplayPoints));
        }
        private void UpdateStandardValuePointsFromDisplayPoints()
        {
            var xUnit = XAxisUnitTypeProvider.SelectedUnit;
            var yUnit = YAxisUnitTypeProvider.SelectedUnit;
            // The inverse of the method above: the standard list is replaced by converting the
            // current display values back with the selected units. Points is raised, but HasPoints
            // and DisplayPoints are not.
            _points = _displayPointsInnner.Select(p => new StandardValuePoint(xUnit.ConvertToStandardValue(p.X), yUnit.ConvertToStandardValue(p.Y))).ToList();
            RaisePropertyChanged(nameof(Points));
        }

        #region ISerializeDataEquatable メンバ
        /// <summary>
        /// Only the standard-unit points are compared, in order, using StandardValuePoint's
        /// equality; captions and unit providers are ignored.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            var v = value as PointElement;
            if (v == null)
            {
                return false;
            }
            return Points.SequenceEqual(v.Points);
        }

        /// <summary>
        /// Holds a row for display: a 1-based number and X and Y as strings rounded to three
        /// decimals.
        /// </summary>
        public class DisplayValuePoint
        {
            public DisplayValuePoint(int number, PointM point)
            {
                this.Number = number;
                this.X = point.X.ToDisplayValue();
                this.Y = point.Y.ToDisplayValue();
            }

            public int Number { get; set; }
            public string X { get; }
            public string Y { get; }
        }

        #endregion

        /// <summary>
        /// Points missing from the stored data become an empty list. Unit handlers are attached
        /// only here, after deserialization has restored the providers; this is the only place in
        /// the class that subscribes to them.
        /// </summary>
        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            if (_points == null)
            {
                _points = new List<StandardValuePoint>();
            }
            UpdateDisplayPointsFromStandardValuePoints();
            XAxisUnitTypeProvider.PropertyChanged += OnSelectedUnitChanged;
            YAxisUnitTypeProvider.PropertyChanged += OnSelectedUnitChanged;
            XAxisUnitTypeProvider.RegisterRequestConvert(msg =>
            {
                OnConvertValueChanged(msg);
            });
            YAxisUnitTypeProvider.RegisterRequestConvert(msg =>
            {
                OnConvertValueChanged(msg);
            });
        }

        private void OnSelectedUnitChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedUnit changes rebuild the display list; other provider property changes
            // are ignored.
            if (e.PropertyName == nameof(UnitTypeProvider.SelectedUnit))
            {
                UpdateDisplayPointsFromStandardValuePoints();
            }
        }

        private void OnConvertValueChanged(Unit.RequestConvertEventArgs msg)
        {
            // StandardValueToValue rebuilds the display list from the standard points; any other
            // direction rebuilds the standard points from the displayed values.
            if (msg.Source.ConvertDirection == Unit.UnitConvertDirection.StandardValueToValue)
            {
                UpdateDisplayPointsFromStandardValuePoints();
            }
            else
            {
                UpdateStandardValuePointsFromDisplayPoints();
            }
        }
    }

    public static class DisplayValuePointHelper
    {
        /// <summary>
        /// Rounds to three decimal places with RoundType.Round before formatting, so 1.23456
        /// becomes "1.235". ToString uses the current culture's number format.
        /// </summary>
        public static string ToDisplayValue(this decimal value)
        {
            return value.Round(DecimalExtensions.RoundType.Round, 3).ToString();
        }
    }
}
