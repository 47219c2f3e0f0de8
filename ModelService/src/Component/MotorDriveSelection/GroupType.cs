/*
 * Tells which group a view model belongs to. It is serialized by data contract, with every member
 * marked EnumMember.
 */
using System.Runtime.Serialization;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// どのグループのvmで使用しているか
    /// </summary>
    [DataContract]
    public enum GroupType
    {
        /// <summary>
        /// None is the zero value.
        /// </summary>
        [EnumMember]
        None,
        [EnumMember]
        Common,
        [EnumMember]
        Servo,
        [EnumMember]
        Inverter,
        [EnumMember]
        SensorLess,
        [EnumMember]
        General,
    }
}
