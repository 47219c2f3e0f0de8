/*
 * Models an acceleration/deceleration section of a motion pattern. Its Base category holds an
 * input-type selector plus feed, final velocity, acceleration and time elements. The selected
 * input type decides which one of feed, final velocity or acceleration is enabled and required.
 * UpdateActivityState applies that choice at initialization and again whenever a child reports a
 * "Type" change. UpdateSpeedRelatedCategory validates the speed-related elements, runs
 * AccelDecelCalculation from the start speed v0 and writes the computed values back.
 * InheritingInnter copies settings from a preceding section of the same kind and then rederives
 * the selected value from the previous end speed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System;
using ModelService.Calculation.Motion;
using SyneRia;
using SyneRia.Core;
using SyneRia.CustomAttribute;
using System.ComponentModel;
using System.Windows;

namespace ModelService.Component.Motion
{

    [DataContract(Namespace = "")]
    public class AccelDecelSection : SectionAbs
    {
        [DataMember(Order = 1), CollectionTargetPropertyAttribute]
        public BaseCategory Base { get; private set; }

        [MotionItemProperty(MotionItemType.Type)]
        public override SectionType SectionType => Motion.SectionType.AccelDecel;

        protected override void InitEnableState()
        {
            UpdateActivityState(s => s.ValueProvider.RefreshDisplayValue());
        }

        /// <summary>
        /// Validates the calculation subset of SpeedRelatedElements, packs it with SectionType and
        /// v0 into CalcValues, and runs AccelDecelCalculation. Each step feeds the next through
        /// SelectMany, and a failing step comes back as the Left MotionCalcError.
        /// </summary>
        public override Either<MotionCalcError, SpeedRelatedCategoryUpdateResult> UpdateSpeedRelatedCategory(object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection, bool useDefaultSectionMode)
        {
            var targetElement = SectionAbsHelper.WhereCalcElements(SpeedRelatedElements);
            var result =
                SectionAbsHelper.IsValid(targetElement)
                    .SelectMany(validElements => Either.Right<MotionCalcError, CalcValues>(SectionAbsHelper.CreateCalcValues(validElements, SectionType, v0)), (validElements, args) => new { validElements, args })
                    .SelectMany(a => AccelDecelCalculation.Calculation(a.args), (a, calcRes) => calcRes);

            // Only a successful result is written back to the auto-calculated items, with the
            // sender passed along; an error leaves the elements untouched and is only returned.
            result.Fold(
                e => { },
                r => UpdateAutoCalcItems(r, sender)
                );

            // This final check covers all SpeedRelatedElements, not just the calculation subset,
            // so an invalid element outside that subset still makes the call return an error after
            // the write-back above; on success the end speed is reported together with the full
            // result.
            return result.SelectMany(valiedRes => SectionAbsHelper.IsValid(SpeedRelatedElements), (valiedRes, e) => new SpeedRelatedCategoryUpdateResult(valiedRes.EndSpeed, valiedRes));
        }

        void UpdateActivityState(Action<SectionElement> action)
        {
            // The element mapped to the current input type is enabled. Time is not in the table,
            // so its state is not changed by this method.
            var newType = Base.InputType.Type;
            var elementTable = new Dictionary<SectionElement, AccelDecelSectionInputType>
            {
                {Base.Accel, AccelDecelSectionInputType.Acceleration},
                {Base.FinalVelocity, AccelDecelSectionInputType.FinalVelocity},
                {Base.Feed, AccelDecelSectionInputType.Feed},
            };

            SectionAbsHelper.UpdateEnableState(
                elementTable,
                option => newType == option,
                (element, isEnable) =>
                {
                    // Enabled and required are kept equal, so only the selected element has to be
                    // filled in.
                    element.IsEnable = isEnable;
                    element.IsRequiredInput = isEnable;
                    // Only elements that are both disabled and in error are passed to
                    // SetStandardValueToValue(true); enabled elements keep their errors.
                    if (!element.IsEnable && element.HasError)
                        element.ValueProvider.SetStandardValueToValue(true);
                },
                e => action.Invoke(e)
            );

        }

        public override bool EqualSpeedRelatedUnitType(SectionAbs value)
        {
            // Only another acceleration/deceleration section can match, and the comparison uses
            // the unit of the final-velocity element.
            var other = value as AccelDecelSection;

            if (other == null)
            {
                return false;
            }

            return Base.FinalVelocity.UnitTypeProvider.UnitType == other.Base.FinalVelocity.UnitTypeProvider.UnitType;
        }


        protected override void InheritingInnter(PreviousSectionData previousSectionData)
        {
            // The input type and the four values are copied only from a preceding section of this
            // same type; after any other section the current values are kept and only the
            // derivation below runs.
            if (previousSectionData.PreviousSection is AccelDecelSection)
            {
                var previous = (AccelDecelSection)previousSectionData.PreviousSection;
                Base.InputType.Type = previous.Base.InputType.Type;
                Base.Feed.StandardValue = previous.Base.Feed.StandardValue;
                Base.FinalVelocity.StandardValue = previous.Base.FinalVelocity.StandardValue;
                Base.Accel.StandardValue = previous.Base.Accel.StandardValue;
                Base.Time.StandardValue = previous.Base.Time.StandardValue;

            }

            //加速度、時間に依存する要素は強制的に値を上書きする
            if (Base.InputType.Type == AccelDecelSectionInputType.FinalVelocity)
            {
                // With v0 as the previous end speed, final velocity follows v = v0 + a·t; for
                // example v0 = 100, a = 500 and t = 0.2 give 200.
                Base.FinalVelocity.StandardValue = previousSectionData.EndSpeed + Base.Accel.StandardValue * Base.Time.StandardValue;
            }
            else if (Base.InputType.Type == AccelDecelSectionInputType.Feed)
            {
                // Feed is the distance under a linear speed ramp: time times the mean of start and
                // end speed. With v0 = 100, a = 500 and t = 0.2 the end speed is 200 and feed =
                // 0.2 × 300 / 2 = 30. When the input type is Acceleration, nothing is rederived.
                StandardValue v0 = previousSectionData.EndSpeed;
                StandardValue vd = previousSectionData.EndSpeed + Base.Accel.StandardValue * Base.Time.StandardValue;
                StandardValue t = Base.Time.StandardValue;
                Base.Feed.StandardValue = t * (vd + v0) / 2;
            }
        }

        protected override void OnChangedChildElementProperty(object sender, PropertyChangedEventArgs e)
        {
            // A change of input type only re-evaluates which elements are enabled; value and error
            // changes coming from a ValueProvider are both raised as section changes.
            if (e.PropertyName == "Type")
            {
                this.UpdateActivityState(s => s.ValueProvider.RefreshDisplayValue());
            }
            else if (sender is ValueProvider && e.PropertyName == "StandardValue")
            {
                OnSectionChanged(sender);
            }
            else if (sender is ValueProvider && e.PropertyName == "HasError")
            {
                OnSectionChanged(sender);
            }

        }

        public override bool EqualSerializeData(object value)
        {
            var sec = value as AccelDecelSection;
            if (sec == null)
            {
                return false;
            }

            // Equality needs both the shared section data and the Base category, which in turn
            // also compares its input type.
            return base.EqualSerializeData(value) && sec.Base.EqualSerializeData(Base);
        }

        [DataContract(Namespace = "")]
        public class BaseCategory : SectionCategory
        {
            [DataMember(Order = 1), MotionItemProperty(MotionItemType.InputType), CollectionTargetPropertyAttribute]
            public BaseInputType InputType { get; private set; }

            [DataMember(Order = 2), MotionItemProperty(MotionItemType.Feed), CollectionTargetPropertyAttribute]
            public SectionElement Feed { get; private set; }

            [DataMember(Order = 3), MotionItemProperty(MotionItemType.FinalVelocity), CollectionTargetPropertyAttribute]
            public SectionSpeedElement FinalVelocity { get; private set; }

            [DataMember(Order = 4), MotionItemProperty(MotionItemType.Acceleration), CollectionTargetPropertyAttribute]
            public SectionElement Accel { get; private set; }

            [DataMember(Order = 5), MotionItemProperty(MotionItemType.Time), CollectionTargetPropertyAttribute]
            public SectionElement Time { get; private set; }


            public override bool EqualSerializeData(object value)
            {
                var cat = value as BaseCategory;
                if (cat == null)
                {
                    return false;
                }

                // Besides the base comparison, the selected input type must match, because it
                // decides which element is enabled and required.
                return base.EqualSerializeData(value) && cat.InputType.EqualSerializeData(InputType);
            }

            [DataContract(Namespace = "")]
            public class BaseInputType : SectionInputType<AccelDecelSectionInputType>
            {
                //nop
            }

            /// <summary>
            /// Data contract deserialization does not run constructors, so the forwarding of
            /// InputType changes as a category-level InputType notification is attached here.
            /// </summary>
            [OnDeserialized]
            void OnDeserialized(StreamingContext context)
            {
                InputType.PropertyChanged += (s, e) => RaisePropertyChanged(nameof(InputType));
            }

        }
    }
}
