/*
 * Parses a fixed-layout CSV project record into nine setting sections and then validates the
 * selection it holds. The Sprache parser reads every section in a fixed order and discards filler
 * records between them. The constructor only stores the parsed sections. CheckValues reports
 * whether a motor was selected. IsSupportedDriveUnitMotorSeries checks a drive unit and motor pair
 * against master tables held in ApplicationInfo.
 */
using SyneRia;
using SyneRia.Parser;
using Sprache;
using System;
using System.Collections.Generic;
using System.Linq;
using MModel = ModelService.Component.MModel;
using ModelService;
using MView = Views.Project.Converter.Sw2SelSsv;
using SyneRia.Extensions;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class Sw2SelSsvProject
    {
        public Sw2SelSsvProject(BasicSetting basicSettingData, DriveUnitOptionSetting driveUnitOptionSettingData, MotorOptionSetting motorOptionSettingData, IEnumerable<ElementSetting> elementSettingData, ResponsivenessSetting responsivenessSettingData, SelectionResult selectionResultData, CalculationModeSetting calculationModeSettingData, PositioningSetting positioningSettingData, SpeedSetting speedSettingData)
        {
            BasicSettingData = basicSettingData;
            DriveUnitOptionSettingData = driveUnitOptionSettingData;
            MotorOptionSettingData = motorOptionSettingData;
            ElementSettingData = elementSettingData;
            ResponsivenessSettingData = responsivenessSettingData;
            SelectionResultData = selectionResultData;
            CalculationModeSettingData = calculationModeSettingData;
            PositioningSettingData = positioningSettingData;
            SpeedSettingData = speedSettingData;
        }

        /// <summary>
        /// Sections are consumed strictly in sequence, and the Repeat counts define the layout: 22
        /// element records, then 1 plus 48 discarded records before the selection result, 4 plus 1
        /// discarded before calculation mode, and 8 plus 4 trailing records. Changing any count
        /// shifts every later section onto the wrong records.
        /// </summary>
        public static Parser<Sw2SelSsvProject> Parser =>
            from bs in BasicSetting.BasicSettingParser
            from du in DriveUnitOptionSetting.DriveUnitOptionSettingParser
            from mo in MotorOptionSetting.MotorOptionSettingParser
            from ed in ElementSetting.ElementDataParser.Repeat(22)
            from rs in ResponsivenessSetting.ResponsivenessSettingParser
            from _1 in CsvParser.Record
            from _2 in CsvParser.Record.Repeat(48)
            from sr in SelectionResult.SelectionResultParser
            from _3 in CsvParser.Record.Repeat(4)
            from _4 in CsvParser.Record
            from cm in CalculationModeSetting.CalculationModeSettingParser
            from po in PositioningSetting.PositioningSettingParser
            from so in SpeedSetting.SpeedOperationSettingParser
            from _5 in CsvParser.Record.Repeat(8)
            from _6 in CsvParser.Record.Repeat(4)
            select new Sw2SelSsvProject(bs, du, mo, ed, rs, sr, cm, po, so);

        public BasicSetting BasicSettingData { get; }

        public DriveUnitOptionSetting DriveUnitOptionSettingData { get; }

        public MotorOptionSetting MotorOptionSettingData { get; }

        public IEnumerable<ElementSetting> ElementSettingData { get; }

        public ResponsivenessSetting ResponsivenessSettingData { get; }

        public SelectionResult SelectionResultData { get; }

        public CalculationModeSetting CalculationModeSettingData { get; }

        public PositioningSetting PositioningSettingData { get; }

        public SpeedSetting SpeedSettingData { get; }

        /// <summary>
        /// Returns null when no problem is found, otherwise the alert to show; the only check made
        /// is whether a motor was selected.
        /// </summary>
        public AlertNo? CheckValues()
        {
            if (!IsSelectionCompleted())
            {
                return AlertNo.ProjectLoadNotSelected;
            }

            return null;
        }

        /// <summary>
        /// Both a null and an empty motor name in the selection result mean no selection was made;
        /// SelectionResultData and its ModelData must be non-null here.
        /// </summary>
        private bool IsSelectionCompleted()
        {
            string modelName = SelectionResultData.ModelData.MotorName;

            if (string.IsNullOrEmpty(modelName))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Three checks must all pass in order: an inverter-motor master entry exists, the control
        /// combination is supported, and the brake unit option is not the rejected literal.
        /// </summary>
        public bool IsSupportedDriveUnitMotorSeries(MView.MotorResult motorResult, MView.DriveUnitResult driveUnitResult)
        {
            string invSeriesName = MView.MZResult.GetDriveSeries(driveUnitResult.ModelName);
            string motorSeriesName = MView.MZResult.GetMotorSeries(motorResult.ModelName);
            // Rating and voltage are fixed, so only master entries under the ND rating at 200 V
            // can match.
            MModel.MultipleRating multipleRated = MModel.MultipleRating.ND;
            int volt = 200;
            decimal motorCapacity = motorResult.Capacity.TrimEx(" kW").ParseToInvariantDecimal();
            // TrimEnd removes trailing 'K' characters before parsing, so a capacity of "3.7K"
            // becomes 3.7.
            decimal drvCapacity = driveUnitResult.Capacity.TrimEnd('K').ParseToInvariantDecimal();
            // The dictionary indexer throws KeyNotFoundException when the selected control method
            // has no entry in the map.
            MModel.ControlMethod controlMethod = MView.MZResult.ControlMethodMap[SelectionResultData.OptionData.ControlMethod];

            // Narrows the master data by series, rating, voltage and motor capacity; the drive
            // capacity may equal either the standard capacity or the one-rank-up capacity.
            bool isUsable = ApplicationInfo.InvMotorMasterInfo
                .Where(x => x.InvSeriesName == invSeriesName && x.MotorSeriesNames.Contains(motorSeriesName))
                .SelectMany(x => x.MultipleConditionInvMotorDetails)
                .Where(x => x.MultipleRated == multipleRated)
                .SelectMany(x => x.VoltConditionInvMotorDetails)
                .Where(x => x.Volt == volt)
                .SelectMany(x => x.CapacityConditionInvMotorDetails)
                .Where(x => x.MotorCapacity == motorCapacity && (x.DrvCapacity == drvCapacity || x.DrvCapacity1Rankup == drvCapacity))
                .Any();

            if (!isUsable)
            {
                return false;
            }
            else if (!ApplicationInfo.SupportControlCombiInfo
                .Where(x => x.InvSeriesName == invSeriesName)
                .SelectMany(x => x.MotorConditionSupportInfos)
                .Where(x => x.MotorSeriesNames.Contains(motorSeriesName) && x.MotorCapacityRanges.FittingRange(motorCapacity) &&
                x.SupportControl.Contains(controlMethod))
                .Any())
            {
                return false;
            }
            else if (SelectionResultData.OptionData.BrakeUnit == "適合制動ﾕﾆｯﾄなし")
            {
                return false;
            }

            return true;
        }
    }
}
