using System;
using System.Collections.Generic;
using System.Linq;
using SyneRia.Core;
using SyneRia.Extensions;
using SyneRia.Extensions.Object;
using ModelService;
using ModelService.Component.Mechanism;
using ModelService.Component.MotorDriveSelection;
using ModelService.Component.Project;
using Views.Common;
using Views.Mechanism.ViewModel;
using Views.Transmission.ViewModel;
using Views.Motion.ViewModel;
using Views.MotorSelection.ViewModel;
using Views.DriveSelection.ViewModel;
using Views.Result.ViewModel;

namespace Views.Project
{
    /// <summary>
    /// プロジェクトの既定値を読み込みます。
    /// The profiles of each load mechanism are read on first use and kept: the mechanism itself
    /// (System\LoadMechanism\&lt;M&gt;\&lt;M&gt;.xml) and its motor and drive selection conditions
    /// (System\MotorSelection\Conditions\Conditions_&lt;M&gt;.xml,
    /// System\DriveSelection\Conditions\Conditions_&lt;M&gt;.xml). Every getter hands out a copy, so
    /// callers may change what they get.
    /// </summary>
    public static class DefalutProjectLoader
    {
        private static IDictionary<string, Lazy<LoadMechanism>> _loadMechanisms;
        private static IDictionary<string, Lazy<ConditionGroupList>> _motorConditions;
        private static IDictionary<string, Lazy<ConditionGroupList>> _driveConditions;

        /// <summary>
        /// 初期化します。
        /// One reader per mechanism named by ApplicationInfo.LoadMechanismNames.
        /// </summary>
        public static void Initialize()
        {
            _loadMechanisms = ApplicationInfo.LoadMechanismNames.ToDictionary(
                m => m,
                m => new Lazy<LoadMechanism>(() => (ApplicationInfo.ProfilePath + @"LoadMechanism\" + m + @"\" + m + ".xml").Deserialize<LoadMechanism>()));
            _motorConditions = ApplicationInfo.LoadMechanismNames.ToDictionary(
                m => m,
                m => new Lazy<ConditionGroupList>(() => (ApplicationInfo.ProfilePath + @"MotorSelection\Conditions\Conditions_" + m + ".xml").Deserialize<ConditionGroupList>()));
            _driveConditions = ApplicationInfo.LoadMechanismNames.ToDictionary(
                m => m,
                m => new Lazy<ConditionGroupList>(() => (ApplicationInfo.ProfilePath + @"DriveSelection\Conditions\Conditions_" + m + ".xml").Deserialize<ConditionGroupList>()));
        }

        /// <summary>
        /// 機構の初期値を取得します。
        /// </summary>
        /// <param name="mechName">機構名</param>
        public static LoadMechanism GetInitialLoadMechanism(string mechName)
        {
            return _loadMechanisms[mechName].Value.Copy();
        }

        /// <summary>
        /// モータ選定条件の初期値を取得します。
        /// </summary>
        /// <param name="mechName">機構名</param>
        public static ConditionGroupList GetInitialMotorCondition(string mechName)
        {
            return _motorConditions[mechName].Value.Copy();
        }

        /// <summary>
        /// ドライブ選定条件の初期値を取得します。
        /// </summary>
        /// <param name="mechName">機構名</param>
        public static ConditionGroupList GetInitialDriveCondition(string mechName)
        {
            return _driveConditions[mechName].Value.Copy();
        }

        /// <summary>
        /// 既定のグループを作成します。
        /// The group holds one default axis built from the axis setting.
        /// </summary>
        /// <param name="groupSetting">グループ設定</param>
        /// <param name="axisSetting">軸設定</param>
        public static Either<WrongCollection, MAxisGroup> CreateDefaultGroup(MAxisGroupSetting groupSetting, MAxisSetting axisSetting)
        {
            var group = new MAxisGroup(new SubViewModelBase[] { new GroupResultListViewModel(), new GroupResultDetailViewModel() }, groupSetting);
            return CreateDefaultAxis(group, axisSetting)
                .Select(axis =>
                {
                    group.Add(axis, false);
                    return group;
                });
        }

        /// <summary>
        /// 既定の軸を作成します。
        /// The step view models start from the profiles of the axis setting's mechanism. The axis
        /// is not added to the group.
        /// </summary>
        /// <param name="group">軸の属するグループ</param>
        /// <param name="axisSetting">軸設定</param>
        public static Either<WrongCollection, MAxis> CreateDefaultAxis(MAxisGroup group, MAxisSetting axisSetting)
        {
            var mechName = axisSetting.SelectedMechanismName;
            var viewModels = new SubViewModelBase[]
            {
                new MechanismViewModel(mechName),
                new TransmissionViewModel(mechName),
                new MotionPatternViewModel(),
                new MotorSelectionViewModel(mechName),
                new DriveSelectionViewModel(mechName),
                new ResultListViewModel(),
                new ResultDetailViewModel()
            };
            return Either.Right<WrongCollection, MAxis>(new MAxis(viewModels, axisSetting, group.CalculateMultiAxisAsync));
        }
    }
}
