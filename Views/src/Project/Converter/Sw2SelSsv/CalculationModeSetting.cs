/*
 * Models one record of calculation-mode settings and exposes a parser for it through the shared
 * record parser. All six values are set in the constructor and never change afterwards.
 */
using SyneRia.Extensions;
using Sprache;

namespace Views.Project.Converter.Sw2SelSsv
{
    public class CalculationModeSetting
    {
        [ParseTarget]
        public CalculationModeSetting(TransmissionState transmissionState, ControlMode controlMode, int calculationMode, int capacityIndex, int driveUnitCapacityIndex, int motorRpmAutoSelection)
        {
            TransmissionState      = transmissionState;
            ControlMode            = controlMode;
            CalculationMode        = calculationMode;
            CapacityIndex          = capacityIndex;
            DriveUnitCapacityIndex = driveUnitCapacityIndex;
            MotorRpmAutoSelection  = motorRpmAutoSelection;
        }

        public static Parser<CalculationModeSetting> CalculationModeSettingParser
            => SyneRia.Parser.CsvParser.RecordParser<CalculationModeSetting>();

        public TransmissionState TransmissionState { get; }
        public ControlMode ControlMode { get; }

        /// <summary>
        /// With no access modifier these four properties are private, so outside code can read only
        /// TransmissionState and ControlMode.
        /// </summary>
        int CalculationMode { get; }
        int CapacityIndex { get; }
        int DriveUnitCapacityIndex { get; }
        int MotorRpmAutoSelection { get; }
    }
}
