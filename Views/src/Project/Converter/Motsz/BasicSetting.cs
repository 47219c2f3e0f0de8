/*
 * Holds the basic, motor-option, torque-up, element, calculation-mode and cooling-method records
 * read by the Motsz converter as immutable objects with get-only properties. Each class pairs a
 * constructor carrying the ParseTarget attribute with a static property that asks CsvParser for a
 * record parser of that same class. Callers compose these parsers in the order the records appear
 * and then read the values through the properties. ElementSetting is the only class that derives a
 * value, turning its raw text into a StandardValue.
 */
using SyneRia.Extensions;
using SyneRia.Parser;
using SyneRia.Math;
using ModelService.Component;
using Sprache;

namespace Views.Project.Converter.Motsz
{
	public class BasicSetting
	{
		[ParseTarget]
		public BasicSetting(MechanismKind mechanismNumber, int motorSeriesNumber, int amplifierSeriesNumber, SystemofUnits unitSelectionNumber, string title)
		{
			MechanismNumber = mechanismNumber;
			MotorSeriesNumber = motorSeriesNumber;
			AmplifierSeriesNumber = amplifierSeriesNumber;
			UnitSelectionNumber = unitSelectionNumber;
			Title = title;
		}

		/// <summary>
		/// Each read of this property calls CsvParser.RecordParser again, so a new parser object is
		/// built every time rather than one being cached; the same holds for every parser property
		/// below.
		/// </summary>
		public static Parser<BasicSetting> BasicSettingParser
		{
			get
			{
				return CsvParser.RecordParser<BasicSetting>();
			}
		}

		public MechanismKind MechanismNumber { get; }

		public int MotorSeriesNumber { get; }

		public int AmplifierSeriesNumber { get; }

		public SystemofUnits UnitSelectionNumber { get; }

		public string Title { get; }

	}

	public class MotorOptionSetting
	{
		[ParseTarget]
		public MotorOptionSetting(int gearOptionSelectionState, int brakeOptionSelectionState)
		{
			GearOptionSelectionState = gearOptionSelectionState;
			BrakeOptionSelectionState = brakeOptionSelectionState;
		}

		public static Parser<MotorOptionSetting> MotorOptionSettingParser
		{
			get
			{
				return CsvParser.RecordParser<MotorOptionSetting>();
			}
		}

		public int GearOptionSelectionState { get; }

		public int BrakeOptionSelectionState { get; }

	}

	public class TrqUpSetting
	{
		[ParseTarget]
		public TrqUpSetting(int maxTrqUpSelectionState)
		{
			MaxTrqUpSelectionState = maxTrqUpSelectionState;
		}

		public static Parser<TrqUpSetting> TrqUpSettingParser
		{
			get
			{
				return CsvParser.RecordParser<TrqUpSetting>();
			}
		}

		public int MaxTrqUpSelectionState { get; }
	}

	public class ElementSetting
	{
		[ParseTarget]
		public ElementSetting(string value, int unitSelectionState)
		{
			Value = value;
			UnitSelectionState = unitSelectionState;
		}

		public static Parser<ElementSetting> ElementDataParser
		{
			get
			{
				return CsvParser.RecordParser<ElementSetting>();
			}
		}

		public string Value { get; }

		public int UnitSelectionState { get; }

		/// <summary>
		/// Value is parsed again on every access with NumberStyles.Number, which admits a leading
		/// or trailing sign, a decimal point, thousands separators and surrounding white space. For
		/// example, the text "1,234.5" gives 1234.5 before it is wrapped in a StandardValue.
		/// </summary>
		public StandardValue StandardValue { get => new StandardValue(Value.ParseToInvariantDecimal(System.Globalization.NumberStyles.Number)); }
	}

	public class CalculationModeSetting
	{
		[ParseTarget]
		public CalculationModeSetting(TransmissionState transmissionState, ControlMode controlMode, int calculationMode, int capacityIndex, int motorRpmAutoSelection)
		{
			TransmissionState = transmissionState;
			ControlMode = controlMode;
			CalculationMode = calculationMode;
			CapacityIndex = capacityIndex;
			MotorRpmAutoSelection = motorRpmAutoSelection;
		}

		public static Parser<CalculationModeSetting> CalculationModeSettingParser
		{
			get
			{
				return CsvParser.RecordParser<CalculationModeSetting>();
			}
		}

		public TransmissionState TransmissionState { get; }

		public ControlMode ControlMode { get; }

		/// <summary>
		/// These three values are filled from the record like the others but are kept private, so
		/// callers of this class can only read TransmissionState and ControlMode.
		/// </summary>
		private int CalculationMode { get; }

		private int CapacityIndex { get; }

		private int MotorRpmAutoSelection { get; }
	}

	public class LinearServoCoolingMethodSetting
	{
		public static Parser<LinearServoCoolingMethodSetting> LinearServoCoolingMethodSettingParser
		{
			get
			{
				return CsvParser.RecordParser<LinearServoCoolingMethodSetting>();
			}
		}

		public LinearServoCoolingMethod CoolingMethod { get; }

		[ParseTarget]
		public LinearServoCoolingMethodSetting(LinearServoCoolingMethod coolingMethod)
		{
			CoolingMethod = coolingMethod;
		}
	}
}
