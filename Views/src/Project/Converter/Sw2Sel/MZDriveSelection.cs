/*
 * Copies the drive settings of a converted project into the automatic drive selection view model.
 * EditParameter first clears every condition outside the servomotor groups, then runs one step per
 * setting. Each step takes the project's raw value (a series name, a voltage or capacity string,
 * or an integer code), looks it up in the maps at the end of the class where needed, and marks the
 * matching selector or condition. The maps turn the project's codes into the names the view
 * model's condition groups use. A code missing from a map that a step indexes makes the dictionary
 * indexer throw KeyNotFoundException, so the later steps never run. The reset has to run before
 * the edits, or it would undo them.
 */
using SyneRia.Extensions;
using System.Collections.Generic;
using System.Linq;
using Views.DriveSelection.ViewModel;
using ModelService.Component.MotorDriveSelection;

namespace Views.Project.Converter.Sw2Sel
{
    /// <summary>機種自動選定のパラメータ編集を行うクラスです</summary>
    public static class MZDriveSelection
    {
        #region 設定に合わせたパラメータ編集

        /// <summary>機種自動選定のパラメータを編集します</summary>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="content">生成したプロジェクトデータ</param>
        public static void EditParameter(
            DriveSelectionViewModel vm, Sw2SelProject content)
        {
            // Sets Value to false on each condition of every group whose ControlName is not
            // Servomotor, leaving servomotor groups untouched, so the steps below start from a
            // blank state.
            vm.SelectionManager.ConditionList
                .Where(cg => cg.ControlName != ControlType.Servomotor)
                .ForEach(cg => cg.ForEach(c => c.Value = false));

            // Checks the drive series first; the remaining steps each touch a separate condition
            // group, so their relative order does not matter.
            EditDriveSelection(vm, content.InverterOptionSettingData.SeriesName);
            // The voltage comes from InverterOptionSettingData, while the rating further down
            // comes from MultipleRatingSettingData.
            EditPowerSupplyVoltage(vm, content.InverterOptionSettingData.Voltage);
            EditCapacity(vm, content.InverterOptionSettingData.Capacity);
            EditRegenerativeOption(vm, content.InverterOptionSettingData.BrakeUnitType, content.InverterOptionSettingData.BrakeUnit);
            EditMultipleRating(vm, content.MultipleRatingSettingData.MultipleRating);
            // The same control method code feeds both this step and the next one. For example,
            // code 18 selects PMSensorlessVectorControlSync here and torque boost "50" below.
            EditControlMethod(vm, content.InverterOptionSettingData.ControlMethod);
            EditPMTrqBoost(vm, content.InverterOptionSettingData.ControlMethod);
        }

        /// <summary>機種選択を編集します</summary>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="seriesName">シリーズ名</param>
        private static void EditDriveSelection(
            DriveSelectionViewModel vm, string seriesName)
        {
            // Searches the inverter drive selectors first and then the sensorless servo ones, so
            // if both lists hold a matching name, the inverter entry wins.
            var drives = vm.SelectionManager.InverterDriveSelectors
                .Concat(vm.SelectionManager.SensorlessServoDriveSelectors);
            // Only "FR-A800", "FR-F800" and "FR-E700EX" are keys of DriveSeriesMap, and each maps
            // to itself. Any other series throws KeyNotFoundException at the indexer, and a series
            // with no selector of that product name makes First throw InvalidOperationException.
            var drive = drives.First(d => d.Product.Name == DriveSeriesMap[seriesName]);
            // Only the matched drive is checked; other selectors keep whatever IsChecked state
            // they already had.
            drive.IsChecked = true;
        }

        #endregion

        /// <summary>機種選択を編集します</summary>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="voltage">定格入力電圧</param>
        private static void EditPowerSupplyVoltage(
            DriveSelectionViewModel vm, string voltage)
        {
            var grp = vm.SelectionManager.ConditionList.PowerSupplyVoltageCondition;
            // TrimEnd removes every trailing 'V', so "400V" becomes the key "400".
            var condition = grp.GetCondition(voltage.TrimEnd('V'));
            condition.Value = true;
            // Clears every other voltage condition, so that only one voltage remains selected in
            // this group.
            grp.Where(c => c != condition)
                .ForEach(c => c.Value = false);
        }

