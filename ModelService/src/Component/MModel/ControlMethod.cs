using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GalaSoft.MvvmLight;
using SyneRia.Core;

namespace ModelService.Component.MModel
{
    /// <summary>
    /// ドライブのコントロールメソッド(制御方式)
    /// </summary>
    [DataContract(Namespace = "")]
    public enum ControlMethod
    {
        /// <summary>
        /// Unknown is marked as the default, so it applies when no control method is set; it is the
        /// first member and so has the value zero.
        /// </summary>
        [EnumMember, EnumDefault] Unknown,
        /// <summary> V/F制御（8P 中型） </summary>
        [EnumMember] VFControlConstant,
        /// <summary> V/F制御（変トルク　ポンプ・ファン用） </summary>
        [EnumMember] VFControlVariable,
        /// <summary> 磁束ベクトル制御（FR-F700） </summary>
        [EnumMember] AdvancedMagneticFluxVectorControl,
        /// <summary>
        /// These members carry no description, so tell them apart by name only; all are serialized
        /// by name as data contract members.
        /// </summary>
        [EnumMember] RealSensorlessVectorControl,
        /// <summary> トルクベクトル制御（8P 中型） </summary>
        [EnumMember] VectorControl,
        /// <summary>
        /// The PM members are grouped together, and new members must go at the end to keep the
        /// positions of saved numeric values.
        /// </summary>
        [EnumMember] PMMotorControl,
        [EnumMember] PMSensorlessVectorControlSync,
        [EnumMember] PMSensorlessVectorControlHigh,
        /// <summary> 磁束ベクトル制御 [V/F高性能モード][1.016G]</summary>
        [EnumMember] SynRMMagneticFluxVectorControl,
    }
}
