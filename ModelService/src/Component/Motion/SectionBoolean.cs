/*
 * A serializable bool flag for section settings. Value raises PropertyChanged on every assignment,
 * even when the value is unchanged, while IsEnabled is a plain property that raises nothing.
 */
using BrareTraService.MMvvmLight;
using System.Runtime.Serialization;

namespace ModelService.Component.Motion
{
    /// <summary>
    /// 配置系で使用するbool値保持クラス
    /// </summary>
    [DataContract(Namespace = "")]
    public class SectionBoolean : SerializableObservableObject
    {
        [DataMember(Order = 1, Name = "Value")]
        bool _value;

        public bool Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        [DataMember(Order = 2)]
        public bool IsEnabled { get; set; }
    }
}