        /// <summary>機種選択を編集します</summary>
        /// <remarks>インバータの容量指定で「インバータの容量に合わせて自動選択」以外</remarks>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="capacity">インバータ容量</param>
        private static void EditCapacity(
            DriveSelectionViewModel vm, string capacity)
        {
            // "999" stands for letting the capacity follow the inverter automatically, and in that
            // case the capacity group is left as the reset set it.
            if (capacity != "999")
            {

                // The cast assumes the capacity group is a RangeSelectionComboBoxGroup; any other
                // type throws InvalidCastException.
                var condGroup = (RangeSelectionComboBoxGroup)vm.SelectionManager.ConditionList.CapacitykWCondition;
                // TrimEnd strips every trailing 'K', so "3.7K" is looked up as "3.7".
                var condition = condGroup.GetCondition(capacity.TrimEnd('K'));
                // Turns on manual capacity setting and enables the group, so that the range chosen
                // below takes effect.
                vm.SelectionManager.IsCapManualSetting = true;
                condGroup.IsEnabled = true;
                // Lower and upper bounds are both set to the same spec name, which narrows the
                // range to that one capacity.
                condGroup.RangeSelectionOptions.LowerSelectedValue = condition.Spec.SpecName;
                condGroup.RangeSelectionOptions.UpperSelectedValue = condition.Spec.SpecName;
                condition.Value = true;

            }

        }

        /// <summary>機種選択を編集します</summary>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="brakeUnitType">ブレーキユニット種別</param>
        /// <param name="brakeUnit">制動ユニット機種</param>
        private static void EditRegenerativeOption(
            DriveSelectionViewModel vm, int brakeUnitType, int brakeUnit)
        {
            // 999 means no regenerative option is set; any other code must be a key of both
            // RegenerativeOptionCategoryMap and RegenerativeOptionSeriesMap or an exception is
            // thrown.
            if (brakeUnitType != 999)
            {
                // Type codes 1–5, 9 and 12 map to the regenerative resistor group, and 6, 7, 10
                // and 13 map to the power regenerative converter group. Codes 8 and 11 are absent
                // from the map.
                var condGroup = (RegenerativeOptionGroup)vm.SelectionManager.ConditionList
                .GetConditionGroup(RegenerativeOptionCategoryMap[brakeUnitType]);
                // Manual regenerative setting is switched on in the axis setting as well as
                // enabling the group, so that the chosen series and model are used.
                vm.SelectionManager.AxisSetting.RegenerativeOptionSetting.IsManualSetting = true;
                condGroup.IsEnabled = true;
                // Picks the option series, for example type 3 → "FR-ABR" or type 6 → "FR-XC".
                condGroup.SeriesSelectedValue = RegenerativeOptionSeriesMap[brakeUnitType];
                // A unit code of 0 names no specific model, so every condition in the group is
                // selected instead of one.
                if (brakeUnit == 0)
                {
                    // Shows the first condition's spec name in the combo box. If the group has no
                    // conditions, the null-conditional operator makes this null instead of
                    // throwing.
                    condGroup.SingleSelectionOptions.SelectedValue
                        = condGroup.Conditions.FirstOrDefault()?.Spec.SpecName;
                    // Sets Value to true on every condition of the group, not just the one shown.
                    condGroup.Conditions.ForEach(c => c.Value = true);
                }
                else
                {
                    // Unit codes are grouped in hundreds by series, for example 302 → "FR-ABR-2.2K
                    // (60Ω)". A code missing from RegenerativeOptionModelNameMap throws
                    // KeyNotFoundException.
                    var condition = condGroup.GetCondition(RegenerativeOptionModelNameMap[brakeUnit]);
                    // Keeps the combo box display in step with the condition selected on the next
                    // line.
                    condGroup.SingleSelectionOptions.SelectedValue = condition.Spec.SpecName;
                    condition.Value = true;
                }
            }
        }

        /// <summary>機種選択を編集します</summary>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="multipleRating">定格</param>
        private static void EditMultipleRating(
            DriveSelectionViewModel vm, int multipleRating)
        {
            var grp = vm.SelectionManager.ConditionList.MultipleRatingCondition;
            // Rating codes 0–3 map to "SLD", "LD", "ND" and "HD"; any other code throws
            // KeyNotFoundException.
            var condition = grp.GetCondition(MultipleRatingMap[multipleRating]);
            // Only this condition is set; unlike the voltage step, the other rating conditions are
            // not cleared here.
            condition.Value = true;
        }

