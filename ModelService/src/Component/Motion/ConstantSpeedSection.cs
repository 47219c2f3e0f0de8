/*
 * Models a constant-speed section whose only own input is a time element in its Base category.
 * Speed-related updates follow the same chain as the other sections: validate the calculation
 * elements, build CalcValues from the start speed v0, run ConstantSpeedSectionCalculation, and
 * write a successful result back through UpdateAutoCalcItems. There is no input-type selector, so
 * no enable state is switched. Inheriting from a preceding constant-speed section copies only its
 * time.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using SyneRia;
using SyneRia.Core;
using SyneRia.CustomAttribute;
using ModelService.Calculation.Motion;
using System.ComponentModel;

namespace ModelService.Component.Motion
{

    [DataContract(Namespace = "")]
    public class ConstantSpeedSection : SectionAbs
    {
        [DataMember(Order = 1), CollectionTargetPropertyAttribute]
        public BaseCategory Base { get; private set; }

        [MotionItemProperty(MotionItemType.Type)]
        public override SectionType SectionType
        {
            get { return Motion.SectionType.ConstantSpeed; }
        }

        /// <summary>
        /// Time is copied only when the preceding section is also constant speed; otherwise the
        /// section keeps its own time, and nothing is derived from the previous end speed.
        /// </summary>
        protected override void InheritingInnter(PreviousSectionData previousSectionData)
        {
            if (previousSectionData.PreviousSection is ConstantSpeedSection)
            {
                var previous = (ConstantSpeedSection)previousSectionData.PreviousSection;
                Base.Time.StandardValue = previous.Base.Time.StandardValue;
            }
        }

        /// <summary>
        /// Left empty because the Base category has no input type that would switch elements on or
        /// off.
        /// </summary>
        protected override void InitEnableState()
        {
        }

        /// <summary>
        /// Errors from validation or calculation are returned as the Left MotionCalcError without
        /// touching any element. Only a successful result is written back, and the final check over
        /// all SpeedRelatedElements can still turn that success into an error.
        /// </summary>
        public override Either<MotionCalcError, SpeedRelatedCategoryUpdateResult> UpdateSpeedRelatedCategory(object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection, bool useDefaultSectionMode)
        {
            var targetElement = SectionAbsHelper.WhereCalcElements(SpeedRelatedElements);
            var result =
                SectionAbsHelper.IsValid(targetElement)
                    .SelectMany(validElements => Either.Right<MotionCalcError, CalcValues>(SectionAbsHelper.CreateCalcValues(validElements, SectionType, v0)), (validElements, args) => new { validElements, args })
                    .SelectMany(a => ConstantSpeedSectionCalculation.Calculation(a.args), (a, calcRes) => calcRes);

            result.Fold(
                e => { },
                r => UpdateAutoCalcItems(r, sender)
                );

            return result.SelectMany(valiedRes => SectionAbsHelper.IsValid(SpeedRelatedElements), (valiedRes, e) => new SpeedRelatedCategoryUpdateResult(valiedRes.EndSpeed, valiedRes));
        }

        /// <summary>
        /// Unlike the acceleration section there is no "Type" case; value and error changes from a
        /// ValueProvider both raise a section change.
        /// </summary>
        protected override void OnChangedChildElementProperty(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ValueProvider && e.PropertyName == "StandardValue")
            {
                OnSectionChanged(sender);
            }
            else if (sender is ValueProvider && e.PropertyName == "HasError")
            {
                OnSectionChanged(sender);
            }
        }

        /// <summary>
        /// Returning true for every argument, including other section kinds, means a constant-speed
        /// section never reports a unit mismatch.
        /// </summary>
        public override bool EqualSpeedRelatedUnitType(SectionAbs value)
        {
            // コンスタントセクションは単位は常に ㎜/s
            // 他のセクションは、ユニット毎に参照している単位系 度/s の影響で ㎜/sから変更される
            return true;
        }

        public override bool EqualSerializeData(object value)
        {
            var sec = value as ConstantSpeedSection;
            if (sec == null)
            {
                return false;
            }

            // Requires the other object to be a ConstantSpeedSection, and both the shared section
            // data and the Base category to match.
            return base.EqualSerializeData(value) && sec.Base.EqualSerializeData(Base);
        }

        [DataContract(Namespace = "")]
        public class BaseCategory : SectionCategory
        {
            [DataMember(Order = 1), MotionItemProperty(MotionItemType.Time), CollectionTargetPropertyAttribute]
            public SectionElement Time { get; private set; }
        }
    }
}
