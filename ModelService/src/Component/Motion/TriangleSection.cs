using ModelService.Calculation.Motion;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 三角モデル
    /// Section with feed, speed, time and dwell plus one acceleration side; speed ramps up and then
    /// straight down to zero, so the deceleration side always follows from the total time and is
    /// calculated, never entered.
    /// </summary>
    [DataContract(Namespace = "")]
    public class TriangleSection : TrapezoidSectionBase
    {
        public override SectionType SectionType { get { return SectionType.Triangle; } }

        /// <summary>
        /// 3 when dwell is positive, otherwise 2.
        /// </summary>
        public override int Count
        {
            get
            {
                return this.Base.Dwell.StandardValue.Value > 0 ? 3 : 2;
            }
        }

        protected override SyneRia.Core.Either<MotionCalcError, CalcValues> Calculation(CalcValues args)
        {
            return TriangleCalculation.Calculation(args);
        }

        protected override void UpdateAutoCalcItemsInner(CalcValues result, object sender)
        {
            // Results come back in calculation sign, so magnitudes are restored for display before
            // the base class writes them back.
            var preDisplayResult = result.ConvertToDisplaySign(this.Base.InputType.Type);

            base.UpdateAutoCalcItemsInner(preDisplayResult, sender);
        }

        /// <summary>
        /// Settings are copied only when the previous section is also a triangle.
        /// </summary>
        protected override void InheritingInnter(PreviousSectionData previousSectionData)
        {
            var previousSection = previousSectionData.PreviousSection as TriangleSection;
            if (previousSection != null)
            {
                // The input type is copied before the values, as in TrapezoidSection.
                this.Base.InputType.Type = previousSection.Base.InputType.Type;
                this.Base.Feed.StandardValue = previousSection.Base.Feed.StandardValue;
                this.Base.Speed.StandardValue = previousSection.Base.Speed.StandardValue;
                this.Base.Time.StandardValue = previousSection.Base.Time.StandardValue;
                this.Base.Dwell.StandardValue = previousSection.Base.Dwell.StandardValue;

                this.AccelDecel.InputType.Type = previousSection.AccelDecel.InputType.Type;
                this.AccelDecel.Accel.StandardValue = previousSection.AccelDecel.Accel.StandardValue;
                this.AccelDecel.AccelTime.StandardValue = previousSection.AccelDecel.AccelTime.StandardValue;
            }
        }

        protected override void InitEnableState()
        {
            this.UpdateActivityBaseState(s => { s.ValueProvider.RefreshDisplayValue(); });
            this.UpdateActivityAccelState(s => { s.ValueProvider.RefreshDisplayValue(); });
        }

        /// <summary>
        /// Accel is enabled only in Acceleration mode and AccelTime only in Time mode; Decel and
        /// DecelTime are always calculated.
        /// </summary>
        private void UpdateActivityAccelState(Action<SectionElement> action)
        {
            var newType = this.AccelDecel.InputType.Type;

            var dic = new Dictionary<SectionElement, TrapezoidSectionAccelDecelInputType>
            {
                {this.AccelDecel.Accel, TrapezoidSectionAccelDecelInputType.Acceleration},
                {this.AccelDecel.AccelTime, TrapezoidSectionAccelDecelInputType.Time},
            };

            SectionAbsHelper.UpdateEnableState(dic, option => newType == option,
            (element, isEnable) =>
            {
                element.IsEnable = isEnable;
            },
            e => action(e));

            this.AccelDecel.Decel.IsEnable = false;
            this.AccelDecel.DecelTime.IsEnable = false;
        }

        protected override void OnChangedChildElementProperty(Object sender, PropertyChangedEventArgs e)
        {
            if (sender is TrapezoidSectionBase.BaseCategory && e.PropertyName == "InputType")
            {
                this.UpdateActivityBaseState(s => s.ValueProvider.RefreshDisplayValue());
            }
            else if (sender is TrapezoidSectionBase.AccelDecelCategory && e.PropertyName == "InputType")
            {
                this.UpdateActivityAccelState(s => s.ValueProvider.RefreshDisplayValue());
            }
            else if (sender is ValueProvider && (e.PropertyName == "StandardValue" || e.PropertyName == "HasError"))
            {
                this.OnSectionChanged(sender);
            }
        }
    }
}
