/*
 * Builds the default project, axis-group and axis settings from a template ProjectSetting held in
 * a static property and from ApplicationInfo's initial condition lists. InitProjectSetting must be
 * assigned before CreteInitProjectSetting or TargetDriveType.Reset is used, because both read it.
 * The two extension methods take the project setting as a parameter. Each new object gets its own
 * instance only where Copy() is called.
 */
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Unit;
using SyneRia.Extensions.Object;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using ModelService.Component.Result;

namespace ModelService.Component.Project
{
    public static class ProjectSettingUtilty
    {
        #region フィールド

        private static ProjectSetting _initPrjSet;

        /// <summary>
        /// Evaluated when the class is first used, and First() throws if
        /// ApplicationInfo.LoadMechanismNames is empty.
        /// </summary>
        private static string InitMechName { get; } = ApplicationInfo.LoadMechanismNames.First();

        #endregion

        #region プロパティ

        public static ProjectSetting InitProjectSetting
        {
            get
            {
                return _initPrjSet;
            }
            set
            {
                _initPrjSet = value;
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// プロジェクト情報初期化
        /// </summary>
        public static ProjectSetting CreteInitProjectSetting()
        {
            // The drive type for an empty mechanism name, the voltage and a fresh unit list are
            // copied, while the initial wave display settings are passed as they are.
            return new ProjectSetting(
                InitProjectSetting.GetTargetDriveType("").Copy(),
                InitProjectSetting.PowerSupplyVoltage.Copy(),
                ModelService.Component.Unit.UnitUtility.GetUnitTypes().Copy(),
                ApplicationInfo.InitialWaveDisplaySettings,
                new ResultSetting());
        }

        /// <summary>
        /// 軸グループ初期化
        /// </summary>
        public static MAxisGroupSetting CreateInitGroupSetting(this ProjectSetting prjSet, IMessenger prjMsg, int number, string name, MultiAxisType sys)
        {
            // Group defaults always use the drive condition list for BallScrew, whatever mechanism
            // the axes use later.
            var condList = ApplicationInfo.GetInitialDriveConditionGroupList("BallScrew");
            // A new group starts with no parent and 0 in its category, and its power supply wraps
            // a copy of the project's voltage.
            return new MAxisGroupSetting(
                   prjSet,
                   prjMsg,
                   number,
                   name,
                   new GroupCategory(sys, ParentType.None, 0),
                   new PowerSupply(prjSet.PowerSupplyVoltage.Copy()),
                   new RegenerativeOptionSetting(),
                   ModelService.Component.Unit.UnitUtility.GetUnitTypes().Copy(),
                   condList.TemperatureCondition,
                   condList.AltitudeCondition);
        }

        /// <summary>
        /// 軸初期化
        /// </summary>
        public static MAxisSetting CreateInitAxisSetting(this ProjectSetting prjSet, IMessenger prjMsg, int number, string name, MAxisGroupSetting grpSet, string selectedMechName = "")
        {
            // An empty name falls back to the first load mechanism name.
            if (selectedMechName.Length == 0) selectedMechName = InitMechName;

            var pwrSupply = grpSet.PowerSupply;
            var regeneSet = grpSet.RegenerativeOptionSetting;
            var temperature = grpSet.DriveTemperature;
            var altitude = grpSet.DriveAltitude;

            // Only single-axis (None) and NotCommonBus axes get Copy() results. For other types the axis is
            // given the group's own objects, so changes made through the axis are seen by the
            // group.
            switch (grpSet.GroupCategory.Type)
            {
                case MultiAxisType.None:
                case MultiAxisType.NotCommonBus:    //1.3.1.0 Enum追加/削除対応
                    pwrSupply = pwrSupply.Copy();
                    regeneSet = regeneSet.Copy();
                    temperature = temperature.Copy();
                    altitude = altitude.Copy();
                    break;
                default:
                    break;
            }

            // The motor conditions and the copied drive type follow the chosen mechanism, whereas
            // GroupCategory and GroupUnitList are handed over from the group without copying.
            var condList = ApplicationInfo.GetInitialMotorConditionGroupList(selectedMechName);
            IMessenger prjConsumerMsg = prjMsg;
            return new MAxisSetting(
                prjSet,
                prjConsumerMsg,
                number,
                name,
                prjSet.GetTargetDriveType(selectedMechName).Copy(),
                grpSet.GroupCategory,
                pwrSupply,
                condList.MaximallyIncreasedTorqueCondition,
                condList.GearOptionCondition,
                regeneSet,
                selectedMechName,
                SelectionStep.Mechanism,
                new MultiAxisChartCondition(number),
                grpSet.GroupUnitList,
                ModelService.Component.Unit.UnitUtility.GetUnitTypes().Copy(),
                temperature,
                altitude);
        }

        #endregion
    }
}
