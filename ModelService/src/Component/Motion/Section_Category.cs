/*
 * Defines the building blocks of a section: categories that group elements and have a shared
 * folding state, the section element with its calculation symbol and mechanism-dependent caption,
 * and speed elements whose validation range and caption follow the selected unit. After
 * deserialization, the elements rebuild their validation rules so that checks apply only while the
 * element is enabled. A speed element re-runs this setup whenever its SelectedUnit changes. The
 * direction variant also accepts the negated range, so a speed can be entered in either direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SyneRia;
using SyneRia.Extensions;
using BrareTraService.MMvvmLight;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// セクション項目のカテゴリ
    /// セクションをまとめあげる最小単位
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "")]
    [KnownType(typeof(LoadCategory))]
    [KnownType(typeof(StartConditionSection.BaseCategory))]
    [KnownType(typeof(AccelDecelSection.BaseCategory))]
    [KnownType(typeof(ConstantSpeedSection.BaseCategory))]
    [KnownType(typeof(TrapezoidSectionBase.BaseCategory))]
    [KnownType(typeof(TrapezoidSectionBase.AccelDecelCategory))]
    [KnownType(typeof(TrapezoidSectionBase.ExtensionCategory))]
    [KnownType(typeof(SectionElement))]
    public class SectionCategory : SerializableObservableObject, ISerializeDataEquatable
    {
        /// <summary>
        /// Loaded from ApplicationInfo on first use and then shared by every category instance.
        /// </summary>
        private static SectionCategoryExpandedStates _expandedStates;

        [DataMember(Order = 101)]
        public string Caption { get; protected set; }

        private static SectionCategoryExpandedStates ExpandedStates
            => _expandedStates ?? (_expandedStates = ApplicationInfo.SectionCategoryExpandedStates);

        /// <summary>
        /// Looked up by the runtime class name, so all categories of the same class share one
        /// folding state, and a class with no stored entry makes the getter throw.
        /// </summary>
        public SectionCategoryExpandedState ExpandedState {
            get {
                return ExpandedStates.Get(this.GetType().Name);
            }
        }

        /// <summary>
        /// Recomputed on every access from the category's SectionElement child properties.
        /// </summary>
        IEnumerable<SectionElement> Elements
            => this.GetChildPropertyValues<SectionElement>();

        public virtual bool EqualSerializeData(object value)
        {
            var another = value as SectionCategory;
            if (another == null) {
                return false;
            }

            // Categories are equal when their elements match pairwise, in order, by serialized
            // data.
            return another.Elements.SequenceEqual(this.Elements, SerializeDataEqualityComparer.Defualt);
        }

        public SectionCategory()
        {
        }
    }

    [DataContract(Namespace = "")]
    public class SectionElement : Element
    {
        [DataMember(Order = 30)]
        public string GroupCaption { get; private set; }

        /// <summary>
        /// 計算要素で、かつ計算対象のうちどれか
        /// </summary>
        [DataMember(Order = 31)]
        public CalcSymbol CalcItem { get; private set; }

        private Component.Mechanism.MechanismType _mechanismType;
        public Component.Mechanism.MechanismType MechanismType
        {
            get
            {
                return _mechanismType;
            }
            // Changing the mechanism refreshes the caption detail straight away.
            set
            {
                Set(ref _mechanismType, value);
                UpdateCaptionDetail();
            }
        }

        /// <summary>
        /// When set, errors left after a provider reset are cleared, so the element shows no error
        /// state.
        /// </summary>
        public bool IgnoreErrorMode { get; set; } = false;

        protected override void ResetProvider(bool round = true, bool isInitialize = false)
        {
            base.ResetProvider(round, isInitialize);

            if (IgnoreErrorMode && HasError) {
                this.ValueProvider.ClearError();
            }
        }

        public bool HasMismatchValue
        {
            get
            {
                // True when formatting the current standard value again gives a different string
                // from what is shown, for example when the shown text was typed with more digits
                // than the display keeps.
                return this.ValueProvider.ToDisplayValue(this.ValueProvider.StandardValue, true)
                        != this.ValueProvider.DisplayValue;
            }
        }

        protected virtual void UpdateCaptionDetail()
        {
            // Only crank mechanisms with one of these symbols get the end-of-machine note; in
            // every other case CaptionDetail is left as it was.
            if (MechanismType == Component.Mechanism.MechanismType.Crank) {
                switch (this.Symbol.MainSymbol) {
                    case "l0":
                    case "l":
                    case "a":
                    case "asa":
                    case "asd":
                        CaptionDetail =
                            BrareTraService.Localization.TranslateKeyFormter.ConvertArgumentFormat(
                                "({0})", BrareTraService.Localization.TranslateKeyFormter.ToTransOption("CrankEndOfMachine"));
                        break;
                }
            }
        }

        /// <summary>
        /// Gives GroupCaption and CalcItem defaults before data is read, because the data contract
        /// serializer does not run constructors; if the data lacks these members, they stay empty
        /// and None.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing(StreamingContext context)
        {
            GroupCaption = string.Empty;
            CalcItem = CalcSymbol.None;
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Binds each validation's condition to this element's IsEnable, so disabled elements
            // are not validated.
            if (this.ValidationProvider.HasValidations) {
                foreach (ElementValidationInfo i in this.ValidationProvider.Validations) {
                    i.EnableValidationConditions = () => IsEnable;
                }
            }
        }
    }

    [DataContract(Namespace = "")]
    public class SectionSpeedElement : SectionElement
    {
        [DataContract(Namespace = "")]
        protected struct ValueRange
        {
            [DataMember(Order = 1)]
            public int DecimalPointPosition { get; set; }
            [DataMember(Order = 2)]
            public decimal Min { get; set; }
            [DataMember(Order = 3)]
            public decimal Max { get; set; }
        }

        /// <summary>
        /// The range comes from the serialized data under the name ValueRange and is the source of
        /// the display scale and the validation limits.
        /// </summary>
        [DataMember(Order = 40, Name = "ValueRange")]
        ValueRange DefaultValueRange { get; set; }

        public override void UnregisterEvent()
        {
            base.UnregisterEvent();
            // Detaches the SelectedUnit handler added in OnDeserialized.
            this.UnitTypeProvider.PropertyChanged -= OnPropertyChanged;
        }

        /// <summary>
        /// Caption first, then validation; both depend on the current unit and mechanism.
        /// </summary>
        protected void Update()
        {
            UpdateCaptionDetail();
            UpdateValidationInfoAndValidate();
        }

        void UpdateValidationInfoAndValidate()
        {
            ValueRange range = this.DefaultValueRange;

            // The display precision is set from the range before the new validation provider
            // replaces the old one.
            this.ValueProvider.DisplayDecimalScale = range.DecimalPointPosition;
            var p = new ValidationProvider(CreateElementValidationInfo(range));
            SetValidationProvider(p);
        }

        protected virtual ElementValidationInfo CreateElementValidationInfo(ValueRange range)
        {
            return new ElementValidationInfo(range.Min, range.Max)
            {
                EnableValidationConditions = () => IsEnable
            };
        }

        protected override void UpdateCaptionDetail()
        {
            // A selected unit of type MotionUnitBase takes priority; otherwise crank mechanisms
            // get the end-of-machine note for any symbol; otherwise the detail is cleared.
            var m = this.UnitTypeProvider.SelectedUnit as MotionUnitBase;
            if (m != null) {
                CaptionDetail =
                    BrareTraService.Localization.TranslateKeyFormter.ConvertArgumentFormat(
                        "({0})", BrareTraService.Localization.TranslateKeyFormter.ToTransOption(m.CaptionDetail));
            }
            else if (MechanismType == Component.Mechanism.MechanismType.Crank) {
                CaptionDetail =
                    BrareTraService.Localization.TranslateKeyFormter.ConvertArgumentFormat(
                        "({0})", BrareTraService.Localization.TranslateKeyFormter.ToTransOption("CrankEndOfMachine"));
            }
            else {
                CaptionDetail = string.Empty;
            }
        }

        [OnDeserialized]
        void OnDeserialized(StreamingContext context)
        {
            // Builds caption and validation from the deserialized range, then listens for unit
            // changes so they are rebuilt later.
            this.Update();
            this.UnitTypeProvider.PropertyChanged += OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedUnit") {
                Update();
            }
        }

        public override bool EqualSerializeData(object value)
        {
            var another = value as Element;
            if (another == null)
            {
                return false;
            }

            // Each value is formatted with both providers so that a difference in provider
            // formatting, not only in value, makes the elements unequal.
            string currentDisplayValue = this.ValueProvider?.ToDisplayValue(this.StandardValue, true);
            string currentDispayValueForAnother = this.ValueProvider?.ToDisplayValue(another.StandardValue, true);

            string anotherDisplayValue = another.ValueProvider?.ToDisplayValue(this.StandardValue, true);
            string anotherDispayValueForAnother = another.ValueProvider?.ToDisplayValue(another.StandardValue, true);

            // Captions and standard values must match. If either side has an error, the raw
            // display strings are compared; otherwise each provider must format both values the
            // same way.
            bool r = this.Caption == another.Caption
                && this.StandardValue == another.StandardValue
                && (this.ValueProvider.HasError || another.ValueProvider.HasError ?
                        this.ValueProvider.DisplayValue == another.ValueProvider.DisplayValue
                        : (currentDisplayValue == currentDispayValueForAnother
                            && anotherDisplayValue == anotherDispayValueForAnother));

            return r;
        }
    }

    [DataContract(Namespace = "")]
    public class SectionDirectionSpeedElement : SectionSpeedElement
    {
        public bool EnableDirectionDesignation
        {
            get
            {
                return _enableDirectionDesignation;
            }
            set
            {
                _enableDirectionDesignation = value;
                // Re-running Update swaps the validation info between the plain and the
                // direction-aware kind.
                this.Update();
            }
        }

        [DataMember(Order = 50, Name = "EnableDirectionDesignation")]
        bool _enableDirectionDesignation = false;

        /// <summary>
        /// With direction designation on, the range also accepts negated values.
        /// </summary>
        protected override ElementValidationInfo CreateElementValidationInfo(ValueRange range)
        {
            return this.EnableDirectionDesignation ?
                new DirectionElementValidationInfo(range.Min, range.Max)
                {
                    EnableValidationConditions = () => IsEnable
                } :
                new ElementValidationInfo(range.Min, range.Max)
                {
                    EnableValidationConditions = () => IsEnable
                };
        }
    }

    /// <summary>
    /// Serialized under the contract name Validation.
    /// </summary>
    [DataContract(Namespace = "", Name = "Validation")]
    public class DirectionElementValidationInfo : ElementValidationInfo
    {
        public DirectionElementValidationInfo(decimal min, decimal max, string unit = null)
            : base(min, max, unit)
        {
        }

        /// <summary>
        /// Values outside both accepted ranges give a direction range error; values inside either
        /// one give the empty message.
        /// </summary>
        protected override BrareTra.Input.IErrorMessage ValidationResultDecimal(decimal displayValue)
        {
            if (!InRange(displayValue)) {
                return new BrareTra.Input.DirectionRangeErrorMessage(this.MinValue, this.MaxValue);
            }

            return BrareTra.Input.ErrorMessage.Empty;
        }

        bool InRange(decimal value)
        {
            // Accepts [Min, Max] or its mirror [-Max, -Min]; with Min 1 and Max 10, -5 passes
            // because -10 <= -5 <= -1, while 0 fails both checks.
            if (this.MinValue <= value && value <= this.MaxValue) {
                return true;
            }
            else if (-1.0M * this.MaxValue <= value && value <= -1.0M * this.MinValue) {
                return true;
            }

            return false;
        }
    }
}
