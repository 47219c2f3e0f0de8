/*
 * Represents one comma-separated line of motor options: series, pole count, capacity, gear ratio
 * and a brake flag, read via CsvParser.RecordParser from the ParseTarget constructor.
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
	public class MotorOptionSetting
	{
		/// <summary>解析されてモーターのオプション設定の１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public MotorOptionSetting(
			string seriesName,
			string pole,
			string capacity,
			string gearRatio,
			string hasBrake
			)
		{
			
			SeriesName = seriesName;
			// Pole, capacity and gear ratio stay text; nothing here checks that they are numeric.
			Pole = pole;
			Capacity = capacity;
			GearRatio = gearRatio;
			// Only the exact, case-sensitive text #TRUE# sets HasBrake; #true#, TRUE, an empty
			// field or null all give false.
			HasBrake = hasBrake == "#TRUE#";
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<MotorOptionSetting> MotorOptionSettingParser
			=> CsvParser.RecordParser<MotorOptionSetting>();
		/// <summary>形式の名前</summary>
		public string SeriesName { get; }

		/// <summary>極数</summary>
		public string Pole { get; private set; }
		/// <summary>容量</summary>
		public string Capacity { get; }
		/// <summary>減速比</summary>
		public string GearRatio { get; }
		/// <summary>ブレーキがあるかないか</summary>
		public bool HasBrake { get; }
	}
}
