/*
 * Holds the power, regenerative-option and drive-environment settings of one group of axes as a
 * data contract. Units, wave display and result settings are read through the shared
 * ProjectSetting. The constructor stores the parts and then initializes RegenerativeOptionSetting
 * from the power supply and group category, so both must be set first. The CreateSetting overloads
 * rebuild a group from existing instances. After loading, OnDeserialized rebuilds each condition
 * from defaults holding the stored values, while HandlingExtensionData and ConvertOldProject fill
 * in members the stored data lacks. Equality and hashing use GroupId alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using static ModelService.Component.Unit.UnitUtility;
using ModelService.Component.Result;
using BrareTraService.MSystem;
using BrareTraService.Chart;
using SyneRia;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;

using ModelService.Component.Project.Compatible;
using ModelService.Component.Motion;
using GalaSoft.MvvmLight.Messaging;

namespace ModelService.Component.Project
{
    [DataContract]
    public class MAxisGroupSetting : SerializableCompatibleObject
    {
        /// <summary>
        /// Mechanism name passed to ApplicationInfo for every default drive condition this class
        /// loads, since the group has no selected-mechanism member of its own.
        /// </summary>
        private const string InitMechName = "BallScrew";
        /// <summary>
        /// ProjectSetting and ProjectMessenger are get-only and not data members, so only the full
        /// constructor sets them. On any other instance they are null, and the pass-through
        /// properties that read ProjectSetting throw.
        /// </summary>
        private ProjectSetting ProjectSetting { get; }

        public IMessenger ProjectMessenger { get; }

        [DataMember(Order = 1)]
        public int GroupId { get; private set; }

        [DataMember(Order = 2)]
        public int SortOrder { get; set; }

        [DataMember(Order = 3)]
        public string GroupName { get; set; }

        [DataMember(Order = 4)]
        public PowerSupply PowerSupply { get; private set; }

        [DataMember(Order = 5)]
        public RegenerativeOptionSetting RegenerativeOptionSetting { get; private set; }

        public IEnumerable<UnitTypeAbs> ProjectUnitList => ProjectSetting.ProjectUnitList;

        [DataMember(Order = 6)]
        public IEnumerable<UnitTypeAbs> GroupUnitList { get; private set; }

        public WaveDisplaySettings WaveDisplaySettings => ProjectSetting.WaveDisplaySettings;

        /// <summary>
        /// Looks up the specification's name and unit type. With no unit type it uses the fixed
        /// unit text. Otherwise it asks unitGetter for the current unit of that type, using caption
        /// detail and text for motion units and only the text for other units. unitGetter must
        /// return a non-null unit here, because its Text is read.
        /// </summary>
        public static WaveCaption GetWaveCaption(SpecificationType type, Func<UnitType, IUnit> unitGetter)
        {
            var information = ApplicationInfo.LoadMechanismDependentInfos.Get(type);
            if (information.UnitType == UnitType.None)
            {
                return WaveCaptionHelper.CreateWaveCaption(information.Name, information.StaticUnitText);
            }
            else
            {
                var initUnit = unitGetter(information.UnitType);
                var info = initUnit as MotionUnitBase;
                if (info != null)
                {
                    return WaveCaptionHelper.CreateWaveCaption(information.Name, info.CaptionDetail, info.Text, true);
                }
                else
                {
                    return WaveCaptionHelper.CreateWaveCaption(information.Name, initUnit.Text);
                }
            }
        }

        public static UnitType GetSpecificationUnitType(SpecificationType type)
        {
            return ApplicationInfo.LoadMechanismDependentInfos.Get(type).UnitType;
        }

        public ResultSetting ResultSetting => ProjectSetting.ResultSetting;

        [DataMember(Order = 7)]
        public SingleSelectionComboBoxGroup DriveTemperature { get; private set; }

        [DataMember(Order = 8)]
        public SingleSelectionComboBoxGroup DriveAltitude { get; private set; }

        [DataMember(Order = 9)]
        public GroupCategory GroupCategory { get; private set; }

        [DataMember(Order = 10)]
        public string ParentGroupName { get; private set; }

        private Compatible.MAxisGroupSetting CompatibleData { get; set; }

        /// <summary>
        /// This is the only place that changes ParentGroupName after construction. No constructor
        /// sets it, so a new group has null until this is called.
        /// </summary>
        public void UpdateParentGroupName(string name)
        {
            ParentGroupName = name;
        }
        /// <summary>
        /// A group counts as a parent when its category has ParentType.None; child groups carry any
        /// other parent type.
        /// </summary>
        public bool IsParent
        {
            get
            {
                return GroupCategory.ParentType == ParentType.None;
            }
        }

        /// <summary>
        /// Leaves every property at its default, including ProjectSetting and ProjectMessenger.
        /// </summary>
        public MAxisGroupSetting()
        {

        }

        /// <summary>
        /// The power supply passed in is stored as is, so the voltage override below also changes
        /// the caller's object. In the CreateSetting overloads, that object is the source group's
        /// PowerSupply.
        /// </summary>
        public MAxisGroupSetting(ProjectSetting projectSetting, IMessenger prjMsg, int id, string name, GroupCategory category, PowerSupply powerSupply, RegenerativeOptionSetting regenerativeOptionSetting, 
            IEnumerable<UnitTypeAbs> groupUnitLst, SingleSelectionComboBoxGroup driveTemperature, SingleSelectionComboBoxGroup driveAltitude)
        {
            ProjectSetting = projectSetting;
            ProjectMessenger = prjMsg;
            GroupId = id;
            GroupName = name;
            GroupCategory = category;

            // 昇圧コンバータの場合は、電源電圧にAC200Vを設定する
            if(category.Type == MultiAxisType.BoostTypeSimpleConverter)
            {
                // For boost-type simple converter groups, only the option named AC200V is selected
                // and every other voltage option is cleared. For example, with options X and
                // AC200V, X ends false and AC200V ends true. A fixed-condition reason string is
                // then attached to the voltage group.
                foreach (var voltage in powerSupply.Voltage)
                {
                    voltage.Value = voltage.Name == "AC200V";
                }
                powerSupply.Voltage.ReasonOfFixedCondition = "ReasonOfFixedVoltageSetting";
            }

            PowerSupply = powerSupply;
            RegenerativeOptionSetting = regenerativeOptionSetting;
            GroupUnitList = groupUnitLst;
            DriveTemperature = driveTemperature;
            DriveAltitude = driveAltitude;
            // Must run after PowerSupply and GroupCategory are assigned, since it takes both. The
            // last argument compares the runtime type with MAxisSetting, which does not derive
            // from this class, so for groups it is false.
            RegenerativeOptionSetting.Initialize(PowerSupply, GroupCategory, GetType() == typeof(MAxisSetting));
        }

        public static MAxisGroupSetting CreateSetting(MAxisGroupSetting groupSetting, ProjectSetting prjSetting, IMessenger prjMsg, int newGrpNo, string newName)
        {
            // Copies a group under a new id and name. Category, power supply, regenerative option,
            // unit list and drive conditions are the source's own instances, so edits to one group
            // show in both. The source's RegenerativeOptionSetting is also initialized again by
            // the constructor.
            return new MAxisGroupSetting(prjSetting, prjMsg, newGrpNo, newName, groupSetting.GroupCategory, groupSetting.PowerSupply, groupSetting.RegenerativeOptionSetting, groupSetting.GroupUnitList, groupSetting.DriveTemperature, groupSetting.DriveAltitude);
        }

        /// <summary>
        /// Rebuilds a child group. Id, name and category come from the child, while power,
        /// regenerative option, units and drive conditions are the parent's instances, so the child
        /// follows the parent's settings.
        /// </summary>
        public static MAxisGroupSetting CreateSetting(MAxisGroupSetting childSetting, MAxisGroupSetting parentSetting, ProjectSetting prjSetting, IMessenger prjMsg)
        {
            return new MAxisGroupSetting(prjSetting, prjMsg, childSetting.GroupId, childSetting.GroupName, childSetting.GroupCategory, parentSetting.PowerSupply, parentSetting.RegenerativeOptionSetting, parentSetting.GroupUnitList, parentSetting.DriveTemperature, parentSetting.DriveAltitude);
        }

        public static MAxisGroupSetting CreateSetting(MAxisGroupSetting groupSetting, ProjectSetting prjSetting, GroupCategory category)
        {
            // Re-creates the same group with a different category, reusing its messenger and
            // parts. The constructor then re-applies the AC200V rule and the regenerative
            // initialization for the new category.
            return new MAxisGroupSetting(prjSetting, groupSetting.ProjectMessenger, groupSetting.GroupId, groupSetting.GroupName, category, groupSetting.PowerSupply, groupSetting.RegenerativeOptionSetting, groupSetting.GroupUnitList, groupSetting.DriveTemperature, groupSetting.DriveAltitude);
        }

        // 値の一致判定に使用
        public override int GetHashCode()
        {
            // Matches Equals, which compares only GroupId. Two groups with id 3 and different
            // names are equal and hash alike.
            return GroupId;
        }
        // 値の一致判定に使用（objがNullだったらfalseを返す）
        public override bool Equals(object obj)
        {
            var item = obj as MAxisGroupSetting;
            if (item == null)
            {
                return false;
            }
            return Equals(item);
        }
        // 値の一致判定に使用
        public bool Equals(MAxisGroupSetting other)
        {
            // Null gives false. Otherwise only GroupId is compared, so name, category and settings
            // play no part.
            return (object)other != null && GroupId == other.GroupId;
        }

        /// <summary>
        /// オリジナルに対してWFモデルを用いた計算結果に影響する情報が変更されたかを判断する。 
        /// </summary>
        public bool IsModify(MAxisGroupSetting original)
        {
            // True when any of the four parts serializes differently from the original. Name, sort
            // order, category and unit lists are not compared, so renaming a group does not count
            // as a modification.
            return !(
                PowerSupply.EqualSerializeData(original.PowerSupply) &&
                RegenerativeOptionSetting.EqualSerializeData(original.RegenerativeOptionSetting) &&
                DriveTemperature.EqualSerializeData(original.DriveTemperature) &&
                DriveAltitude.EqualSerializeData(original.DriveAltitude));
        }

        //--------------------------------------------------------------------------
        // 保存処理、プロジェクトオープン時に実行される処理
        //--------------------------------------------------------------------------
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // 計算条件設定情報の補完処理
            var tmpReg = new RegenerativeOptionSetting();
            // A fresh option object is initialized for the loaded power supply and category,
            // receives the stored values through UpdateValue, and then replaces the loaded
            // instance. This relies on PowerSupply and GroupCategory being set when the callback
            // runs.
            tmpReg.Initialize(PowerSupply, GroupCategory, GetType() == typeof(MAxisSetting));
            tmpReg.UpdateValue(RegenerativeOptionSetting);
            RegenerativeOptionSetting = tmpReg;

            // Temperature and altitude follow the same pattern: each starts from Copy() of the
            // default condition for InitMechName and takes the loaded selection.
            var tmpTemperature = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).TemperatureCondition.Copy();
            tmpTemperature.UpdateValue(DriveTemperature);
            DriveTemperature = tmpTemperature;

            var tmpAltitude = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).AltitudeCondition.Copy();
            tmpAltitude.UpdateValue(DriveAltitude);
            DriveAltitude = tmpAltitude;
        }

        /// <summary>
        /// 旧バージョンのプロジェクトデータを変換をする。
        /// </summary>
        protected override void HandlingExtensionData()
        {
            // Round-trips this object through binary serialization into the Compatible type, so
            // members that this contract does not declare become readable. CompatibleData keeps
            // the result.
            var dump = this.SerializeBinary();

            try
            {
                 CompatibleData = dump.DeserializeBinary<Compatible.MAxisGroupSetting>();

                // A missing category is built from the compatible common-bus type and its parent,
                // with 0 as the last argument.
                if (GroupCategory == null)
                {
                    GroupCategory = new GroupCategory(CompatibleData.CommonBusType.Type, CompatibleData.CommonBusType.Parent, 0);
                }

                ExtensionData = null;
            }
            catch
            {
                // Any failure while reading the compatible data propagates unchanged to the
                // caller.
                throw;
            }

        }

        // Ver4.12サポートの為のマルチ軸場合のデフォルト設定
        protected override void ConvertOldProject()
        {
            // Drive conditions missing from the loaded data are filled with the default groups for
            // InitMechName.
            if (DriveTemperature == null)
            {
                DriveTemperature = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).TemperatureCondition;
            }
            if (DriveAltitude == null)
            {
                DriveAltitude = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).AltitudeCondition;
            }

            // Ver4.12サポートの為のマルチ軸場合のデフォルト設定
            if (GroupCategory == null)
            {
                // A missing category is derived from the power supply's compatible system type and
                // axis count, as a group with no parent. This requires PowerSupply.CompatibleData
                // to have been filled by its HandlingExtensionData.
                GroupCategory = new GroupCategory(PowerSupply.CompatibleData.SystemType, ParentType.None, PowerSupply.CompatibleData.AxisCount);
            }
            // The regenerative option is rebuilt while keeping the manual flag, resistor and power
            // regenerative converter. When the simple converter is missing, both converters come
            // from defaults, which replaces any existing multifunction converter. The second check
            // then finds a multifunction converter set, so only a lone missing multifunction
            // converter reaches the second branch.
            if (RegenerativeOptionSetting.SimpleConverter == null)
            {
                var condition = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).SimpleConverterCondition;
                RegenerativeOptionSetting = new RegenerativeOptionSetting(RegenerativeOptionSetting.IsManualSetting, RegenerativeOptionSetting.RegenerativeResistor, RegenerativeOptionSetting.PowerRegenerativeConverter, condition, ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).MultifunctionConverterCondition);
            }
            if (RegenerativeOptionSetting.MultifunctionConverter == null)
            {
                var condition = ApplicationInfo.GetInitialDriveConditionGroupList(InitMechName).MultifunctionConverterCondition;
                RegenerativeOptionSetting = new RegenerativeOptionSetting(RegenerativeOptionSetting.IsManualSetting, RegenerativeOptionSetting.RegenerativeResistor, RegenerativeOptionSetting.PowerRegenerativeConverter, RegenerativeOptionSetting.SimpleConverter, condition);
            }


        }
    }



}
