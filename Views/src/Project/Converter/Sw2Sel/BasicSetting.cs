/*
 * Represents one comma-separated line of basic settings: mechanism kind, transmission state,
 * control mode, title and version. BasicSettingParser hands the type to CsvParser.RecordParser,
 * and the constructor marked ParseTarget is the pattern a parsed line is turned into.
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
	public class BasicSetting
	{
		/// <summary>解析されて基本設定の１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public BasicSetting(
			MechanismKind mechanismNumber,
			TransmissionState transmissionState,
			ControlMode controlMode,
			String title,
			String version
			)
		{
			// Every property is get-only and set only here, so a parsed setting cannot change
			// afterwards.
			MechanismNumber = mechanismNumber;
			TransmissionState = transmissionState;
			ControlMode = controlMode;
			Title = title;
			Version  = version;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<BasicSetting> BasicSettingParser
			=> CsvParser.RecordParser<BasicSetting>();

		/// <summary>機構番号</summary>
		public MechanismKind MechanismNumber { get;}
		/// <summary>伝導方式</summary>
		public TransmissionState TransmissionState { get; }
		/// <summary>制御方式</summary>
		public ControlMode ControlMode { get; }
		/// <summary>シミュレーションのタイトル</summary>
		public String Title { get; }
		/// <summary>使用してるバージョンの名前</summary>
		public String Version { get; }
	}
}
