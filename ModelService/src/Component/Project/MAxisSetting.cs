/*
 * Holds the settings of one axis as a data contract: drive type, torque-up and gear options, power
 * supply, regenerative option, drive environment, chart condition, unit list and selection step.
 * CreateSetting builds an axis from a source axis and its group. It takes power, regenerative and
 * environment settings from the axis itself for single-axis or non-common-bus groups, and from the
 * group otherwise. MotorReset and DriveReset both begin with ResetCommonSettings and then restore
 * their own parts from a default condition list. On load, OnDeserialized refills every condition
 * from the defaults of the selected mechanism, and ConvertOldProject fills in members missing from
 * the stored data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Motion;
using ModelService.Component.Mechanism;
using ModelService.Component.Unit;
using ModelService.Component.Result;
using SyneRia;
using SyneRia.Extensions.Object;
using SyneRia.Extensions;
using BrareTraService.Chart;
using BrareTraService.MSystem;
using GalaSoft.MvvmLight.Messaging;

using ModelService.Component.Project.Compatible;

namespace ModelService.Component.Project
{
    [DataContract]
    public class MAxisSetting : SerializableCompatibleObject, ISerializeDataEquatable
    {
        /// <summary>
        /// ProjectSetting, ProjectMessenger and GroupUnitList are get-only and not serialized, so
        /// only the full constructor sets them. On other instances, members that read through
        /// ProjectSetting or the messenger throw.
        /// </summary>
        private ProjectSetting ProjectSetting { get; }

        public IMessenger ProjectMessenger { get; }

        public int MotoinPatternCount => ProjectSetting.MotionPatternCount;

        [DataMember(Order = 1)]
        public int AxisId { get; private set; }

        [DataMember(Order = 2)]
        public int SortOrder { get; set; }

        [DataMember(Order = 3)]
        public string AxisName { get; set; }

        [DataMember(Order = 4)]
        public TargetDriveType TargetDriveType { get; private set; }

        public Func<bool> HasCandidateByTargetDriveType { get; set; }

        [DataMember(Order = 5)]
        public ConditionGroup ToruqeUp { get; private set; }

        [DataMember(Order = 6)]
        public ConditionGroupList GearOption { get; private set; }

        [DataMember(Order = 7)]
        public PowerSupply PowerSupply { get; private set; }

        public Func<bool> HasCandidateByPowerSupplyVoltage { get; set; }

        [DataMember(Order = 8)]
        public RegenerativeOptionSetting RegenerativeOptionSetting { get; private set; }

        /// <summary>
        /// True for single-axis projects and for groups that do not share a bus. These are the same
        /// two cases in which CreateSetting gives the axis its own power and regenerative settings.
        /// </summary>
        public bool NeedsSelectRegenerativeOption =>
            GroupCategory.Type == MultiAxisType.None || GroupCategory.Type == MultiAxisType.NotCommonBus;

        [DataMember(Order = 9)]
        public SelectionStep CurrentStep { get; set; }

        /// <summary>
        /// Serialized backing field, set only by the constructor and by deserialization.
        /// OnDeserialized and ConvertOldProject choose their defaults by this name.
        /// </summary>
        [DataMember(Order = 10)]
        private readonly string _selectedMechanismName;

        public string SelectedMechanismName
        {
            get { return _selectedMechanismName; }
            // Assigning does not change the stored name. The value is sent through
            // ProjectMessenger with the MAxisSetting type as token, and the getter keeps returning
            // the field.
            set { ProjectMessenger.Send(value, typeof(MAxisSetting)); }
        }

        public bool IsLinearServo
        {
            // Uses the same LinearServo name that ProjectSetting.GetTargetDriveType checks when it
            // returns a servo-only drive type.
            get { return SelectedMechanismName == "LinearServo"; }
        }

        [DataMember(Order = 11)]
        public MultiAxisChartCondition MultiAxisChartCondition { get; private set; }

        public IEnumerable<UnitTypeAbs> ProjectUnitList => ProjectSetting.ProjectUnitList;

        public IEnumerable<UnitTypeAbs> GroupUnitList { get; }

        [DataMember(Order = 12)]
        public IEnumerable<UnitTypeAbs> AxisUnitList { get; private set; }

        public WaveDisplaySettings WaveDisplaySettings => ProjectSetting.WaveDisplaySettings;

        public Func<SpeedUnit> SpeedUnitGetter { get; set; }

        public ResultSetting ResultSetting => ProjectSetting.ResultSetting;


        public bool HasServoResultItems { get; set; }

        [DataMember(Order = 13)]
        public SingleSelectionComboBoxGroup DriveTemperature { get; private set; }

        [DataMember(Order = 14)]
        public SingleSelectionComboBoxGroup DriveAltitude { get; private set; }


        [DataMember(Order = 15)]
        public GroupCategory GroupCategory { get; private set; }
        /// <summary>
        /// Any category other than MultiAxisType.None counts as multi-axis.
        /// </summary>
        public bool IsMultiAxisProject => GroupCategory.Type != MultiAxisType.None;

        public bool IsSpecifiedMotorCapacity { get; set; }
        public bool IsSpecifiedDriveCapacity { get; set; }

        public MAxisSetting()
        {
        }


        public MAxisSetting(ProjectSetting projectSetting, IMessenger prjMsg, int id, string name, TargetDriveType drvTyp, GroupCategory category, PowerSupply pwrSupply, ConditionGroup trqUp, ConditionGroupList gearOption, RegenerativeOptionSetting regenerativeOptionSetting, string mechName, SelectionStep step, MultiAxisChartCondition multiAxisChartCondition, IEnumerable<UnitTypeAbs> groupUnitLst, IEnumerable<UnitTypeAbs> axisUnitLst, SingleSelectionComboBoxGroup driveTemperature, SingleSelectionComboBoxGroup driveAltitude)
        {
            ProjectSetting = projectSetting;
            ProjectMessenger = prjMsg;
            AxisId = id;
            AxisName = name;
            TargetDriveType = drvTyp;
            GroupCategory = category;
            PowerSupply = pwrSupply;
            ToruqeUp = trqUp;
            GearOption = gearOption;
            RegenerativeOptionSetting = regenerativeOptionSetting;
            _selectedMechanismName = mechName;
            CurrentStep = step;
            MultiAxisChartCondition = multiAxisChartCondition;
            GroupUnitList = groupUnitLst;
            AxisUnitList = axisUnitLst;
            DriveTemperature = driveTemperature;
            DriveAltitude = driveAltitude;
            // Must follow the assignments of PowerSupply and GroupCategory, which it takes as
            // arguments. The last argument is true for an exact MAxisSetting and false for any
            // subclass.
            RegenerativeOptionSetting.Initialize(PowerSupply, GroupCategory, GetType() == typeof(MAxisSetting));
        }

        /// <summary>
        /// モータ条件の設定を初期化します。
        /// </summary>
        public void MotorReset(ConditionGroupList defaultConditions, bool needsVoltageReset)
        {
            // The shared resets run first (drive type, optional voltage, torque-up). Only the gear
            // option then comes from the defaults; regenerative, temperature and altitude settings
            // stay as they are.
            ResetCommonSettings(defaultConditions, needsVoltageReset);

            // GearOptionの計算設定を初期化
            GearOption.UpdateValue(defaultConditions.GearOptionCondition);
        }

        /// <summary>
        /// ドライブ条件の設定を初期化します。
        /// </summary>   
        public void DriveReset(ConditionGroupList defaultConditions, bool needsVoltageReset)
        {
            // After the shared resets, the regenerative option is reset with the default
            // multifunction converter's option settings and the current power supply. Temperature
            // and altitude then take the defaults, and the gear option is left unchanged.
            ResetCommonSettings(defaultConditions, needsVoltageReset);

            // 回生オプションの計算設定を初期化
            RegenerativeOptionSetting.Reset(defaultConditions.MultifunctionConverterCondition.OptionSettings, PowerSupply);

            DriveTemperature.UpdateValue(defaultConditions.TemperatureCondition);
            DriveAltitude.UpdateValue(defaultConditions.AltitudeCondition);
        }

        /// <summary>
        /// The drive type is reset for the selected mechanism name, and torque-up takes the default
        /// condition. The voltage is restored from the initial project setting only when
        /// needsVoltageReset is true, so a false flag keeps the current voltage selection.
        /// </summary>
        public void ResetCommonSettings(ConditionGroupList defaultConditions, bool needsVoltageReset)
        {
            // ドライブ種類を初期化に切り替え
            TargetDriveType.Reset(SelectedMechanismName);

            // どちらの項目もプロジェクトの設定を取得
            if (needsVoltageReset)
            {
                PowerSupply.Voltage.UpdateValue(ProjectSettingUtilty.InitProjectSetting.PowerSupplyVoltage);
            }

            ToruqeUp.UpdateValue(defaultConditions.MaximallyIncreasedTorqueCondition);
        }

        public static MAxisSetting CreateSetting(MAxisSetting axisSetting, MAxisGroupSetting groupSetting, ProjectSetting projectSetting, IMessenger prjMsg, int newNo, string newName, bool isCopy = false)
        {
            // Group-level parts are the default source, used for axes that share power and
            // regenerative settings with their group.
            PowerSupply tmpPowerSupply = groupSetting.PowerSupply;
            RegenerativeOptionSetting tmpRegSetting = groupSetting.RegenerativeOptionSetting;
            var tmpDriveTemperature = groupSetting.DriveTemperature;
            var tmpDriveAltitude = groupSetting.DriveAltitude;
            // Single-axis and non-common-bus groups use the source axis's own instances instead.
            // For example, a NotCommonBus group yields the axis's PowerSupply, while a common-bus
            // group yields the group's.
            if (groupSetting.GroupCategory.Type == MultiAxisType.None || groupSetting.GroupCategory.Type == MultiAxisType.NotCommonBus)
            {
                tmpPowerSupply = axisSetting.PowerSupply;
                tmpRegSetting = axisSetting.RegenerativeOptionSetting;
                tmpDriveTemperature = axisSetting.DriveTemperature;
                tmpDriveAltitude = axisSetting.DriveAltitude;
            }

            // A copy gets a fresh chart condition built with the new number; otherwise the
            // source's chart condition instance is reused.
            var tmpMultiAxisChartCondition = isCopy ? new MultiAxisChartCondition(newNo) : axisSetting.MultiAxisChartCondition;

            // Drive type, torque-up, gear option, mechanism name and step come from the source
            // axis, and the object-valued ones are shared with it. Only the axis unit list is
            // passed through Copy(). Category and group unit list come from the group.
            var newSetting = new MAxisSetting(projectSetting, prjMsg, newNo, newName, axisSetting.TargetDriveType, groupSetting.GroupCategory, tmpPowerSupply,
                axisSetting.ToruqeUp, axisSetting.GearOption, tmpRegSetting, axisSetting.SelectedMechanismName, axisSetting.CurrentStep, tmpMultiAxisChartCondition, 
                groupSetting.GroupUnitList, axisSetting.AxisUnitList.Copy(), tmpDriveTemperature, tmpDriveAltitude);

            return newSetting;
        }


        /// <summary>
        /// Only TargetDriveType is compared. Null or any non-MAxisSetting value gives false, and
        /// two axes with equal drive types but different names or options compare equal.
        /// </summary>
        public bool EqualSerializeData(object value)
        {
            var other = value as MAxisSetting;
            if (other == null)
            {
                return false;
            }
            if (!TargetDriveType.EqualSerializeData(other.TargetDriveType))
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// オリジナルに対してWFモデルを用いた計算結果に影響する情報が変更されたかを判断する。 
        /// </summary>
        public bool IsModify(MAxisSetting original)
        {
            // True if any of the seven calculation-relevant parts serializes differently from the
            // original. Name, sort order, step, mechanism and chart condition are not compared.
            return !(
                TargetDriveType.EqualSerializeData(original.TargetDriveType) &&
                ToruqeUp.EqualSerializeData(original.ToruqeUp) &&
                GearOption.EqualSerializeData(original.GearOption) &&
                PowerSupply.EqualSerializeData(original.PowerSupply) &&
                RegenerativeOptionSetting.EqualSerializeData(original.RegenerativeOptionSetting) &&
                DriveTemperature.EqualSerializeData(original.DriveTemperature) &&
                DriveAltitude.EqualSerializeData(original.DriveAltitude));
        }

        /// <summary>
        /// プロジェクトの軸数を切り替え完了後に通知します。
        /// </summary>
        public void RequestUpdateMotoinPatternCount()
        {
            // Forwarded to the project, which raises PropertyChanged for MotionPatternCount;
            // MotoinPatternCount here reads that same value.
            ProjectSetting.RequestUpdateMotoinPatternCount();
        }

        //--------------------------------------------------------------------------
        // 保存処理、プロジェクトオープン時に実行される処理
        //--------------------------------------------------------------------------
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // 計算条件設定情報の補完処理
            var tmpReg = new RegenerativeOptionSetting();
            // Each loaded part is replaced by a fresh default into which the stored values are
            // updated. The regenerative option is initialized for the loaded power supply and
            // category; the other parts start from Copy() of the defaults for the stored mechanism
            // name.
            tmpReg.Initialize(PowerSupply, GroupCategory, GetType() == typeof(MAxisSetting));
            tmpReg.UpdateValue(RegenerativeOptionSetting);
            RegenerativeOptionSetting = tmpReg;

            // Gear and torque-up defaults come from the motor condition list; temperature and
            // altitude defaults come from the drive condition list, all for the same mechanism
            // name.
            var tmpGear = ApplicationInfo.GetInitialMotorConditionGroupList(SelectedMechanismName).GearOptionCondition.Copy();
            tmpGear.UpdateValue(GearOption);
            GearOption = tmpGear;

            var tmpTemperature = ApplicationInfo.GetInitialDriveConditionGroupList(SelectedMechanismName).TemperatureCondition.Copy();
            tmpTemperature.UpdateValue(DriveTemperature);
            DriveTemperature = tmpTemperature;

            var tmpAltitude = ApplicationInfo.GetInitialDriveConditionGroupList(SelectedMechanismName).AltitudeCondition.Copy();
            tmpAltitude.UpdateValue(DriveAltitude);
            DriveAltitude = tmpAltitude;

            var tmpMaxTrq = ApplicationInfo.GetInitialMotorConditionGroupList(SelectedMechanismName).MaximallyIncreasedTorqueCondition.Copy();
            tmpMaxTrq.UpdateValue(ToruqeUp);
            ToruqeUp = tmpMaxTrq;
        }

        /// <summary>
        /// 旧バージョンのプロジェクトデータを変換をする。
        /// </summary>
        protected override void ConvertOldProject()
        {
            // Missing drive conditions take the defaults of the selected mechanism.
            if(DriveTemperature == null)
            {
                DriveTemperature = ApplicationInfo.GetInitialDriveConditionGroupList(SelectedMechanismName).TemperatureCondition;
            }
            if (DriveAltitude == null)
            {
                DriveAltitude = ApplicationInfo.GetInitialDriveConditionGroupList(SelectedMechanismName).AltitudeCondition;
            }

            // Ver4.12サポートの為のマルチ軸場合のデフォルト設定
            if (GroupCategory == null)
            {
                // Requires PowerSupply.CompatibleData from its HandlingExtensionData. The
                // resulting category has no parent type.
                GroupCategory = new GroupCategory(PowerSupply.CompatibleData.SystemType, ParentType.None, PowerSupply.CompatibleData.AxisCount);
            }
            // The converter repair matches the group setting. A missing simple converter rebuilds
            // both converters from defaults, while a lone missing multifunction converter keeps
            // the existing simple converter.
            if(RegenerativeOptionSetting.SimpleConverter == null)
            {
                var condition = ApplicationInfo.GetInitialDriveConditionGroupList(SelectedMechanismName).SimpleConverterCondition;
                RegenerativeOptionSetting = new RegenerativeOptionSetting(RegenerativeOptionSetting.IsManualSetting, RegenerativeOptionSetting.RegenerativeResistor, RegenerativeOptionSetting.PowerRegenerativeConverter, condition, ApplicationInfo.GetInitialDriveConditionGroupList(SelectedMechanismName).MultifunctionConverterCondition);
            }
            if (RegenerativeOptionSetting.MultifunctionConverter == null)
            {
                var condition = ApplicationInfo.GetInitialDriveConditionGroupList(SelectedMechanismName).MultifunctionConverterCondition;
                RegenerativeOptionSetting = new RegenerativeOptionSetting(RegenerativeOptionSetting.IsManualSetting, RegenerativeOptionSetting.RegenerativeResistor, RegenerativeOptionSetting.PowerRegenerativeConverter, RegenerativeOptionSetting.SimpleConverter, condition);
            }
        }
    }
}
