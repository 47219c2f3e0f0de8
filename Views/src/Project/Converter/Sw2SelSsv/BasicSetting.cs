/*
 * Models one record of basic project settings: the mechanism kind, motor and drive-unit series
 * numbers, unit system and a title. The values arrive only through the constructor and are
 * read-only afterwards.
 */
using SyneRia.Extensions;
using SyneRia.Math;
using Sprache;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class BasicSetting
    {
        [ParseTarget]
        public BasicSetting(MechanismKind mechanismNumber, int motorSeriesNumber, int driveUnitSeriesNumber, SystemofUnits unitSelectionNumber, string title)
        {
            MechanismNumber      = mechanismNumber;
            MotorSeriesNumber    = motorSeriesNumber;
            DriveUnitSeriesNumber = driveUnitSeriesNumber;
            UnitSelectionNumber  = unitSelectionNumber;
            Title                = title;
        }

        /// <summary>
        /// Expression-bodied, so every access asks RecordParser for a new parser instead of
        /// returning a stored one.
        /// </summary>
        public static Parser<BasicSetting> BasicSettingParser
            => SyneRia.Parser.CsvParser.RecordParser<BasicSetting>();

        public MechanismKind   MechanismNumber { get; }
        public int             MotorSeriesNumber { get; }
        public int             DriveUnitSeriesNumber { get; }
        public SystemofUnits   UnitSelectionNumber { get; }
        public string          Title { get; }
    }
}
