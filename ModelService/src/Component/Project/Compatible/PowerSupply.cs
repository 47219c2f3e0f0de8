/*
 * Holds a system type, a voltage condition group and an axis count as a data contract under
 * ModelService.Component.Project's default serializer namespace.
 */
using ModelService.Component;
using ModelService.Component.MotorDriveSelection;
using System.Runtime.Serialization;

namespace ModelService.Component.Project.Compatible
{
    /// <summary>
    /// 適用允許限界情報格納クラス
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ModelService.Component.Project")]
    internal class PowerSupply
    {
        #region フィールド

        #endregion

        #region プロパティ
        #region 保存対象
        /// <summary>
        /// システム種別
        /// </summary>
        [DataMember(Order = 1)]
        public MultiAxisType SystemType { get; private set; }

        [DataMember(Order = 2)]
        public ConditionGroup Voltage { get; private set; }


        /// <summary>
        /// Stored under the element name _axisCount rather than under the property name.
        /// </summary>
        [DataMember(Order = 3, Name = "_axisCount")]
        public int AxisCount { get; private set; }
        #endregion
        #endregion
    }
}
