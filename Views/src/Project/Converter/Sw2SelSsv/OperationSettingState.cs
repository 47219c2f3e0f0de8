/*
 * Holds the record that closes both PositioningSetting and SpeedSetting: the speed unit chosen for
 * the table, the one chosen for the graph, and an operation state. Each block's parser reads its
 * ten lines first and this record right after them, so the block fails to parse if this record
 * does not follow.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    /// <summary>
    /// 動作状態を表します
    /// </summary>
    public class OperationSettingState
    {
        /// <summary>
        /// OperationSettingState::Constructorをパースするためのパーサを取得します
        /// </summary>
        public static Parser<OperationSettingState> OperationSettingStateParser { get { return CsvParser.RecordParser<OperationSettingState>(); } }

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="feedRateUnitAtTable">送り速度単位（表部）を取得もしくは設定します</param>
        /// <param name="feedRateUnitAtGraph">送り速度単位（グラフ部）を取得もしくは設定します</param>
        /// <param name="settingState">動作状態を取得もしくは設定します</param>
        [ParseTarget]
        public OperationSettingState(SpeedUnit feedRateUnitAtTable, SpeedUnit feedRateUnitAtGraph, OperationState settingState)
        {
            // The table and graph units are kept as two separate values and may differ; nothing
            // here converts between them.
            this.FeedRateUnitAtTable = feedRateUnitAtTable;
            this.FeedRateUnitAtGraph = feedRateUnitAtGraph;
            this.SettingState = settingState;
        }

        /// <summary>
        /// 送り速度単位（表部）を取得もしくは設定します
        /// </summary>
        public SpeedUnit FeedRateUnitAtTable { get; }

        /// <summary>
        /// 送り速度単位（グラフ部）を取得もしくは設定します
        /// </summary>
        public SpeedUnit FeedRateUnitAtGraph { get; }

        /// <summary>
        /// 動作状態を取得もしくは設定します
        /// </summary>
        public OperationState SettingState { get; }
    }
}
