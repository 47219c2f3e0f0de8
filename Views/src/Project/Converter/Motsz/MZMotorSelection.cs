/*
 * Sets motor-selection conditions from a source project's selection result. Every condition
 * outside the gear-shape group is cleared first. Then, unless the transmission is a linear servo,
 * the gear-shape and gear-ratio conditions are set from the parsed gear ratio.
 */
using System.Linq;
using SyneRia.Extensions;
using Views.MotorSelection.ViewModel;
using ModelService.Component.MotorDriveSelection;

namespace Views.Project.Converter.Motsz
{
    /// <summary>
    /// .motsz -> .motd 変換に必要な定数と関数 (モータ選定)
    /// </summary>
    public static class MZMotorSelection
    {
        /// <summary>
        /// モータ選定条件を編集する
        /// </summary>
        /// <param name="vm">ViewModel</param>
        /// <param name="content">変換元情報</param>
        /// <param name="motorResultInfo">モータ選定結果情報</param>
        public static void EditParameter(MotorSelectionViewModel vm, MotszProject content, MotorResult motorResultInfo)
        {
            // 全ての条件を初期化する
            vm.SelectionManager.ConditionList
              .Where(cg => (cg.ControlName != ControlType.GearShapeSelection))
              .ForEach(cg => cg.ForEach(c => c.Value = false));


            // リニアサーボ以外
            if (content.CalculationModeSettingData.TransmissionState != TransmissionState.LinearServo)
            {
                // Gear shape is set before the ratio. An empty ratio selects the gear-shape option
                // keyed "false" and leaves the ratio group untouched.
                EditGear(vm, motorResultInfo.GearRatio);
                EditGearRatio(vm, motorResultInfo.GearRatio);
            }
        }

        /// <summary>
        /// ギア形状編集
        /// </summary>
        /// <param name="vm">ViewModel</param>
        /// <param name="gearRatio">減速比</param>
        private static void EditGear(MotorSelectionViewModel vm, string gearRatio)
        {
            ConditionGroup conditiongroup = vm.SelectionManager.ConditionList.GearCondition;
            // The key is the boolean's text lowercased, so a non-empty ratio selects the option
            // named "true". Every other option in the group is then cleared.
            Condition gearOption = conditiongroup.GetCondition((!string.IsNullOrEmpty(gearRatio))
                                                                   .ToString().ToLowerInvariant());
            gearOption.Value = true;
            conditiongroup.Where(c => c != gearOption).ForEach(c => c.Value = false);
        }

        /// <summary>
        /// 減速比編集
        /// </summary>
        /// <param name="vm">ViewModel</param>
        /// <param name="gearRatio">減速比</param>
        private static void EditGearRatio(MotorSelectionViewModel vm, string gearRatio)
        {
            if (!string.IsNullOrEmpty(gearRatio))
            {
                var gearRatioCondition = (SingleSelectionComboBoxGroup) vm.SelectionManager.ConditionList
                                                                          .GearRatioCondition;
                // The ratio string itself is the option key. The combo box is pointed at that
                // option's spec name, and the option is marked selected.
                var condition = gearRatioCondition.GetCondition(gearRatio);
                gearRatioCondition.SingleSelectionOptions.SelectedValue = condition.Spec.SpecName;
                condition.Value = true;
            }
        }
    }
}
