/*
 * Carries one comma-separated line of inverter option settings: series, model, control method,
 * capacity, voltage and brake-unit data. The static parser is built by CsvParser.RecordParser from
 * the constructor marked ParseTarget, so its seven parameters, in order, define what a line is
 * read into.
 */
using System;

using Sprache;

using SyneRia.Extensions;
using SyneRia.Parser;

namespace Views.Project.Converter.Sw2Sel
{
	/// <summary>
	/// カンマで区切られたテキストの１行
	/// </summary>
	public class InverterOptionSetting
	{
		/// <summary>解析されてインバーターのオプション設定の１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public InverterOptionSetting(
			string seriesName,
			string modelName,
			int controlMethod,
			string capacity,
			string voltage,
			int brakeUnitType,
			int brakeUnit
			)
		{
			// Capacity and Voltage are kept as strings, while the control method and both
			// brake-unit fields are int; OptionPart keeps ControlMethod and BrakeUnit as strings
			// instead.
			SeriesName = seriesName;
			ModelName = modelName;
			ControlMethod = controlMethod;
			Capacity = capacity;
			Voltage = voltage;
			BrakeUnitType = brakeUnitType;
			BrakeUnit = brakeUnit;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<InverterOptionSetting> InverterOptionSettingParser
			=> CsvParser.RecordParser<InverterOptionSetting>();

		/// <summary>形式のよび名</summary>
		public string SeriesName { get;}
		/// <summary>型式の名前</summary>
		public string ModelName { get; }
		/// <summary>制御方式</summary>
		public int ControlMethod { get; }
		/// <summary>容量</summary>
		public string Capacity { get; }
		/// <summary>電圧</summary>
		public string Voltage { get; }
		/// <summary>ブレーキユニットの型式</summary>
		public int BrakeUnitType { get; }
		/// <summary>ブレーキユニット</summary>
		public int BrakeUnit { get; }

	}
}
