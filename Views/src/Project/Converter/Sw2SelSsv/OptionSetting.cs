/*
 * Models two option records: one for the drive unit's brake unit and its type, and one for the
 * motor's gear and brake selection states. Each class takes its two integers in the constructor,
 * keeps them read-only and exposes its own record parser.
 */
using SyneRia.Extensions;
using Sprache;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class DriveUnitOptionSetting
    {
        [ParseTarget]
        public DriveUnitOptionSetting(int brakeUnitType, int brakeUnit)
        {
            BrakeUnitType = brakeUnitType;
            BrakeUnit = brakeUnit;
        }

        public static Parser<DriveUnitOptionSetting> DriveUnitOptionSettingParser
            => SyneRia.Parser.CsvParser.RecordParser<DriveUnitOptionSetting>();

        public int BrakeUnitType { get; }
        public int BrakeUnit { get; }
    }

    /// <summary>
    /// Same shape as DriveUnitOptionSetting: two integer fields fixed at construction.
    /// </summary>
    public class MotorOptionSetting
    {
        [ParseTarget]
        public MotorOptionSetting(int gearOptionSelectionState, int brakeOptionSelectionState)
        {
            GearOptionSelectionState = gearOptionSelectionState;
            BrakeOptionSelectionState = brakeOptionSelectionState;
        }

        public static Parser<MotorOptionSetting> MotorOptionSettingParser
            => SyneRia.Parser.CsvParser.RecordParser<MotorOptionSetting>();

        public int GearOptionSelectionState { get; }
        public int BrakeOptionSelectionState { get; }
    }
}
