/*
 * Holds the selected motor and inverter names from a comma-separated record; SelectionResult
 * parses it second, between ResultPart and OptionPart.
 */
using System;

using Sprache;

using SyneRia.Extensions;
using SyneRia.Parser;


namespace Views.Project.Converter.Sw2Sel
{
	/// <summary>
	/// 選定されたモデル
	/// </summary>
	public class ModelPart
	{
		/// <summary>解析されて選定されたモデルとなる対象パターンを指定します。</summary>
		[ParseTarget]
		public ModelPart(string motorName, string inverterName)
		{
			// Both names are stored as given, with no trimming or check.
			MotorName = motorName;
			InverterName = inverterName;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<ModelPart> ModelPartParser
			=> CsvParser.RecordParser<ModelPart>();

		/// <summary>モーターの名前</summary>
		public string MotorName { get; }

		/// <summary>インバーターの名前</summary>
		public string InverterName { get; }
	}
}
