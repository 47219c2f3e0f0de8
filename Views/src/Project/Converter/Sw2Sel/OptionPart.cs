/*
 * Holds the control method and brake unit of a selection record as text; SelectionResult parses it
 * last, after ResultPart and ModelPart.
 */
using System;

using Sprache;

using SyneRia.Extensions;
using SyneRia.Parser;


namespace Views.Project.Converter.Sw2Sel
{
	/// <summary>
	/// オプション
	/// </summary>
	public class OptionPart
	{
		/// <summary>解析されてオプションとなる対象パターンを指定します。</summary>
		[ParseTarget]
		public OptionPart(string controlMethod, string brakeUnit)
		{
			// Both values stay raw strings with no conversion or check.
			ControlMethod = controlMethod;
			BrakeUnit = brakeUnit;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<OptionPart> OptionPartParser
			=>CsvParser.RecordParser<OptionPart>();

		/// <summary>制御方式</summary>
		public string ControlMethod { get; }

		/// <summary>ブレーキユニット</summary>
		public string BrakeUnit { get; }
	}
}
