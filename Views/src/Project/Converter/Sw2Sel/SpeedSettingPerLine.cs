/*
 * Represents one row of a speed table: initial speed, end speed, time, and two check states for
 * load mass and load stress, read via CsvParser.RecordParser from the ParseTarget constructor.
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
	public class SpeedSettingPerLine
	{
		/// <summary>解析されて速度入力切替状態テーブルの１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public SpeedSettingPerLine(decimal? initialSpeed, decimal? endSpeed, decimal? time, CheckState loadMass, CheckState loadStress)
		{
			// The three numbers are nullable, so a row may lack any of them and readers must
			// handle null before doing arithmetic.
			InitialSpeed = initialSpeed;
			EndSpeed = endSpeed;
			Time = time;
			LoadMass = loadMass;
			LoadStress = loadStress;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<SpeedSettingPerLine> SpeedSettingPerLineParser
			=> CsvParser.RecordParser<SpeedSettingPerLine>();

		/// <summary>初速度</summary>
		public decimal? InitialSpeed { get; }
		/// <summary>終端速度</summary>
		public decimal? EndSpeed { get; }
		/// <summary>時間</summary>
		public decimal? Time { get; }
		/// <summary>負荷質量オプションにチェックが入っているか</summary>
		public CheckState LoadMass { get; }
		/// <summary>負荷重量オプションにチェックが入っているか</summary>
		public CheckState LoadStress { get; }
	}
}
