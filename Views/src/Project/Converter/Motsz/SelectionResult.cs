/*
 * Holds the motor and amplifier selection result and the regenerative power result as immutable
 * records, each read by a CSV record parser obtained from CsvParser. Every field, including value,
 * unit and rate, is kept as raw text, and nothing here converts it to a number.
 */
using SyneRia.Parser;
using SyneRia.Extensions;
using Sprache;

namespace Views.Project.Converter.Motsz
{
	public class SelectionResult
	{
		[ParseTarget]
		public SelectionResult(string motorResult, string amplifierResult)
		{
			MotorResult = motorResult;
			AmplifierResult = amplifierResult;
		}		

		public static Parser<SelectionResult> SelectionResultParser
		{
			get
			{
				return CsvParser.RecordParser<SelectionResult>();
			}
		}

		public string MotorResult { get; }

		public string AmplifierResult { get; }
	}

	public class RegenerativePowerResult
	{
		[ParseTarget]
		public RegenerativePowerResult(string value, string unit, string rate)
		{
			Value = value;
			Unit = unit;
			Rate = rate;
		}

		public static Parser<RegenerativePowerResult> RegenerativePowerPartParser
		{
			get
			{
				return CsvParser.RecordParser<RegenerativePowerResult>();
			}
		}

		public string Value { get; }

		public string Unit { get; }

		public string Rate { get; }

	}
}
