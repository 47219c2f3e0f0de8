/*
 * Boost characteristic of a variable-voltage, variable-frequency drive or power supply: either
 * standard or large-capacity boost.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 可変電圧可変周波数（VVVF）駆動装置及び電源装置の特性
    /// </summary>
    [DataContract(Namespace = "")]
    public enum VfBoostType
    {
        /// <summary>
        /// Unknown carries EnumDefault and is the zero value, so an unset field reads as Unknown.
        /// </summary>
        [EnumMember, EnumDefault]
        Unknown,
        /// <summary>
        /// 標準ブースト
        /// </summary>
        [EnumMember]BoostStandard,
        /// <summary>
        /// 大容量ブースト
        /// </summary>
        [EnumMember]BoostBig,
    }
}
