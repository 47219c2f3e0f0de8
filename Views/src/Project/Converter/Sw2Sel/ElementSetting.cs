/*
 * Holds one comma-separated line of an element setting: a value kept as text and an integer
 * unit-selection state, read through CsvParser.RecordParser from the ParseTarget constructor.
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
	public class ElementSetting
	{
		/// <summary>解析されて要素設定の１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public ElementSetting(string value, int unitSelectionState)
		{
			// Value stays raw text, and StandardValue parses it again on every read, so no number
			// is cached.
			Value = value;
			UnitSelectionState = unitSelectionState;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<ElementSetting> ElementDataParser
			=> CsvParser.RecordParser<ElementSetting>();
		/// <summary>値</summary>
		public string Value { get; }
		/// <summary>単位</summary>
		public int UnitSelectionState { get; }
		/// <summary>SI単位でほぞんした値</summary>
		public ModelService.Component.StandardValue StandardValue => new ModelService.Component.StandardValue(Value.ParseToInvariantDecimal());
	}

}
