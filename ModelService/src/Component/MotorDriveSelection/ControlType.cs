using GalaSoft.MvvmLight;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using SyneRia;

namespace ModelService.Component.MotorDriveSelection
{
    /// <summary>
    /// UI状態の保存で使用したいコントロールの種類
    /// </summary>
    [DataContract]
    public enum ControlType
    {
        /// <summary>
        /// None means no control type is set; every member is serialized by name as a data contract
        /// member.
        /// </summary>
        [EnumMember]
        None,
        /// <summary>
        /// チェックボックス
        /// </summary>
        [EnumMember]
        CheckBox,
        /// <summary>
        /// コンボボックス
        /// </summary>
        [EnumMember]
        ComboBox,
        /// <summary>
        /// ラジオボタン
        /// </summary>
        [EnumMember]
        RadioButton,
        /// <summary>
        /// 単一コンボボックス
        /// </summary>
        [EnumMember]
        SingleComboBox,
        /// <summary>
        /// スライダー
        /// </summary>
        [EnumMember]
        Slider,
        /// <summary>回生系オプション</summary>
        [EnumMember]
        RegenerativeOption,
        /// <summary>
        /// Has no description; by its name it shows a recommended value or a single combo box.
        /// </summary>
        [EnumMember]
        RecommendedOrSingleComboBox,
        /// <summary>
        /// 可変電圧用テキストボックス
        /// </summary>
        [EnumMember]
        VoltageRangeTextBoxForFRXC,
        /// <summary>
        /// ドライブ種類
        /// </summary>
        [EnumMember] DriveType,
        /// <summary>
        /// ドライバ
        /// </summary>
        [EnumMember] Driver,
        /// <summary>
        /// ギヤ形状選択
        /// </summary>
        [EnumMember] GearShapeSelection,
        /// <summary>
        /// 定格電圧
        /// </summary>
        [EnumMember] RatedVoltage,
        /// <summary>
        /// サーボモータ
        /// </summary>
        [EnumMember] Servomotor,
    }
}
