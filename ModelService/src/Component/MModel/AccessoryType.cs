using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 付属品の種類
    /// </summary>
    [DataContract(Namespace = "")]
    public enum AccessoryType
    {
        /// <summary>
        /// リアクトル
        /// </summary>
        [EnumMember]
        Reactor,
    }
}
