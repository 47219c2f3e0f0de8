using System;

using Sprache;

using SyneRia.Extensions;
using SyneRia.Parser;

namespace Views.Project.Converter.Sw2Sel
{
	/// <summary>
	/// カンマで区切られたテキストの１行
	/// </summary>
	public class MultipleRatingSetting
	{
		/// <summary>解析されて倍定格設定の１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public MultipleRatingSetting(int multipleRating ) => MultipleRating = multipleRating;

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<MultipleRatingSetting> MultipleRatingSettingSettingParser
			=> CsvParser.RecordParser<MultipleRatingSetting>();

		/// <summary>モータの倍定格設定</summary>
		public int MultipleRating { get; }
	}
}