        /// <summary>機種選択を編集します</summary>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="controlMethod">制御方法</param>
        private static void EditControlMethod(
           DriveSelectionViewModel vm, int controlMethod)
        {
            var grp = vm.SelectionManager.ConditionList.ControlMethodCondition;
            // Several codes share one name: 18, 19, 20 and 23 all map to
            // PMSensorlessVectorControlSync. A code outside the ten keys throws
            // KeyNotFoundException.
            var condition = grp.GetCondition(ControlMethodMap[controlMethod]);
            condition.Value = true;
        }


        /// <summary>機種選択を編集します</summary>
        /// <param name="vm">機種自動選定のViewModel</param>
        /// <param name="controlMethod">制御方法</param>
        private static void EditPMTrqBoost(
           DriveSelectionViewModel vm, int controlMethod)
        {
            // Only control codes 18, 19, 20 and 23 carry a torque boost, so for any other code the
            // group is not touched.
            if (PMTrqBoostMap.ContainsKey(controlMethod))
            {
                var grp = vm.SelectionManager.ConditionList.PMTrqBoostCondition;
                // Each code picks its own boost value, for example 19 → "80" and 23 → "150".
                var condition = grp.GetCondition(PMTrqBoostMap[controlMethod]);
                condition.Value = true;
                // Clears the other boost conditions, so that exactly one boost value stays
                // selected.
                grp.Where(c => c != condition)
                    .ForEach(c => c.Value = false);
            }
        }
        #region CEとのデータの相互関係を扱うためのマップ

        /// <summary>インバータのシリーズとVWのシリーズの対応リスト</summary>
        public static readonly IDictionary<string, string> DriveSeriesMap = new Dictionary<string, string>
        {
            { "FR-A800", "FR-A800" },    
            { "FR-F800", "FR-F800" },    
            { "FR-E700EX", "FR-E700EX" }
        };

        /// <summary>ブレーキユニット種別とVWの回生オプションのカテゴリの対照リスト</summary>
        private static readonly IDictionary<int, string> RegenerativeOptionCategoryMap = new Dictionary<int, string>()
        {
            { 1, ConditionGroup.RegenerativeResistor },
            { 2, ConditionGroup.RegenerativeResistor },
            { 3, ConditionGroup.RegenerativeResistor },
            { 4, ConditionGroup.RegenerativeResistor },
            { 5, ConditionGroup.RegenerativeResistor },
            { 6, ConditionGroup.PowerRegenerativeConverter },
            { 7, ConditionGroup.PowerRegenerativeConverter },
            { 9, ConditionGroup.RegenerativeResistor },
            { 10, ConditionGroup.PowerRegenerativeConverter },
            { 12, ConditionGroup.RegenerativeResistor },
            { 13, ConditionGroup.PowerRegenerativeConverter }
        };

        /// <summary>ブレーキユニット種別とVWの回生オプションのシリーズの対照リスト</summary>
        private static readonly IDictionary<int, string> RegenerativeOptionSeriesMap = new Dictionary<int, string>()
        {
            { 1, "InternalBrake" },
            { 2, "MRS/MYS" },
            { 3, "FR-ABR" },
            { 4, "FR-BU2+GZG/GRZG" },
            { 5, "FR-BU2+FR-BR" },
            { 6, "FR-XC" },
            { 7, "FR-XC" },
            { 9, "FR-BU2+MT-BR5" },
            { 10, "MT-RC" },
            { 12, "InternalBrake" },
            { 13, "FR-HC2" }
        };

