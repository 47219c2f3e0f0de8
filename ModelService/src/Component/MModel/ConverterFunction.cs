/*
 * Lists the regeneration-related functions a drive can have. It is serialized by data contract
 * with an empty namespace, so each EnumMember is written under its member name.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// サーボアンプの再生運転機能
    /// </summary>
    [DataContract(Namespace = "")]
    public enum ConverterFunction
    {
        /// <summary>
        /// None marks a drive with none of the three functions. Because it comes first, it is also
        /// the zero and default value.
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// 共通母線回生機能
        /// </summary>
        [EnumMember]
        CommonBusRegeneration,
        /// <summary>
        /// 高調波抑制機能内蔵
        /// </summary>
        [EnumMember]
        HarmonicSuppression,
        /// <summary>
        /// 回生機能内蔵
        /// </summary>
        [EnumMember]
        PowerRegeneration,
    }
}
