/*
 * Copies the motor settings of a converted project into the motor selection view model.
 * EditParameter clears every condition outside the servomotor groups and then runs one step per
 * setting from MotorOptionSettingData. Each step maps the raw value through the maps at the end of
 * the class where needed and marks the matching selector or condition. The capacity codes "999"
 * (automatic) and "998" skip the capacity step; "998" instead also checks a companion motor
 * series. The reset must come before the edits, or it would undo them.
 */
using System.Collections.Generic;
using System.Linq;
using ModelService.Component.MotorDriveSelection;
using Views.MotorSelection.ViewModel;
using SyneRia.Extensions;

namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>モータ選定のパラメータ編集を行うクラスです </summary>
    public static class MZMotorSelection
    {
        /// <summary>モータ選定のパラメータを編集します </summary>        
        /// <param name="vm">モータ選定のViewModel </param>        
        ///<param name="content">生成したプロジェクトデータ</param>
        public static void EditParameter(
            MotorSelectionViewModel vm, Sw2SelProject content)
        {
            // Sets Value to false on each condition of every non-servomotor group, so that the
            // steps below start from a blank state.
            vm.SelectionManager.ConditionList
                .Where(cg => cg.ControlName != ControlType.Servomotor)
                .ForEach(cg => cg.ForEach(c => c.Value = false));

            // The series step receives the capacity as well, because a capacity of "998" also
            // checks a second motor series.
            EditMotorSelection(vm, content.MotorOptionSettingData.SeriesName, content.MotorOptionSettingData.Capacity);
            EditCapacity(vm, content.MotorOptionSettingData.Capacity);
            EditBrake(vm, content.MotorOptionSettingData.HasBrake);
            EditRatedSpeed(vm, content.MotorOptionSettingData.SeriesName);
            // The gear ratio feeds two steps: the first records whether a gear is present at all,
            // and the second picks the ratio itself.
            EditGear(vm, content.MotorOptionSettingData.GearRatio);
            EditGearRatio(vm, content.MotorOptionSettingData.GearRatio);
            EditPole(vm, content.MotorOptionSettingData.Pole);
        }

        /// <summary>機種選択を編集します </summary>
        /// <param name="vm">モータ選定のViewModel </param>
        /// <param name="seriesName">シリーズ名 </param>
        /// <param name="capacity">モータ容量 </param>
        private static void EditMotorSelection(
            MotorSelectionViewModel vm, string seriesName, string capacity)
        {
            // The lookup covers inverter motor selectors and sensorless servo motor selectors
            // together.
            var motors = vm.SelectionManager.InverterMotorSelectors   //モータの選択候補      
               .Concat(vm.SelectionManager.SensorlessServoMotorSelectors);
            // Several series map to one product name, for example "SF-JR" → "SF-PR (JR)". A series
            // that is not a key throws KeyNotFoundException. Single also throws unless exactly one
            // selector has that name.
            var motor = motors.Single(d => d.Product.Name == MotorSeriesMap[seriesName]);
            motor.IsChecked = true;

            //SF-V5RU1K or 1.2Kは容量指定「998」で渡ってくるため　SF-THYを選択するよう変更
            if (capacity == "998")
            {
                // The switch compares the raw series name, so "MM-EFS 3000r/min" with capacity
                // "998" matches no case and checks only its mapped motor.
                switch (seriesName)
                {
                    case "SF-V5RU":
                        // The second Where enumerates the combined selector lists again and checks
                        // every SF-THY selector it finds, in addition to the SF-V5RU motor already
                        // checked.
                        motors.Where(m => m.Product.Name == "SF-THY")
                            .ForEach(m => m.IsChecked = true);
                        break;
                    case "MM-EFS":
                        // Likewise checks every MM-THE4 selector alongside the MM-EFS motor.
                        motors.Where(m => m.Product.Name == "MM-THE4")
                            .ForEach(m => m.IsChecked = true);
                        break;
                }
            }
        }

        /// <summary>機種選択を編集します </summary>        
        /// <param name="vm">モータ選定のViewModel </param>        
        /// <param name="capacity">インバータ容量 </param>        
        private static void EditCapacity(
            MotorSelectionViewModel vm, string capacity)
        {
            //容量指定で「容量に合わせて自動指定」or「V5-RU1/1.2k」以外なら実行
            if (capacity != "999" && capacity != "998")
            {
                // The cast assumes a RangeSelectionComboBoxGroup; any other group type throws
                // InvalidCastException.
                var condGroup = (RangeSelectionComboBoxGroup)vm.SelectionManager
                    .ConditionList.CapacitykWCondition;
                var condition = condGroup.GetCondition(capacity.TrimEx("kW"));
                // Switches to manual capacity and enables the group before narrowing the range.
                vm.SelectionManager.IsCapManualSetting = true;
                condGroup.IsEnabled = true;
                // Setting both bounds to the same spec name limits the range to that single
                // capacity.
                condGroup.RangeSelectionOptions.LowerSelectedValue = condition.Spec.SpecName;
                condGroup.RangeSelectionOptions.UpperSelectedValue = condition.Spec.SpecName;
                condition.Value = true;
            }
        }

        /// <summary>機種選択を編集します </summary>        
        /// <param name="vm">モータ選定のViewModel </param>        
        /// <param name="hasBrake">ブレーキオプションあり・なし </param>        
        private static void EditBrake(
            MotorSelectionViewModel vm, bool hasBrake)
        {
            var grp = vm.SelectionManager.ConditionList.BrakeOptionCondition;
            // bool.ToString gives "True" or "False", and lowering it produces the keys "true" and
            // "false".
            var condition = grp.GetCondition(hasBrake.ToString().ToLowerInvariant());
            condition.Value = true;
        }

        /// <summary>機種選択を編集します </summary>        
        /// <param name="vm">モータ選定のViewModel </param>        
        /// <param name="seriesName">シリーズ名 </param>        
        private static void EditRatedSpeed(
            MotorSelectionViewModel vm, string seriesName)
        {
            // Only "MM-EFS", "MM-EFS 3000r/min", "MM-BF 7200r/min" and "MM-BF 10000r/min" set a
            // rated speed; for any other series the group is not touched.
            if (RatedSpeedMap.ContainsKey(seriesName))
            {
                var grp = vm.SelectionManager.ConditionList.RatedSpeedCondition;
                // For example, "MM-EFS" selects "1500", and "MM-BF 7200r/min" selects "7200".
                var condition = grp.GetCondition(RatedSpeedMap[seriesName]);
                condition.Value = true;
            }
        }

        /// <summary>機種選択を編集します </summary>        
        /// <param name="vm">モータ選定のViewModel </param>        
        /// <param name="gearRatio">ギアヘッド速比 </param>        
        private static void EditGear(
            MotorSelectionViewModel vm, string gearRatio)
        {
            var grp = vm.SelectionManager.ConditionList.GearCondition;
            // The key is "true" when a gear ratio is given and "false" when it is null or empty.
            var condition = grp.GetCondition((!string.IsNullOrEmpty(gearRatio)).ToString().ToLowerInvariant());
            condition.Value = true;
            // Clears the other gear condition, so the gear group holds exactly one choice.
            grp.Where(c => c != condition)
                .ForEach(c => c.Value = false);
        }

        /// <summary>機種選択を編集します </summary>        
        /// <param name="vm">モータ選定のViewModel </param>        
        /// <param name="gearRatio"> ギアヘッド速比 </param>        
        private static void EditGearRatio(
            MotorSelectionViewModel vm, string gearRatio)
        {
            // Without a gear ratio, the ratio group keeps the state left by the reset.
            if (!string.IsNullOrEmpty(gearRatio))
            {
                var grp = (SingleSelectionComboBoxGroup)vm.SelectionManager.ConditionList.GearRatioCondition;
                // The gear ratio string is used as the key directly, with no mapping.
                var condition = grp.GetCondition(gearRatio);
                // Shows the chosen ratio in the combo box as well as selecting its condition.
                grp.SingleSelectionOptions.SelectedValue = condition.Spec.SpecName;
                condition.Value = true;
            }
        }

        /// <summary>機種選択を編集します </summary>        
        /// <param name="vm">モータ選定のViewModel </param>        
        /// <param name="pole">極数 </param>        
        private static void EditPole(
            MotorSelectionViewModel vm, string pole)
        {
            // A null or empty pole count leaves the pole group as the reset set it.
            if (!string.IsNullOrEmpty(pole))
            {
                var grp = vm.SelectionManager.ConditionList.NumberOfPolesCondtion;
                // Only "2", "4", "6" and "8" are keys, each mapping to itself; any other pole
                // count throws KeyNotFoundException.
                var condition = grp.GetCondition(PoleMap[pole]);
                condition.Value = true;
            }
        }

        #region CEとのデータの相互関係を扱うためのマップ

        /// <summary>インバータ付きモータのシリーズ(サーボ以外)とVWのシリーズの対応リスト</summary>
        public static readonly IDictionary<string, string> MotorSeriesMap = new Dictionary<string, string>
        {
            { "SF-PR", "SF-PR (JR)" },
            { "SF-JR", "SF-PR (JR)" },
            { "GM-SP", "GM-SP (S)" },
            { "GM-S", "GM-SP (S)" },
            { "GM-DP", "GM-DP (D)" },
            { "GM-D", "GM-DP (D)" },
            { "GM-LJP", "GM-LJP" },
            { "GM-SSYP", "GM-SSYP (SSY)" },
            { "GM-SSY", "GM-SSYP (SSY)" },
            { "GM-SHYP", "GM-SHYP (SHY)" },
            { "GM-SHY", "GM-SHYP (SHY)" },
            { "SF-V5RU", "SF-V5RU"},
            { "SF-THY", "SF-THY"},
            {"MM-EFS","MM-EFS"},
            {"MM-EFS 3000r/min","MM-EFS"},
            {"MM-THE4","MM-THE4"},
            {"MM-CF","MM-CF"},
            {"MM-BF 7200r/min","MM-BF"},
            {"MM-BF 10000r/min","MM-BF"},
        };

        /// <summary>モータのシリーズと定格回転数の対照リスト</summary>
        private static readonly IDictionary<string, string> RatedSpeedMap = new Dictionary<string, string>
        {
            { "MM-EFS", "1500" },
            {"MM-EFS 3000r/min","3000"},
            {"MM-BF 7200r/min","7200"},
            {"MM-BF 10000r/min","10000"},
        };


        /// <summary>モータの極数と制御装置の極数の対照リスト</summary>
        private static readonly IDictionary<string, string> PoleMap = new Dictionary<string, string>
        {
            { "2", "2" },
            { "4", "4" },
            { "6", "6" },
            { "8", "8" }
        };

        #endregion
    }
}
