/*
 * Applies a parsed motor result's gear data to the selection conditions. It clears every condition
 * outside the driver group, then marks the gear-presence choice and, when a ratio was captured,
 * selects the matching gear ratio option. The clearing has to come first, or earlier choices would
 * stay set next to the imported ones.
 */
using System;
using System.Linq;
using ModelService.Component.MotorDriveSelection;
using Views.MotorSelection.ViewModel;
using SyneRia.Extensions;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class MZMotorSelection
    {
				public static void EditParameter(MotorSelectionViewModel vm, Sw2SelSsvProject content, MotorResult motorResultInfo)
        {
            // Driver conditions keep their current values.
            vm.SelectionManager.ConditionList.Where(cg => cg.ControlName != ControlType.Driver)
                .ForEach(cg => cg.ForEach(c => c.Value = false));

            EditGear(vm, motorResultInfo.GearRatio);
            EditGearRatio(vm, motorResultInfo.GearRatio);
        }

        private static void EditGear(MotorSelectionViewModel vm, string gearRatio)
        {
            var cg = vm.SelectionManager.ConditionList.GearCondition;

            // The condition key is the bool lowercased, so an empty ratio selects "false" and any
            // captured ratio selects "true". Every other option in the group is then cleared.
            var condition = cg.GetCondition((!string.IsNullOrEmpty(gearRatio)).ToString().ToLowerInvariant());
            condition.Value = true;

            cg.Where(c => c != condition).ForEach(c => c.Value = false);
        }

        private static void EditGearRatio(MotorSelectionViewModel vm, string gearRatio)
        {
            // Without a ratio there is nothing to pick, and the ratio group stays cleared from
            // EditParameter.
            if (string.IsNullOrEmpty(gearRatio))
            {
                return;
            }

            // The combo box's shown value and the condition flag are both set so that they agree.
            var cg = (SingleSelectionComboBoxGroup)vm.SelectionManager.ConditionList.GearRatioCondition;
            var condition = ((ConditionGroup)cg).GetCondition(gearRatio);
            cg.SingleSelectionOptions.SelectedValue = condition.Spec.SpecName;
            condition.Value = true;
        }
    }
}
