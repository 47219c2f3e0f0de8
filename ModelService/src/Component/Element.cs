using System.Collections.Generic;
using System.Runtime.Serialization;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SyneRia;
using SyneRia.CustomAttribute;
using BrareTraService.MMvvmLight;
using ModelService.Component.InputSupport;
using ModelService.Component.Unit;
using ModelService.Component.UnitSetting;

namespace ModelService.Component
{
    /// <summary>
    /// 入力項目
    /// Holds the value (ValueProvider, in standard units), its display unit (UnitTypeProvider) and
    /// its valid ranges (ValidationProvider). The value provider converts with the selected unit
    /// and validates with the validation provider; both are wired again whenever one of the three
    /// changes and after loading.
    /// </summary>
    [DataContract(Namespace = "")]
    public class Element : SerializableObservableObject, IElementType, ISerializeDataEquatable, IElementHelp
    {
        [DataMember(Order = 2, Name = "Symbol")]
        private MStringBase _symbol;

        [DataMember(Order = 4, Name = "ValidationProvider")]
        private ValidationProvider _validationProvider;

        [DataMember(Order = 6, Name = "IsEnable")]
        private bool _isEnable = true;

        [DataMember(Order = 7, Name = "IsVisible")]
        private bool _isVisible = true;

        [DataMember(Order = 8, Name = "IsRequiredInput")]
        private bool _isRequiredInput = true;

        private string _captionDetail = string.Empty;

        private RelayCommand _inputSupportCommand;

        /// <summary>
        /// For serialization and subclasses read from data.
        /// </summary>
        public Element()
            : this(UnitUtility.UnitType.None)
        {
        }

        public Element(UnitUtility.UnitType unitType)
        {
            ValueProvider = new ValueProvider();
            UnitTypeProvider = new UnitTypeProvider(unitType);
            _validationProvider = new ValidationProvider();
            InitializeProvider();
        }

        /// <summary>
        /// 項目名
        /// </summary>
        [DataMember(Order = 1)]
        public string Caption { get; set; }

        /// <summary>
        /// The help page of the item, Help\&lt;culture&gt;\HELP_&lt;Caption&gt;.xaml: for example
        /// "HELP_MotorSideTeeth".
        /// </summary>
        public string HelpId => "HELP_" + Caption;

        public string HelpCaption => Caption;

        /// <summary>
        /// 記号
        /// </summary>
        public MString Symbol
        {
            get { return _symbol == null ? MString.Empty : MString.ToMString(_symbol); }
        }

        [DataMember(Order = 3), CollectionTargetProperty]
        public ValueProvider ValueProvider { get; private set; }

        public ValidationProvider ValidationProvider
        {
            get { return _validationProvider; }
            set { SetValidationProvider(value); }
        }

        [DataMember(Order = 5)]
        public UnitTypeProvider UnitTypeProvider { get; private set; }

        /// <summary>
        /// 慣性モーメント入力支援（ない項目はnull）
        /// </summary>
        [DataMember(Order = 9)]
        [NullableMember("慣性モーメント入力支援を持たない項目ではnullとしているため")]
        public InputSupportManager InputSupportManager { get; private set; }

