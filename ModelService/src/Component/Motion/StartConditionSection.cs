/*
 * Provides the initial-condition section that holds the starting position and speed, with mass and
 * thrust hidden. Its calculation validates the visible items and packs them with v0 into
 * calculation values, with no further computation. Changes to an item's value or error state are
 * raised as SectionChanged. Lock writes the simulation start values and disables both items with
 * change events suppressed.
 */
using System;
using System.Collections.Generic;
using ModelService.Calculation.Motion;
using System.Runtime.Serialization;
using System.Linq;
using SyneRia;
using SyneRia.Core;
using CustomAttribute = SyneRia.CustomAttribute;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 初期条件マトリクス
    /// </summary>
    [DataContract(Namespace = "")]
    public class StartConditionSection : SectionAbs
    {
        [DataMember(Order = 1)]
        [CustomAttribute.CollectionTargetPropertyAttribute]
        public BaseCategory Base { get; private set; }

        [MotionItemProperty(MotionItemType.Type)]
        public override SectionType SectionType { get { return SectionType.StartCondition; } }

        public override Either<MotionCalcError, SpeedRelatedCategoryUpdateResult> UpdateSpeedRelatedCategory(
            object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection, bool useDefaultSectionMode)
        {
            // Unlike WhereCalcElements this does not require IsEnable, so Speed and Position still
            // take part after Lock has disabled them.
            IEnumerable<SectionElement> calcElements =
                SpeedRelatedElements.Where(e => (e.CalcItem != CalcSymbol.None) && e.IsVisible);

            Either<MotionCalcError, IEnumerable<SectionElement>> r = calcElements.IsValid();
            // 計算部分。
            return
                r.SelectMany(
                    validElements => Either.Right<MotionCalcError, CalcValues>(
                        validElements.CreateCalcValues(this.SectionType, v0)),
                    (validElements, args) => new SpeedRelatedCategoryUpdateResult(args.EndSpeed, args));
        }

        protected override void InitEnableState()
        {
            // 有効・無効の初期状態を設定

            // 初期条件は質量、推力は使用しない
            this.Load.Mass.Current.GetElements().Match(
                () => {},
                (v) => {
                    foreach (SectionElement e in v) { e.IsVisible = false; }
                });

            this.Load.Thrust.Current.GetElements().Match(
                () => {},
                (v) => {
                    foreach (SectionElement e in v) { e.IsVisible = false; }
                });
        }

        /// <summary>
        /// As the first section, it has nothing to inherit from a previous one.
        /// </summary>
        protected override void InheritingInnter(PreviousSectionData previousSectionData)
        {
        }

        protected override void OnChangedChildElementProperty(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only StandardValue and HasError changes coming from a value provider are reported;
            // other property changes are ignored.
            if (sender is ValueProvider && e.PropertyName == "StandardValue") {
                this.OnSectionChanged(sender);
            }
            else if (sender is ValueProvider && e.PropertyName == "HasError") {
                this.OnSectionChanged(sender);
            }
        }

        /// <summary>
        /// シミュレーション開始時に使う情報をロック
        /// </summary>
        public void Lock(StandardValue initialPosition, StandardValue initialVelocity)
        {
            // Runs with change events suppressed, so locking does not start a recalculation.
            this.InvokeDisableChangedEvent((p, v) => LockInner(p, v), initialPosition, initialVelocity);
        }

        void LockInner(StandardValue p, StandardValue v)
        {
            // Values are written before the items are disabled, and disabling stops users from
            // editing them afterwards.
            this.Base.Speed.StandardValue = v;
            this.Base.Position.StandardValue = p;

            this.Base.Speed.IsEnable = false;
            this.Base.Position.IsEnable = false;
        }

        public override bool EqualSpeedRelatedUnitType(SectionAbs value)
        {
            StartConditionSection another = value as StartConditionSection;
            if (another == null) { return false; }

            // Only the unit of Speed is compared; the unit of Position is not checked.
            return this.Base.Speed.UnitTypeProvider.UnitType == another.Base.Speed.UnitTypeProvider.UnitType;
        }

        public override bool EqualSerializeData(object value)
        {
            var another = value as StartConditionSection;
            if (another == null) {
                return false;
            }

            // Equal only when both the load and the Base category match.
            return base.EqualSerializeData(value)
                && another.Base.EqualSerializeData(this.Base);
        }

        #region カテゴリ
        [DataContract(Namespace = "")]
        public class BaseCategory : SectionCategory
        {
            [DataMember(Order = 1)]
            [MotionItemProperty(MotionItemType.Feed)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement Position { get; private set; }

            [DataMember(Order = 2)]
            [MotionItemProperty(MotionItemType.Speed)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionSpeedElement Speed { get; private set; }

            public BaseCategory()
            {
            }
        }
        #endregion
    }
}
