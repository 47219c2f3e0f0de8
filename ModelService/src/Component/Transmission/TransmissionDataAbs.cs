using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;
using SyneRia;
using SyneRia.Extensions;
using ModelService.Component.Project;

namespace ModelService.Component.Transmission
{
    /// <summary>
    /// 伝達要素（モーターと負荷の間の1段）
    /// Read from the profile TransmissionMechanism\&lt;T&gt;\&lt;T&gt;.xml. Ratio is load-side speed
    /// over motor-side speed (1/5 for a 1:5 reduction); Inertia is the stage's own inertia seen
    /// from its motor side [kg·m²], LossTorque in N·m.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(MotorData))]
    [KnownType(typeof(CouplingData))]
    [KnownType(typeof(GearBoxData))]
    [KnownType(typeof(PulleyData))]
    [KnownType(typeof(SprocketData))]
    public abstract class TransmissionDataAbs : SerializableObservableObject, ISerializeDataEquatable
    {
        [DataMember(Order = 1)]
        public TransmissionType TransmissionType { get; private set; }

        /// <summary>
        /// 互換性確認で使用するバージョン
        /// </summary>
        public abstract AppVersion CompatibleVersion { get; }

        public abstract ElementLight Inertia { get; }

        public abstract ElementLight Ratio { get; }

        public abstract ElementLight Efficiency { get; }

        public abstract ElementLight LossTorque { get; }

        public bool HasError
        {
            get { return Elements.Any(e => e.HasError); }
        }

        /// <summary>
        /// 入力項目
        /// </summary>
        protected virtual IEnumerable<Element> Elements
        {
            get { return Enumerable.Empty<Element>(); }
        }

        /// <summary>
        /// Shows the inputs in the axis units and starts reporting changes of HasError.
        /// </summary>
        public void Initialize(MAxisSetting axisSetting)
        {
            foreach (var element in Elements)
            {
                element.SetSelectedUnit(axisSetting.AxisUnitList);
                element.ValueProvider.PropertyChanged -= OnElementValueChanged;
                element.ValueProvider.PropertyChanged += OnElementValueChanged;
            }
        }

        /// <summary>
        /// Takes the values of the other stage's inputs, input by input.
        /// </summary>
        public void UpdateValue(TransmissionDataAbs other)
        {
            foreach (var pair in Elements.Zip(other.Elements, (element, otherElement) => new { element, otherElement }))
            {
                pair.element.UpdateValue(pair.otherElement);
            }
        }

        public void UnregisterEvent()
        {
            foreach (var element in Elements)
            {
                element.ValueProvider.PropertyChanged -= OnElementValueChanged;
                element.UnregisterEvent();
            }
        }

        public virtual bool EqualSerializeData(object value)
        {
            var other = value as TransmissionDataAbs;
            return other != null
                && TransmissionType == other.TransmissionType
                && Elements.SequenceEqualSerializeData(other.Elements);
        }

        /// <summary>
        /// The standard value of an input, or the given value while the input has an error.
        /// </summary>
        protected static ElementLight ValueOrDefault(Element element, decimal defaultValue)
        {
            return new ElementLight(element.HasError ? new StandardValue(defaultValue) : element.StandardValue);
        }

        /// <summary>
        /// Reports a change of HasError, and a new standard value of an input under its own name.
        /// </summary>
        private void OnElementValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ValueProvider.HasError))
            {
                RaisePropertyChanged(nameof(HasError));
            }
            else if (e.PropertyName == nameof(ValueProvider.StandardValue))
            {
                RaisePropertyChanged(nameof(ValueProvider.StandardValue));
            }
        }
    }
}
