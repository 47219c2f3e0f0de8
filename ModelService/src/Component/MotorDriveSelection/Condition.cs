/*
 * One option of a filter group: its spec, display name, selection state and whether it can be
 * chosen; setting Value or IsEnabled goes through Set, whose change notice for Value
 * ConditionGroup turns into its own event.
 */
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// 絞り込み条件（選択肢）の1つ
    /// Value tells whether the option is selected.
    /// </summary>
    [DataContract(Namespace = "")]
    [KnownType(typeof(AutoSelectCondition))]
    public class Condition : SerializableObservableObject
    {
        /// <summary>
        /// ギヤの選択肢：他社製ギヤボックス
        /// </summary>
        public const string GearBoxByPartnerVendor = "GearBoxByPartnerVendor";

        /// <summary>
        /// The private fields are serialized under the public names Value and IsEnabled.
        /// </summary>
        [DataMember(Order = 3, Name = "Value")]
        private bool _value;

        [DataMember(Order = 4, Name = "IsEnabled")]
        private bool _isEnabled = true;

        public Condition(Specification spec, string name, bool value)
        {
            Spec = spec;
            Name = name;
            _value = value;
        }

        [DataMember(Order = 1)]
        public Specification Spec { get; private set; }

        /// <summary>
        /// 表示名
        /// </summary>
        [DataMember(Order = 2)]
        public string Name { get; private set; }

        public bool Value
        {
            get { return _value; }
            set { Set(ref _value, value); }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { Set(ref _isEnabled, value); }
        }

        /// <summary>
        /// Data contract deserialization skips field initializers, so without this the flag would
        /// start false when stored data has no IsEnabled.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            _isEnabled = true;
        }
    }
}