        /// <summary>ブレーキユニット機種とVWの回生オプションの型式名の対照リスト</summary>
        private static readonly IDictionary<int, string> RegenerativeOptionModelNameMap = new Dictionary<int, string>()
        {
            // コンデンサ式回生ブレーキ
            { 100, "CapacitorRegenerative" },
            
            // MRS(120W)
            { 101, "2AType(200Ω)" },
            { 102, "2BType(100Ω)" },
            { 103, "2CType(60Ω)" },
            { 104, "2DType(40Ω)" },
            
            // MYS(220W)
            { 105, "2EType(25Ω)" },
            { 106, "2FType(20Ω)" },
            { 107, "4AType(1200Ω)" },
            { 108, "4BType(700Ω)" },
            { 109, "4CType(350Ω)" },
            { 110, "4DType(250Ω)" },
            { 111, "4EType(150Ω)" },
            { 112, "4FType(75Ω)" },
            
            // FR-ABR
            { 200, "MRS 120W200Ω" },
            { 201, "MRS 120W100Ω" },
            { 202, "MRS 120W60Ω" },
            { 203, "MRS 120W40Ω" },
            { 204, "MYS 220W50Ω *2 {0}`@Parallel" },
            { 300, "FR-ABR-0.4K (200Ω)" },
            { 301, "FR-ABR-0.75K (100Ω)" },
            { 302, "FR-ABR-2.2K (60Ω)" },
            { 303, "FR-ABR-3.7K (40Ω)" },
            { 304, "FR-ABR-5.5K (25Ω)" },
            { 305, "FR-ABR-7.5K (20Ω)" },
            { 306, "FR-ABR-11K (13Ω)" },
            { 307, "FR-ABR-15K *2 {0} (9Ω)`@Parallel" },
            { 308, "FR-ABR-H0.4K (1200Ω)" },
            { 309, "FR-ABR-H0.75K (700Ω)" },
            { 310, "FR-ABR-H1.5K (350Ω)" },
            { 311, "FR-ABR-H2.2K (250Ω)" },
            { 312, "FR-ABR-H3.7K (150Ω)" },
            { 313, "FR-ABR-H5.5K (110Ω)" },
            { 314, "FR-ABR-H7.5K (75Ω)" },
            { 315, "FR-ABR-H11K (52Ω)" },
            { 316, "FR-ABR-H15K *2 {0} (36Ω)`@Serial" },
            { 317, "FR-ABR-22K *2 {0} (6.5Ω)`@Parallel" },
            { 318, "FR-ABR-H22K *2 {0} (26Ω)`@Parallel" },
            
            // FR-BU2 + GZG
            { 400, "FR-BU2-1.5K + GZG300W50Ω" },
            { 401, "FR-BU2-3.7K + GRZG200-10Ω *3 {0}`@Serial" },
            { 402, "FR-BU2-7.5K + GRZG300-5Ω *4 {0}`@Serial" },
            { 403, "FR-BU2-15K + GRZG400-2Ω *6 {0}`@Serial" },
            { 404, "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *2`@Serial" },
            { 405, "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *3`@Serial" },
            { 406, "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *4`@Serial" },
            { 407, "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *5`@Serial" },
            { 408, "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *6`@Serial" },
            { 409, "(FR-BU2-15K + GRZG400-2Ω *6 {0}) *7`@Serial" },
            { 410, "FR-BU2-H7.5K + GRZG200-10Ω *6 {0}`@Serial" },
            { 411, "FR-BU2-H15K + GRZG300-5Ω *8 {0}`@Serial" },
            { 412, "FR-BU2-H30K + GRZG400-2Ω *12 {0}`@Serial" },
            { 413, "(FR-BU2-H30K + GRZG400-2Ω *12 {0}) *2`@Serial" },
            { 414, "(FR-BU2-H30K + GRZG400-2Ω *12 {0}) *3`@Serial" },
            { 415, "(FR-BU2-H30K + GRZG400-2Ω *12 {0}) *4`@Serial" },
            
            // FR-BU2 + FR-BR
            { 500, "FR-BU-15K + GZG300W50Ω" },
            { 501, "FR-BU-15K + GRZG300-5Ω *4 {0}`@Serial" },
            { 502, "FR-BU2-15K + FR-BR-15K" },
            { 503, "FR-BU2-30K + FR-BR-30K" },
            { 504, "FR-BU2-55K + FR-BR-55K" },
            { 505, "FR-BU-H15K + GZG300W200Ω" },
            { 506, "FR-BU-H15K + GRZG300-20Ω *4 {0}`@Serial" },
            { 507, "FR-BU2-H15K + FR-BR-H15K" },
            { 508, "FR-BU2-H30K + FR-BR-H30K" },
            { 509, "FR-BU2-H55K + FR-BR-H55K" },
            
            // FR-XC
            { 700, "FR-XC-7.5K" },
            { 701, "FR-XC-11K" },
            { 702, "FR-XC-15K" },
            { 703, "FR-XC-22K" },
            { 704, "FR-XC-30K" },
            { 705, "FR-XC-37K" },
            { 706, "FR-XC-55K" },
            { 707, "FR-XC-H7.5K" },
            { 708, "FR-XC-H11K" },
            { 709, "FR-XC-H15K" },
            { 710, "FR-XC-H22K" },
            { 711, "FR-XC-H30K" },
            { 712, "FR-XC-H37K" },
            { 713, "FR-XC-H55K" },
            
            // FR-BU2 + MT-BR5
            { 900, "FR-BU2-55K + MT-BR5-55K" },
            { 901, "FR-BU2-55K *2 + MT-BR5-55K *2" },
            { 902, "FR-BU2-H75K + MT-BR5-H75K" },
            { 903, "FR-BU2-H75K *2 + MT-BR5-H75K *2" },
            { 904, "FR-BU2-H75K *3 + MT-BR5-H75K *3" },
            { 905, "FR-BU2-H75K *4 + MT-BR5-H75K *4" },
            { 906, "FR-BU2-H75K *5 + MT-BR5-H75K *5" },
            { 907, "FR-BU2-H220K + MT-BR5-H75K *3" },
            { 908, "FR-BU2-H280K + MT-BR5-H75K *4" },
            { 909, "FR-BU2-H75K *2 + MT-BR5-H75K *2" },
            { 910, "FR-BU2-H220K + MT-BR5-H75K *3" },
            { 911, "FR-BU2-H280K *2 + MT-BR5-H75K *8" },
            
            // MT-RC
            { 1000, "MT-RC-H75K" },
            { 1001, "MT-RC-H160K" },
            { 1002, "MT-RC-H220K" },
            { 1003, "MT-RC-H280K" },
            
            // 容量順帰還回路
            { 1200, "CapacitorRegenerative" },
            
            // FR-HC2
            { 1300, "FR-HC2-7.5K" },
            { 1301, "FR-HC2-15K" },
            { 1302, "FR-HC2-30K" },
            { 1303, "FR-HC2-55K" },
            { 1304, "FR-HC2-75K" },
            { 1305, "FR-HC2-H7.5K" },
            { 1306, "FR-HC2-H15K" },
            { 1307, "FR-HC2-H30K" },
            { 1308, "FR-HC2-H55K" },
            { 1309, "FR-HC2-H75K" },
            { 1310, "FR-HC2-H110K" },
            { 1311, "FR-HC2-H160K" },
            { 1312, "FR-HC2-H220K" },
            { 1313, "FR-HC2-H280K" },
            { 1314, "FR-HC2-H400K" },
            { 1315, "FR-HC2-H560K" }
        };

