/*
 * A trapezoid section that chooses between two calculations by its in-process speed change flag.
 * It keeps the visibility and enabled state of its elements in line with that flag and with the
 * input types. Calculated results pass through ConvertToDisplaySign before the base class updates
 * the auto-calculated items. Change notifications from child elements are routed by sender and
 * property name to refresh display values, switch visibility or raise OnSectionChanged.
 */
using SyneRia.Core;
using ModelService.Calculation.Motion;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    [DataContract(Namespace = "")]
    public class TrapezoidSection : TrapezoidSectionBase
    {
        public override SectionType SectionType { get { return SectionType.Trapezoid; } }

        /// <summary>
        /// Returns 2 whenever in-process speed change is on, whatever the dwell. Otherwise it
        /// returns 4 when dwell is above zero, and 3 when dwell is zero or less.
        /// </summary>
        public override int Count
        {
            get
            {
                if (this.Extension.InProcessSpeedChange.Value)
                {
                    return 2;
                }
                else if (this.Base.Dwell.StandardValue.Value > 0)
                {
                    return 4;
                }
                else
                {
                    return 3;
                }
            }
        }

        protected override SyneRia.Core.Either<MotionCalcError, CalcValues> Calculation(CalcValues args)
        {
            return this.Extension.InProcessSpeedChange.Value ? ProcessSpeedChangeCalculation.Calculation(args) : TrapezoidCalculation.Calculation(args);
        }

        protected override void UpdateAutoCalcItemsInner(CalcValues result, object sender)
        {
            // Signs are stripped only on the display copy; the result passed in keeps its
            // calculation signs.
            var preDisplayResult = result.ConvertToDisplaySign(this.Base.InputType.Type);

            base.UpdateAutoCalcItemsInner(preDisplayResult, sender);
        }


        /// <summary>
        /// Copies only from a previous TrapezoidSection; any other kind of previous section leaves
        /// this one untouched.
        /// </summary>
        protected override void InheritingInnter(PreviousSectionData previousSectionData)
        {
            if (previousSectionData.PreviousSection is TrapezoidSection)
            {
                var previsuSection = (TrapezoidSection)previousSectionData.PreviousSection;

                // Input types are set before their values. Setting Base.InputType.Type can raise
                // ChangedInputType and move the sign between Speed and Feed. The copied values
                // assigned right after then overwrite whatever that handler moved.
                this.Base.InputType.Type = previsuSection.Base.InputType.Type;
                this.Base.Feed.StandardValue = previsuSection.Base.Feed.StandardValue;
                this.Base.Speed.StandardValue = previsuSection.Base.Speed.StandardValue;
                this.Base.Time.StandardValue = previsuSection.Base.Time.StandardValue;
                this.Base.Dwell.StandardValue = previsuSection.Base.Dwell.StandardValue;

                this.AccelDecel.InputType.Type = previsuSection.AccelDecel.InputType.Type;
                this.AccelDecel.Accel.StandardValue =  previsuSection.AccelDecel.Accel.StandardValue;
                this.AccelDecel.Decel.StandardValue =  previsuSection.AccelDecel.Decel.StandardValue;
                this.AccelDecel.AccelTime.StandardValue =  previsuSection.AccelDecel.AccelTime.StandardValue;
                this.AccelDecel.DecelTime.StandardValue =  previsuSection.AccelDecel.DecelTime.StandardValue;
            }
        }

        protected override void InitEnableState()
        {
            this.UpdateActivityBaseState(s => { s.ValueProvider.RefreshDisplayValue(); });
            this.UpdateActivityAccelDecelState(s => { s.ValueProvider.RefreshDisplayValue(); });

            // Runs after the refreshes, so the visibility of Dwell, Decel and DecelTime follows
            // the in-process speed change flag.
            this.SwitchInProcessSpeedChange();
        }

        private void SwitchInProcessSpeedChange()
        {
            // With in-process speed change on, Dwell, Decel and DecelTime are hidden, and the base
            // input type cannot be changed.
            bool enableDefault = !this.Extension.InProcessSpeedChange.Value;

            this.Base.Dwell.IsVisible = enableDefault;
            this.AccelDecel.Decel.IsVisible = enableDefault;
            this.AccelDecel.DecelTime.IsVisible = enableDefault;

            this.Base.InputType.IsEnabled = !this.Extension.InProcessSpeedChange.Value;
        }

        /// <summary>
        /// The branches are tested in order. A Value change from any sender reaches the third
        /// branch before the ValueProvider checks. Only the two InputType branches skip
        /// OnSectionChanged.
        /// </summary>
        protected override void OnChangedChildElementProperty(Object sender, PropertyChangedEventArgs e)
        {
            if (sender is TrapezoidSectionBase.BaseCategory && e.PropertyName == "InputType")
            {
                this.UpdateActivityBaseState(s => s.ValueProvider.RefreshDisplayValue());
            }
            else if (sender is TrapezoidSectionBase.AccelDecelCategory && e.PropertyName == "InputType")
            {
                this.UpdateActivityAccelDecelState(s => s.ValueProvider.RefreshDisplayValue());
            }
            else if (e.PropertyName == "Value")
            {
                // The visibility switch runs through InvokeDisableChangedEvent before the section
                // change is reported.
                this.InvokeDisableChangedEvent(() => SwitchInProcessSpeedChange());
                this.OnSectionChanged(sender);
            }
            else if (sender is ValueProvider && e.PropertyName == "StandardValue")
            {
                this.OnSectionChanged(sender);
            }
            else if (sender is ValueProvider && e.PropertyName == "HasError")
            {
                this.OnSectionChanged(sender);
            }
        }
    }
}
