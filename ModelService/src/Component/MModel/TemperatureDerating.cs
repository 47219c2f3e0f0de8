/*
 * Selects the temperature condition, 50 °C or 40 °C, that derates the allowable load rate,
 * serialized by data contract.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 許容負荷率減損条件
    /// </summary>
    [DataContract(Namespace = "")]
    public enum TemperatureDerating
    {
            /// <summary>
            /// None is the zero value and means that no temperature derating applies.
            /// </summary>
            [EnumMember]
            None,
            /// <summary>
            /// 50℃
            /// </summary>
            [EnumMember]
            DegreeCelsius50,
            /// <summary>
            /// 40℃
            /// </summary>
            [EnumMember]
            DegreeCelsius40,
    }
}
