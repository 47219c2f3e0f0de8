/*
 * Describes a group's kind: its multi-axis type, the kind of converter parent it sits under, and
 * its axis count. Every boolean property is derived from Type or ParentType alone. Only AxisCount
 * can change after construction, and EqualSerializeData compares all three values.
 */
using System.Runtime.Serialization;
using BrareTraService.MMvvmLight;
using SyneRia;

namespace ModelService.Component.Project
{
    /// <summary>
    /// グループの種類（多軸の種類、親グループの種類、軸数）
    /// </summary>
    [DataContract(Namespace = "")]
    public class GroupCategory : SerializableObservableObject, ISerializeDataEquatable
    {
        /// <summary>
        /// Serialized under the name AxisCount. The AxisCount setter writes through Set on this
        /// field.
        /// </summary>
        [DataMember(Order = 3, Name = "AxisCount")]
        private int _axisCount;

        public GroupCategory(MultiAxisType type, ParentType parentType, int axisCount)
        {
            Type = type;
            ParentType = parentType;
            _axisCount = axisCount;
        }

        [DataMember(Order = 1)]
        public MultiAxisType Type { get; private set; }

        /// <summary>
        /// 親グループ（コンバーター）の種類。子グループでなければNone
        /// </summary>
        [DataMember(Order = 2)]
        public ParentType ParentType { get; private set; }

        /// <summary>
        /// 軸数
        /// </summary>
        public int AxisCount
        {
            get { return _axisCount; }
            set { Set(ref _axisCount, value); }
        }

        public string TypeName
        {
            get { return Type.ToString(); }
        }

        /// <summary>
        /// Only the multi-axis servo amplifier and the multi-axis drive unit count as multi-axis
        /// drives.
        /// </summary>
        public bool IsMultiAxisDrive
        {
            get { return Type == MultiAxisType.MultiAxisServoAmp || Type == MultiAxisType.MultiAxisDriveUnit; }
        }

        /// <summary>
        /// Includes the boost type, so IsBoostTypeSimpleConverter is the narrower test.
        /// </summary>
        public bool IsSimpleConverter
        {
            get { return Type == MultiAxisType.SimpleConverter || Type == MultiAxisType.BoostTypeSimpleConverter; }
        }

        public bool IsBoostTypeSimpleConverter
        {
            get { return Type == MultiAxisType.BoostTypeSimpleConverter; }
        }

        /// <summary>
        /// PowerRegenerationCommonConverter counts here, but it is not a parent group in
        /// IsParentGroup.
        /// </summary>
        public bool IsPowerRegenerationConverter
        {
            get { return Type == MultiAxisType.PowerRegenerationConverterJ5 || Type == MultiAxisType.PowerRegenerationCommonConverter; }
        }

        /// <summary>
        /// 子グループを持てる（コンバーターの）グループか
        /// </summary>
        public bool IsParentGroup
        {
            // These are the same three types that ParentTypeHelper maps to a non-None ParentType.
            get
            {
                return Type == MultiAxisType.PowerRegenerationConverterJ5
                    || Type == MultiAxisType.SimpleConverter
                    || Type == MultiAxisType.BoostTypeSimpleConverter;
            }
        }

        /// <summary>
        /// コンバーターの下にある子グループか
        /// </summary>
        public bool IsChildGroup
        {
            get { return ParentType != ParentType.None; }
        }

        /// <summary>
        /// Null, or any object that is not a GroupCategory, yields false.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            var other = value as GroupCategory;
            return other != null && Type == other.Type && ParentType == other.ParentType && AxisCount == other.AxisCount;
        }
    }
}
