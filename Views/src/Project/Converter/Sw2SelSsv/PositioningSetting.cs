/*
 * Assembles a positioning block from consecutive CSV records: one slope unification record,
 * exactly ten positioning lines, then one operation state record. The parser chains the three
 * sub-parsers in that order with Sprache query syntax, so each starts where the previous one
 * stopped and a failure in any of them fails the whole block.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using System.Collections.Generic;
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    /// <summary>
    /// 位置決め設定を表します
    /// </summary>
    public class PositioningSetting
    {
        /// <summary>
        /// PositioningSetting::Constructorをパースするためのパーサを取得します
        /// </summary>
        public static Parser<PositioningSetting> PositioningSettingParser
        {
            get
            {
                // Parse.Repeat with a count of 10 demands exactly ten lines, no fewer, and leaves
                // the record after the tenth for the operation state parser.
                return
                    from ss in SlopeUnificationSetting.SlopeUnificationSettingParser
                    from pd in Parse.Repeat(PositioningSettingPerLine.PositioningSettingPerLineParser, 10)
                    from os in OperationSettingState.OperationSettingStateParser
                    select new PositioningSetting(ss, pd, os);
            }
        }

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="slopeUnificationSettingData">傾き統一設定の情報を取得します</param>
        /// <param name="dataList">位置決め設定の情報を取得します</param>
        /// <param name="operationStateData">位置決め動作状態設定の情報を取得します</param>
        public PositioningSetting(SlopeUnificationSetting slopeUnificationSettingData, IEnumerable<PositioningSettingPerLine> dataList, OperationSettingState operationStateData)
        {
            this.SlopeUnificationSettingData = slopeUnificationSettingData;
            // DataList holds the lines in the order they were read.
            this.DataList = dataList;
            this.OperationStateData = operationStateData;
        }

        /// <summary>
        /// 傾き統一設定を取得します
        /// </summary>
        public SlopeUnificationSetting SlopeUnificationSettingData { get; }

        /// <summary>
        /// 位置決め運転設定を取得します
        /// </summary>
        public IEnumerable<PositioningSettingPerLine> DataList { get; }

        /// <summary>
        /// 位置決め動作状態を取得します
        /// </summary>
        public OperationSettingState OperationStateData { get; }
    }
}
