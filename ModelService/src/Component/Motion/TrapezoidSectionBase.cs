/*
 * An abstract trapezoid motion section holding the base, acceleration/deceleration and extension
 * categories. It computes auto-set values and keeps element enablement in line with the chosen
 * input types. UpdateSpeedRelatedCategory validates the inputs, runs CalcAutoSettingElement,
 * writes the result back and wraps it with the end speed, carrying errors through Either.
 * Assigning a base input type raises ChangedInputType, which the section answers by moving the
 * direction sign between Speed and Feed. That subscription, and the categories' InputType relays,
 * are attached after deserialization.
 */
using SyneRia.Core;
using ModelService.Calculation.Motion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using CustomAttribute = SyneRia.CustomAttribute;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// Carries the base input type from before and after an assignment. The two can be equal,
    /// because the setter raises the event on every set.
    /// </summary>
    public class TrapezoidInputTypeChangedEventArgs : EventArgs
    {
        public TrapezoidInputTypeChangedEventArgs(TrapezoidSectionInputType before, TrapezoidSectionInputType after)
        {
            this.Before = before;
            this.After = after;
        }

        public TrapezoidSectionInputType Before { get; }
        public TrapezoidSectionInputType After { get; }
    }

    [DataContract(Namespace = "")]
    public abstract class TrapezoidSectionBase : SectionAbs
    {
        #region プロパティ
        [DataMember(Order = 1)]
        [CustomAttribute.CollectionTargetPropertyAttribute]
        public BaseCategory Base { get; private set; }
        [DataMember(Order = 2)]
        [CustomAttribute.CollectionTargetPropertyAttribute]
        public AccelDecelCategory AccelDecel { get; private set; }
        [DataMember(Order = 3)]
        [CustomAttribute.CollectionTargetPropertyAttribute]
        public ExtensionCategory Extension { get; private set; }
        #endregion 

        #region Override
        [MotionItemProperty(MotionItemType.Type)]
        public override SectionType SectionType
        {
            get { return SectionType.Trapezoid; }
        }

        public override SyneRia.Core.Either<MotionCalcError, SpeedRelatedCategoryUpdateResult> UpdateSpeedRelatedCategory(Object sender, StandardValue v0, IDictionary<CalcSymbol, StandardValue> externalCalcValuesForSection, Boolean useDefaultSectionMode)
        {
            // The calculation is chained after validation of the calculation elements through
            // SelectMany; the validation value itself is not used further.
            var calcResult = SectionAbsHelper.IsValid(this.ElementsForCalc(sender))
                .SelectMany(
                    validElements => this.CalcAutoSettingElement(sender, v0),
                    (validElements, calcRes) => calcRes);

            // The auto-calculated items are written only on the success side. They are written
            // before SpeedRelatedElements are validated, so they stay written even if that later
            // check fails.
            calcResult.Fold(e => { }, r => this.UpdateAutoCalcItems(r, sender));

            // The final value pairs the calculated EndSpeed with the whole calculation result.
            return calcResult
                .SelectMany(
                    valiedRes => SectionAbsHelper.IsValid(SpeedRelatedElements),
                    (valiedRes, e) => new SpeedRelatedCategoryUpdateResult(valiedRes.EndSpeed, valiedRes));
        }

        public SyneRia.Core.Either<MotionCalcError, CalcValues> CalcAutoSettingElement(Object sender, StandardValue v0)
        {
            var calcValues = this.CreateCalcValues(v0, sender);
            // ConvertToCalcSign builds the sign candidates from the base input type. Each
            // candidate is passed to the subclass's Calculation, and one outcome is chosen by
            // First keyed on the error type cast to Int32.
            var signConversionedCalcValuesList = calcValues.ConvertToCalcSign(this.Base.InputType.Type);

            return signConversionedCalcValuesList
                    .Select(a => this.Calculation(a))
                    .First(e => (Int32)e.ErrorType);
        }

        #region template method
        /// <summary>
        /// By default, only the speed-related elements that WhereCalcElements selects take part in
        /// the calculation.
        /// </summary>
        protected virtual IEnumerable<SectionElement> ElementsForCalc(Object sender)
        {
            return SectionAbsHelper.WhereCalcElements(this.SpeedRelatedElements);
        }

        /// <summary>
        /// Subclasses supply the calculation for one sign candidate.
        /// </summary>
        abstract protected SyneRia.Core.Either<MotionCalcError, CalcValues> Calculation(CalcValues args);

        /// <summary>
        /// Builds its input from the same set ElementsForCalc returns, so overriding
        /// ElementsForCalc also changes what is calculated.
        /// </summary>
        protected virtual CalcValues CreateCalcValues(StandardValue v0, Object sender)
        {
            return SectionAbsHelper.CreateCalcValues(this.ElementsForCalc(sender), this.SectionType, v0);
        }
        #endregion

        /// <summary>
        /// Passes RefreshDisplayValue as the per-element action, for both base and acceleration
        /// elements.
        /// </summary>
        protected override void InitEnableState()
        {
            this.UpdateActivityBaseState(s => { s.ValueProvider.RefreshDisplayValue(); });
            this.UpdateActivityAccelDecelState(s => { s.ValueProvider.RefreshDisplayValue(); });
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Each base element is mapped to the input type in which it is the calculated value, and
        /// is enabled only when the current type differs. For example, with FeedSpeed, Time maps to
        /// FeedSpeed and is disabled, while Feed and Speed are enabled and required.
        /// </summary>
        protected void UpdateActivityBaseState(Action<SectionElement> action)
        {
            var newType = this.Base.InputType.Type;

            var dic = new Dictionary<SectionElement, TrapezoidSectionInputType>
            {
                {this.Base.Feed, TrapezoidSectionInputType.SpeedTime},
                {this.Base.Speed, TrapezoidSectionInputType.FeedTime},
                {this.Base.Time, TrapezoidSectionInputType.FeedSpeed}
            };

            SectionAbsHelper.UpdateEnableState(dic, option => newType != option,
            (element, isEnable) =>
            {
                element.IsEnable = isEnable;
                element.IsRequiredInput = isEnable;

                // When an element is disabled but still reports an error,
                // SetStandardValueToValue(true) is applied to it.
                if (!element.IsEnable && element.HasError)
                {
                    element.ValueProvider.SetStandardValueToValue(true);
                }
            },
            e => action(e));
        }

        /// <summary>
        /// Uses the opposite rule to the base state: an element is enabled when the current type
        /// equals its mapping. So Acceleration enables Accel and Decel, and Time enables AccelTime
        /// and DecelTime. Only IsEnable changes; required-input flags stay as they are.
        /// </summary>
        protected void UpdateActivityAccelDecelState(Action<SectionElement> action)
        {
            var newType = this.AccelDecel.InputType.Type;

            var dic = new Dictionary<SectionElement, TrapezoidSectionAccelDecelInputType>
            {
                {this.AccelDecel.Accel, TrapezoidSectionAccelDecelInputType.Acceleration},
                {this.AccelDecel.Decel, TrapezoidSectionAccelDecelInputType.Acceleration},
                {this.AccelDecel.AccelTime, TrapezoidSectionAccelDecelInputType.Time},
                {this.AccelDecel.DecelTime, TrapezoidSectionAccelDecelInputType.Time}
            };

            SectionAbsHelper.UpdateEnableState(dic, option => newType == option,
            (element, isEnable) =>
            {
                element.IsEnable = isEnable;
            },
            e => action(e));


        }

        #region 入力方式変更時のイベントハンドラ
        /// <summary>
        /// Passes the sender and arguments to the sign handling through InvokeDisableChangedEvent.
        /// </summary>
        private void OnChangedInputType(Object sender, TrapezoidInputTypeChangedEventArgs args)
        {
            this.InvokeDisableChangedEvent<Object, TrapezoidInputTypeChangedEventArgs>((s, a) => this._OnChangedInputType(s, a), sender, args);
        }

        /// <summary>
        /// 速度変更したら進行方向もそれに合わせて変更するメソッド(Base)。
        /// </summary>
        private void _OnChangedInputType(Object sender, TrapezoidInputTypeChangedEventArgs args)
        {
            // Only two transitions act. Leaving SpeedTime for FeedSpeed or FeedTime moves the sign
            // from Speed onto Feed and turns Speed's direction designation off. FeedSpeed to
            // SpeedTime moves the sign back and turns it on. Every other pair does nothing,
            // including FeedTime to SpeedTime and an unchanged type.
            var before = args.Before;
            var after = args.After;

            if (before == TrapezoidSectionInputType.SpeedTime && (after == TrapezoidSectionInputType.FeedSpeed || after == TrapezoidSectionInputType.FeedTime))
            {
                SignMovement(this.Base.Speed, this.Base.Feed);
                this.Base.Speed.EnableDirectionDesignation = false;
            }
            else if (before == TrapezoidSectionInputType.FeedSpeed && after == TrapezoidSectionInputType.SpeedTime)
            {
                // Feed is the source here, so Speed takes Feed's direction.
                SignMovement(this.Base.Feed, this.Base.Speed);
                this.Base.Speed.EnableDirectionDesignation = true;
            }
        }

        /// <summary>
        /// Makes src non-negative and multiplies dest by the same factor, so the direction passes
        /// from src to dest.
        /// </summary>
        private static void SignMovement(Element src, Element dest)
        {
            // The decimals are 1.0 and -1.0 (10 with scale 1). For example, src -50 and dest 200
            // give factor -1.0, ending with src 50 and dest -200. A src of 30 leaves both
            // unchanged, and a src of zero also takes -1.0.
            var sign = (src.StandardValue > 0 ? new decimal(10, 0, 0, false, 1) : new decimal(10, 0, 0, true, 1));

            src.StandardValue = sign * src.StandardValue;
            dest.StandardValue = sign * dest.StandardValue;
        }
        #endregion

        #region Object Override
        /// <summary>
        /// Returns false for anything that is not a TrapezoidSectionBase; otherwise it compares
        /// only the unit types of the two speeds.
        /// </summary>
        public override Boolean EqualSpeedRelatedUnitType(SectionAbs value)
        {
            var comparabledValue = value as TrapezoidSectionBase;

            return comparabledValue == null ? false : this.Base.Speed.UnitTypeProvider.UnitType == comparabledValue.Base.Speed.UnitTypeProvider.UnitType;
        }

        /// <summary>
        /// Requires the base data and all three categories to match; null or another type gives
        /// false.
        /// </summary>
        public override bool EqualSerializeData(Object value)
        {
            var comp = value as TrapezoidSectionBase;

            if (comp == null)
            {
                return false;
            }

            return base.EqualSerializeData(value) &&
                   comp.Base.EqualSerializeData(this.Base) &&
                   comp.Extension.EqualSerializeData(this.Extension) &&
                   comp.AccelDecel.EqualSerializeData(this.AccelDecel);
        }

        #endregion

        #endregion

        #region OnDeserialized

        /// <summary>
        /// The ChangedInputType event field is not serialized, so the sign handler is attached
        /// after each deserialization.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            this.Base.InputType.ChangedInputType += OnChangedInputType;
        }

        #endregion

        #region ネストクラス

        [DataContract(Namespace = "")]
        public class BaseCategory : SectionCategory
        {
            [DataContract(Namespace = "")]
            public class BaseInputType : SectionInputType<TrapezoidSectionInputType>
            {
                [field: NonSerialized]
                public event EventHandler<TrapezoidInputTypeChangedEventArgs> ChangedInputType;

                /// <summary>
                /// Records the old type, stores the new one, raises ChangedInputType with both, and
                /// only then raises PropertyChanged for Type. Listeners to PropertyChanged
                /// therefore see values the sign handler has already moved.
                /// </summary>
                public override TrapezoidSectionInputType Type
                {
                    set
                    {
                        var oldType = base.Type;
                        base.Type = value;

                        this.ChangedInputType?.Invoke(this, new TrapezoidInputTypeChangedEventArgs(oldType, base.Type));
                        this.RaisePropertyChanged("Type");
                    }
                    get
                    {
                        return base.Type;
                    }
                }
            }

            #region プロパティ
            [DataMember(Order = 1)]
            [MotionItemProperty(MotionItemType.InputType)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public BaseInputType InputType { get; private set; }
            [DataMember(Order = 2)]
            [MotionItemProperty(MotionItemType.Feed)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement Feed { get; private set; }
            [DataMember(Order = 3)]
            [MotionItemProperty(MotionItemType.Speed)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionDirectionSpeedElement Speed { get; private set; }
            [DataMember(Order = 4)]
            [MotionItemProperty(MotionItemType.Time)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement Time { get; private set; }
            [DataMember(Order = 5)]
            [MotionItemProperty(MotionItemType.Dwell)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement Dwell { get; private set;}
            #endregion

            #region Objectオーバーライド
            /// <summary>
            /// Compares the inherited data and the input type; null or another type gives false.
            /// </summary>
            public override bool EqualSerializeData(Object value)
            {
                var comp = value as BaseCategory;

                if (comp == null)
                {
                    return false;
                }

                return base.EqualSerializeData(value) &&
                       comp.InputType.EqualSerializeData(this.InputType);
            }
            #endregion

            #region OnDeserized

            /// <summary>
            /// Re-raises any PropertyChanged from the input type as InputType on the category,
            /// whichever property changed.
            /// </summary>
            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                this.InputType.PropertyChanged += (s, e) =>
                {
                    this.RaisePropertyChanged("InputType");
                };
            }

            #endregion
        }

        /// <summary>
        /// Holds the in-process speed change flag, which TrapezoidSection uses to choose its
        /// calculation and the visibility of its elements.
        /// </summary>
        [DataContract(Namespace = "")]
        public class ExtensionCategory : SectionCategory
        {
            #region プロパティ
            [DataMember(Order = 1)]
            [MotionItemProperty(MotionItemType.ProcessingChanged)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionBoolean InProcessSpeedChange { get;　private set;}
            #endregion

            #region Objectオーバーライド
            /// <summary>
            /// Compares the inherited data plus the InProcessSpeedChange value; null or another
            /// type gives false.
            /// </summary>
            public override bool EqualSerializeData(Object value)
            {
                var comp = value as ExtensionCategory;

                if (comp == null)
                {
                    return false;
                }

                return base.EqualSerializeData(value) &&
                       comp.InProcessSpeedChange.Value == this.InProcessSpeedChange.Value;
            }
            #endregion
        }

        /// <summary>
        /// Its input type chooses between acceleration values and times. That input-type class adds
        /// nothing to SectionInputType, so it raises no ChangedInputType.
        /// </summary>
        [DataContract(Namespace = "")]
        public class AccelDecelCategory : SectionCategory
        {
            [DataContract(Namespace = "")]
            public class AccelDecelInputType : SectionInputType<TrapezoidSectionAccelDecelInputType>
            {
            }

            #region プロパティ
            [DataMember(Order = 1)]
            [MotionItemProperty(MotionItemType.AccDecInputType)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public AccelDecelInputType InputType { get; private set; }
            [DataMember(Order = 2)]
            [MotionItemProperty(MotionItemType.AccelTime)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement AccelTime { get; private set; }
            [DataMember(Order = 3)]
            [MotionItemProperty(MotionItemType.DecelTime)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement DecelTime { get; private set; }
            [DataMember(Order = 4)]
            [MotionItemProperty(MotionItemType.Accel)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement Accel { get; private set; }
            [DataMember(Order = 5)]
            [MotionItemProperty(MotionItemType.Decel)]
            [CustomAttribute.CollectionTargetPropertyAttribute]
            public SectionElement Decel { get; private set; }
            #endregion

            #region Object
            /// <summary>
            /// Compares the inherited data and the input type; null or another type gives false.
            /// </summary>
            public override bool EqualSerializeData(Object value)
            {
                var comp = value as AccelDecelCategory;

                if (comp == null)
                {
                    return false;
                }

                return base.EqualSerializeData(value) &&
                       comp.InputType.EqualSerializeData(this.InputType);
            }
            #endregion

            #region OnDeserized

            /// <summary>
            /// Uses the same relay as BaseCategory: every input-type property change is re-raised
            /// as InputType.
            /// </summary>
            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                this.InputType.PropertyChanged += (s, e) =>
                {
                    this.RaisePropertyChanged("InputType");
                };
            }

            #endregion
        }
        #endregion
    }
}
