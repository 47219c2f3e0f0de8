/*
 * Keeps the selection result and its colour as text; SelectionResult parses it first, before
 * ModelPart and OptionPart.
 */
using System;

using Sprache;

using SyneRia.Extensions;
using SyneRia.Parser;


namespace Views.Project.Converter.Sw2Sel
{
	/// <summary>
	/// 選定結果のとこ
	/// </summary>
	public class ResultPart
	{
		/// <summary>解析されて選定結果の１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public ResultPart(string result, string resultColor)
		{
			// Neither string is checked, so whatever colour text is read is passed on as is.
			this.Result = result;
			this.ResultColor = resultColor;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<ResultPart> ResultPartParser
			=> CsvParser.RecordParser<ResultPart>();

		/// <summary>選定結果</summary>
		public string Result { get; }

		/// <summary>結果の色</summary>
		public string ResultColor { get; }
	}
}
