/*
 * Assembles a speed block from consecutive CSV records: exactly ten speed lines followed by one
 * operation state record. Unlike the positioning block, no slope unification record comes first.
 */
namespace Views.Project.Converter.Sw2SelSsv
{
    using System.Collections.Generic;
    using SyneRia.Extensions;
    using SyneRia.Parser;
    using Sprache;

    /// <summary>
    /// 速度設定を表します
    /// </summary>
    public class SpeedSetting
    {
        /// <summary>
        /// SpeedSetting::Constructorをパースするためのパーサを取得します
        /// </summary>
        public static Parser<SpeedSetting> SpeedOperationSettingParser
        {
            get
            {
                // Parse.Repeat with a count of 10 requires ten lines; the operation state parser
                // then starts at the record right after the tenth, and a failure in either step
                // fails the whole block.
                return
                    from sp in Parse.Repeat(SpeedSettingPerLine.SpeedSettingPerLineParser, 10)
                    from os in OperationSettingState.OperationSettingStateParser
                    select new SpeedSetting(sp, os);
            }
        }

        /// <summary>
        /// 初期化します
        /// </summary>
        /// <param name="dataList">速度分割設定の情報を取得します</param>
        /// <param name="operationState">運転状態の情報を取得します</param>
        public SpeedSetting(IEnumerable<SpeedSettingPerLine> dataList, OperationSettingState operationState)
        {
            this.DataList = dataList;
            this.OperationState = operationState;
        }

        /// <summary>
        /// 速度分割設定を取得します
        /// </summary>
        public IEnumerable<SpeedSettingPerLine> DataList { get; }

        /// <summary>
        /// 運転状態を取得します
        /// </summary>
        public OperationSettingState OperationState { get; }
    }
}
