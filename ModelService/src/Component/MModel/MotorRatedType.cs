/*
 * States whether a motor's rating is given as a frequency in Hz or as a synchronous speed in rpm.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using SyneRia;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// 定格タイプ
    /// </summary>
    public enum MotorRatedType
    {
        /// <summary>
        /// Unknown is the member marked EnumDefault and is also the zero value.
        /// </summary>
        [EnumMember, EnumDefault]
        Unknown,
        /// <summary>
        /// 周波数指定（Hz）
        /// </summary>
        [EnumMember]
        Hz,
        /// <summary>
        /// 同期速度指定（rpm）
        /// </summary>
        [EnumMember]
        Rpm,
    }
}
