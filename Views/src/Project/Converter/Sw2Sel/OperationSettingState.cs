/*
 * Records the speed units chosen for the table and the graph plus the current operation state,
 * read from one comma-separated line. CsvParser.RecordParser builds the parser from the
 * ParseTarget constructor, whose parameters are two SpeedUnit values and one OperationState.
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
	public class OperationSettingState
	{
		/// <summary>解析されて速度入力切替状態テーブルの１行となる対象パターンを指定します。</summary>
		[ParseTarget]
		public OperationSettingState(SpeedUnit feedRateUnitAtTable, SpeedUnit feedRateUnitAtGraph, OperationState settingState)
		{
			// The two units are stored separately, so the table and the graph may hold different
			// units.
			this.FeedRateUnitAtTable = feedRateUnitAtTable;
			this.FeedRateUnitAtGraph = feedRateUnitAtGraph;
			this.SettingState = settingState;
		}

		/// カンマで区切られた１行からデータを取り出す解析処理です。
		public static Parser<OperationSettingState> OperationSettingStateParser
			=> CsvParser.RecordParser<OperationSettingState>();

		/// <summary>作図画面で選択されている速度単位</summary>
		public SpeedUnit FeedRateUnitAtTable { get; }
		/// <summary>Simulation画面で選択されている速度単位</summary>
		public SpeedUnit FeedRateUnitAtGraph { get; }
		/// <summary>切り替え状態</summary>
		public OperationState SettingState { get; }
	}
}