        public bool IsEnable
        {
            get { return _isEnable; }
            set { Set(ref _isEnable, value); }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value); }
        }

        public bool IsRequiredInput
        {
            get { return _isRequiredInput; }
            set { Set(ref _isRequiredInput, value); }
        }

        /// <summary>
        /// 単位を選べない項目の単位表示（例: Hz）
        /// </summary>
        [DataMember(Order = 10)]
        public string StaticUnitText { get; set; }

        /// <summary>
        /// 項目名の補足
        /// </summary>
        public string CaptionDetail
        {
            get { return _captionDetail; }
            protected set { Set(ref _captionDetail, value); }
        }

        public StandardValue StandardValue
        {
            get { return ValueProvider.StandardValue; }
            set { ValueProvider.StandardValue = value; }
        }

        public bool HasError
        {
            get { return ValueProvider.HasError; }
        }

        /// <summary>
        /// Opens the inertia input support: the manager is started with this element's unit and
        /// sent to whoever shows the dialog; applying writes the total into this element.
        /// </summary>
        public RelayCommand InputSupportCommand
        {
            get
            {
                return _inputSupportCommand ?? (_inputSupportCommand = new RelayCommand(
                    () =>
                    {
                        InputSupportManager.OnInputSupportStarting(value => ValueProvider.DisplayValue = value, UnitTypeProvider.SelectedUnit.Text);
                        Messenger.Default.Send(InputSupportManager);
                    },
                    () => InputSupportManager != null));
            }
        }

        public bool IsUnitType(UnitUtility.UnitType unitType)
        {
            return UnitTypeProvider.UnitType == unitType;
        }

        /// <summary>
        /// The sum of the standard values of two elements.
        /// </summary>
        public static StandardValue operator +(Element left, Element right)
        {
            return left.StandardValue + right.StandardValue;
        }

        /// <summary>
        /// 標準値を選択中の単位での値に変換します。
        /// </summary>
        public decimal ConvertFromStandardValue(StandardValue value)
        {
            var unit = UnitTypeProvider.SelectedUnit;
            return unit != null ? unit.ConvertFromStandardValue(value) : value.Value;
        }

        /// <summary>
        /// Selects the unit that the given unit list has selected for this element's unit type.
        /// Unit types the list does not hold keep their unit.
        /// </summary>
        public void SetSelectedUnit(IEnumerable<UnitTypeAbs> unitList)
        {
            var unitType = unitList.GetUnitType(UnitTypeProvider.UnitType);
            if (unitType != null && unitType.SystemSelectedUnit != null)
            {
                UnitTypeProvider.SetSelectedUnit(unitType.SystemSelectedUnit.Text);
            }
        }

        /// <summary>
        /// Takes the unit and the value of the other element, and the shapes of its inertia input
        /// support. A value in error is taken as the text shown, so the error stays visible.
        /// </summary>
        public void UpdateValue(Element other)
        {
            if (other.UnitTypeProvider.SelectedUnit != null)
            {
                UnitTypeProvider.SetSelectedUnit(other.UnitTypeProvider.SelectedUnit.Text);
            }
            if (other.HasError)
            {
                ValueProvider.DisplayValue = other.ValueProvider.DisplayValue;
            }
            else
            {
                StandardValue = other.StandardValue;
                ValueProvider.Validate();
            }
            if (InputSupportManager != null && other.InputSupportManager != null)
            {
                InputSupportManager.UpdateValue(other.InputSupportManager);
            }
        }

        /// <summary>
        /// 検証情報を置き換え、再検証します。
        /// </summary>
        public void UpdateValidationInfoAndValidate(ElementValidationInfo src, ElementValidationInfo dst)
        {
            ValidationProvider.UpdateValidationInfo(src, dst);
            ValueProvider.Validate();
        }

        public virtual void UnregisterEvent()
        {
            UnitTypeProvider.PropertyChanged -= OnUnitTypeProviderPropertyChanged;
        }

        public virtual bool EqualSerializeData(object value)
        {
            var other = value as Element;
            return other != null
                && Caption == other.Caption
                && Symbol == other.Symbol
                && UnitTypeProvider.SelectedUnit?.Text == other.UnitTypeProvider.SelectedUnit?.Text
                && ValueProvider.EqualSerializeData(other.ValueProvider);
        }

        protected void SetValidationProvider(ValidationProvider validationProvider)
        {
            _validationProvider = validationProvider;
            ResetProvider();
        }

        /// <summary>
        /// Wires the value provider to the selected unit and the validation provider, then shows
        /// the standard value in the selected unit and validates it. On initialization a display
        /// text that was loaded is kept as it is.
        /// </summary>
        protected virtual void ResetProvider(bool round = true, bool isInitialize = false)
        {
            ValueProvider.Initialize(() => UnitTypeProvider.SelectedUnit, ValidationProvider.ValidationResult);
            ValidationProvider.SetUnitConvertInfo(() => UnitTypeProvider.SelectedUnit);
            if (!isInitialize || ValueProvider.DisplayValue == null)
            {
                ValueProvider.SetStandardValueToValue(round);
            }
            ValueProvider.Validate();
        }

        private void InitializeProvider()
        {
            ResetProvider(true, true);
            UnitTypeProvider.PropertyChanged += OnUnitTypeProviderPropertyChanged;
            UnitTypeProvider.RegisterRequestConvert(OnRequestConvert);
        }

        private void OnUnitTypeProviderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(UnitTypeProvider.SelectedUnit))
            {
                ResetProvider();
            }
        }

        /// <summary>
        /// A unit whose factor changed asks either to show the kept standard value anew, or to
        /// keep the shown value and work out the standard value again.
        /// </summary>
        private void OnRequestConvert(RequestConvertEventArgs e)
        {
            if (e.Source.ConvertDirection == UnitConvertDirection.StandardValueToValue)
            {
                ValueProvider.SetStandardValueToValue();
            }
            else
            {
                ValueProvider.SetValueToStandardValue();
            }
            ValueProvider.Validate();
        }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _isEnable = true;
            _isVisible = true;
            _isRequiredInput = true;
            _captionDetail = string.Empty;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            if (ValueProvider == null)
            {
                ValueProvider = new ValueProvider();
            }
            if (UnitTypeProvider == null)
            {
                UnitTypeProvider = new UnitTypeProvider(UnitUtility.UnitType.None);
            }
            if (_validationProvider == null)
            {
                _validationProvider = new ValidationProvider();
            }
            InitializeProvider();
        }
    }
}
