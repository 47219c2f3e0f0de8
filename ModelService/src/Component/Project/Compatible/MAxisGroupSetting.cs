/*
 * Describes an axis group as a data contract, serializing its id, sort order, name, power supply,
 * regenerative option, unit list, drive temperature and altitude choices and common-bus type in
 * orders 1 to 9. The contract namespace is the one the data contract serializer derives by default
 * for ModelService.Component.Project, so the serialized form carries that namespace rather than
 * this class's own.
 */
using ModelService.Component;
using ModelService.Component.Mechanism;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Unit;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ModelService.Component.Project.Compatible
{
    /// <summary>
    /// 軸グループ情報格納クラス
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ModelService.Component.Project")]
    internal class MAxisGroupSetting
    {
        #region フィールド

        #region 保存対象

        #endregion

        #endregion

        #region プロパティ
        #region 保存対象

        /// <summary>
        /// The private setter leaves outside code able only to read the id.
        /// </summary>
        [DataMember(Order = 1)]
        public int GroupId { get; private set; }

        /// <summary>
        /// 表示順
        /// </summary>
        [DataMember(Order = 2)]
        public int SortOrder { get; set; }


        [DataMember(Order = 3)] public string GroupName { get; set; }

        /// <summary>
        /// 適用允許限界
        /// </summary>
        [DataMember(Order = 4, Name = nameof(PowerSupply))]
        public PowerSupply PowerSupply { get; private set; }
        /// <summary>
        /// 適用再生オプション
        /// </summary>
        [DataMember(Order = 5)]
        public RegenerativeOptionSetting RegenerativeOptionSetting { get; private set; }

        /// <summary>
        /// Marked IgnoreDataMember and getter-only, so it is neither written nor read back; only
        /// GroupUnitList at order 6 is stored.
        /// </summary>
        [IgnoreDataMember]
        public IEnumerable<UnitTypeAbs> ProjectUnitList { get; }
        /// <summary>
        /// 単位系リスト
        /// </summary>
        [DataMember(Order = 6)]
        public IEnumerable<UnitTypeAbs> GroupUnitList { get; private set; }

        /// <summary>
        /// 温度選択肢
        /// </summary>
        [DataMember(Order = 7)]
        public SingleSelectionComboBoxGroup DriveTemperature { get; private set; }

        /// <summary>
        /// 標高選択肢
        /// </summary>
        [DataMember(Order = 8)]
        public SingleSelectionComboBoxGroup DriveAltitude { get; private set; }

        /// <summary>
        /// 共通バス/システム種別
        /// </summary>
        [DataMember(Order = 9)]
        public CommonBusType CommonBusType { get; private set; }

        #endregion
        #endregion

    }


}
