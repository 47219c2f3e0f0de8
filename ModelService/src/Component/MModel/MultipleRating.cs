using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SyneRia;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 定格倍率
    /// </summary>
    [DataContract(Namespace = "")]
    public enum MultipleRating
    {
        /// <summary>
        /// Unknown is the default; the other members run from the lightest load to the heaviest.
        /// </summary>
        [EnumMember, EnumDefault]
        Unknown,
        /// <summary>
        /// 超軽負荷
        /// </summary>
        [EnumMember]SLD,
        /// <summary>
        /// 軽負荷
        /// </summary>
        [EnumMember]LD,
        /// <summary>
        /// 重負荷
        /// </summary>
        [EnumMember]ND,
        /// <summary>
        /// 超重負荷
        /// </summary>
        [EnumMember]HD,
    }
}
