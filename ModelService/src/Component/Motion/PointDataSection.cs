/*
 * A motion section whose profile comes from an imported point curve rather than from entered
 * parameters. Its Base category holds the MotionPointData. The section's time is the X of the last
 * point, and its count adds the curve's point count to the load's count. Speed calculation wraps
 * the points in CalcPoints, or in CalcPointsEmpty when there are none. A change to the point list
 * marks the section as changed. SetPointData loads an imported result, takes the initial velocity
 * from the first point's Y and sets the initial position to zero.
 */
using BrareTraService.MMvvmLight;
using ModelService.Component.Motion.Import;
using SyneRia.CustomAttribute;
using System.Linq;
using System.Runtime.Serialization;
using ModelService.Calculation.Motion;
using SyneRia.Core;
using System.Collections.Generic;
using System;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class PointDataSection : SectionAbs
    {
        /// <summary>
        /// Kept in a field that is a data member so deserialization can restore it even though the
        /// property is read-only.
        /// </summary>
        [DataMember(Order = 1, Name = "SectionType")]
        SectionType _sectionType = SectionType.None;
        public override SectionType SectionType => _sectionType;

        [DataMember(Order = 2)]
        [CollectionTargetProperty]
        public BaseCategory Base { get; set; }

        public override int Count
        {
            get
            {
                // The total is the load's point count plus the curve's point count; for example,
                // 10 and 5 give 15.
                var pointCount = Load.GetPointCount();
                var sectionPointCount = Base.MotionPointData.Points.Points.Count();
                return pointCount + sectionPointCount;
            }
        }

        public override Either<MotionCalcError, SpeedRelatedCategoryUpdateResult> UpdateSpeedRelatedCategory(
            object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection,
            bool useDefaultSectionMode)
        {
            // An empty curve is passed on as CalcPointsEmpty rather than as an empty CalcPoints.
            IMotionCalcValue motionCalcValue
                = Base.MotionPointData.Points.HasPoints
                ? new CalcPoints(Base.MotionPointData.Points.Points)
                : new CalcPointsEmpty()
                ;
            // This override always returns Right with v0 passed through unchanged; it never
            // produces a MotionCalcError.
            return Either.Right<MotionCalcError, SpeedRelatedCategoryUpdateResult>(
                new SpeedRelatedCategoryUpdateResult(v0, motionCalcValue));
        }

        override protected void InheritingInnter(PreviousSectionData previousSectionData)
        {
            // ポイントデータには列設定はないので何もしない
        }

        override protected void InitEnableState()
        {
            // Nothing to do
        }

        override protected StandardValue SectionTime()
        {
            // The last point's X is the section time, so points ending at X = 2 give 2; an empty
            // curve gives zero.
            return (Base.MotionPointData.Points.HasPoints)
                ? Base.MotionPointData.Points.Points.Last().X
                : new StandardValue(decimal.Zero);
        }

        override protected void OnChangedChildElementProperty(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to PointElement.Points marks the section as changed. A unit switch
            // raises DisplayPoints alone, so it does not mark the section changed, because the
            // standard points stay the same.
            if (sender is PointElement && e.PropertyName == nameof(PointElement.Points))
            {
                OnSectionChanged(sender);
            }
            else if (sender is PointElement && e.PropertyName == nameof(PointElement.DisplayPoints))
            {
            }
        }
        public override bool EqualSpeedRelatedUnitType(SectionAbs value)
        {
            var v = value as PointDataSection;
            if (v == null)
            {
                return false;
            }
            // Only the Y-axis unit types are compared; the X axis plays no part here.
            return this.Base.MotionPointData.Points.YAxisUnitTypeProvider.UnitType == v.Base.MotionPointData.Points.YAxisUnitTypeProvider.UnitType;
        }

        public override bool EqualSerializeData(object value)
        {
            var v = value as PointDataSection;
            if (v == null)
            {
                return false;
            }
            // The base comparison must pass first; after that, the point data of both sections is
            // compared.
            return base.EqualSerializeData(value)
                && v.Base.MotionPointData.EqualSerializeData(this.Base.MotionPointData);
        }

        [DataContract(Namespace = "")]
        public class BaseCategory : SectionCategory
        {
            [DataMember(Order = 1)]
            [CollectionTargetProperty]
            public MotionPointData MotionPointData { get; set; }

            public void SetPointData(ImportedResult data)
            {
                this.MotionPointData.Reset(data);
                // This runs after Reset and reads the imported data directly. An imported result
                // with no points makes First throw InvalidOperationException.
                this.InitialVelocity = data.Points.Points.First().Y;
                this.InitialPosition = new StandardValue(decimal.Zero);
            }

            /// <summary>
            /// 開始時位置
            /// </summary>
            public StandardValue InitialPosition { get; private set; }

            /// <summary>
            /// 開始時速度
            /// </summary>
            public StandardValue InitialVelocity { get; private set; }
        }
    }
}