        /// <summary>定格とVWの定格の対照リスト</summary>
        private static readonly IDictionary<int, string> MultipleRatingMap = new Dictionary<int, string>()
        {
            { 0, "SLD" },
            { 1, "LD" },
            { 2, "ND" },
            { 3, "HD" }
        };

        /// <summary>制御方法とVWの制御方法の対照リスト</summary>
        private static readonly IDictionary<int, string> ControlMethodMap = new Dictionary<int, string>()
        {
            { 26, "VFControlConstant" },
            { 27, "VFControlVariable" },
            { 4, "AdvancedMagneticFluxVectorControl" },
            { 9, "RealSensorlessVectorControl" },
            { 11, "VectorControl" },
            { 28, "PMMotorControl" },
            { 18, "PMSensorlessVectorControlSync" },
            { 19, "PMSensorlessVectorControlSync" },
            { 20, "PMSensorlessVectorControlSync" },
            { 23, "PMSensorlessVectorControlSync" },
        };

        /// <summary>制御方法とVWのPMトルクブーストの対照リスト</summary>
        private static readonly IDictionary<int, string> PMTrqBoostMap = new Dictionary<int, string>()
        {
            { 18, "50" },
            { 19, "80" },
            { 20, "100" },
            { 23, "150" },
        };
        #endregion
    }
}
